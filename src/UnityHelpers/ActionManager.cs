/*
 * Keeps a registry of actions, steps each one once per frame and unregisters those that report
 * isDone. It is kept alive across scene loads. Actions are keyed by uniqueKey in a dictionary.
 * While Update iterates it, adds and removals go into two lists and are applied after the loop,
 * because changing a dictionary inside foreach throws. Static entry points forward to the
 * singleton instance. They also abort all actions of a target, or pause and resume actions whose
 * target has given component types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityHelpers
{

    /// <summary>
    /// never exempt this instance
    /// </summary>
    public class ActionManager : MonoSingleton<ActionManager>
    {
        readonly Dictionary<int, Action> actions = new Dictionary<int, Action>();
        readonly List<Action> actionsToAdd = new List<Action>();
        readonly List<Action> actionsToRemove = new List<Action>();
        /// <summary>
        /// True only inside the stepping loop; it decides whether AddAction, RemoveAction and Abort
        /// change the dictionary directly or queue the change.
        /// </summary>
        bool isUnderUpdate = false;

        void Start()
        {
            DontDestroyOnLoad(gameObject);
        }

        void Update()
        {
            var dt = Time.deltaTime;
            isUnderUpdate = true;
            foreach (var data in actions.Values)
            {
                // Paused or aborted actions are not stepped, but their isDone is still checked.
                if (!data.pause && !data.aborted)
                    data.Step(dt);
                // Abort runs OnExit and calls back into RemoveAction, which queues the removal
                // because isUnderUpdate is set.
                if (data.isDone)
                    data.Abort();
            }

            isUnderUpdate = false;
            // Adds are applied before removals, so an action that is started and aborted within
            // the same frame ends up removed rather than left registered.
            foreach (var element in actionsToAdd)
                actions.Add(element.uniqueKey, element);
            actionsToAdd.Clear();
            foreach (var element in actionsToRemove)
                actions.Remove(element.uniqueKey);
            actionsToRemove.Clear();
        }

        /// <summary>
        /// Dictionary.Add throws on a key already present, so an action must not be started again
        /// while it is still registered.
        /// </summary>
        private void AddAction(Action action)
        {
            if (isUnderUpdate)
                actionsToAdd.Add(action);
            else
                actions.Add(action.uniqueKey, action);
        }

        private bool RemoveAction(Action action)
        {
            if (isUnderUpdate)
            {
                actionsToRemove.Add(action);
                // Returns whether the action is registered now, as Remove would, so Action.Abort
                // can decide about onAbort even though the removal is only queued.
                return actions.ContainsKey(action.uniqueKey);
            }
            else
            {
                return actions.Remove(action.uniqueKey);
            }
        }

        /// <summary>
        /// Calls OnExit on each action whose target matches, which nulls that target, and drops the
        /// action without setting aborted or invoking onAbort. Actions still waiting in
        /// actionsToAdd are not searched.
        /// </summary>
        private void Abort(GameObject target)
        {
            if (isUnderUpdate)
            {
                foreach (var data in actions)
                {
                    var item = data.Value;
                    if (item.target == target)
                    {
                        item.OnExit();
                        actionsToRemove.Add(item);
                    }
                }
            }
            else
            {
                // Matches are collected first and removed afterwards, because the dictionary is
                // being enumerated.
                ArrayList removeActions = new ArrayList();
                foreach (var data in actions)
                {
                    var item = data.Value;
                    if (item.target == target)
                    {
                        item.OnExit();
                        removeActions.Add(item);
                    }
                }

                foreach (Action ac in removeActions)
                {
                    actions.Remove(ac.uniqueKey);
                }
                removeActions.Clear();
            }
        }

        public static void addAction(Action action)
        {
            // Unlike the other static entry points, this one does not check self before using
            // instance.
            instance.AddAction(action);
        }

        public static bool removeAction(Action action)
        {
            // With self null, reports false, so Action.Abort skips onAbort.
            if (self == null)
            {
                return false;
            }
            return instance.RemoveAction(action);
        }

        public static void AbortTarget(GameObject target)
        {
            if (self == null)
            {
                return;
            }
            instance.Abort(target);
        }

        /// <summary>
        /// These affect only actions already in the dictionary. The multi-type variants repeat the
        /// call once per type, so an action is paused if its target has any of the listed
        /// components.
        /// </summary>
        public static void Pause<T>() where T : Component
        {
            if (self == null)
            {
                return;
            }
            instance.PauseComponent<T>();
        }

        public static void Resume<T>() where T : Component
        {
            if (self == null)
            {
                return;
            }
            instance.ResumeComponent<T>();
        }

        public static void PauseTypes<T1, T2, T3>() where T1 : Component where T2 : Component where T3 : Component
        {
            if (self == null)
            {
                return;
            }
            instance.PauseComponent<T1>();
            instance.PauseComponent<T2>();
            instance.PauseComponent<T3>();
        }

        public static void PauseTypes<T1, T2, T3, T4>() where T1 : Component where T2 : Component where T3 : Component where T4 : Component
        {
            if (self == null)
            {
                return;
            }
            instance.PauseComponent<T1>();
            instance.PauseComponent<T2>();
            instance.PauseComponent<T3>();
            instance.PauseComponent<T4>();
        }

        public static void PauseTypes<T1, T2, T3, T4, T5>() where T1 : Component where T2 : Component where T3 : Component where T4 : Component where T5 : Component
        {
            if (self == null)
            {
                return;
            }
            instance.PauseComponent<T1>();
            instance.PauseComponent<T2>();
            instance.PauseComponent<T3>();
            instance.PauseComponent<T4>();
            instance.PauseComponent<T5>();
        }

        public static void ResumeTypes<T1, T2, T3>() where T1 : Component where T2 : Component where T3 : Component
        {
            if (self == null)
            {
                return;
            }
            instance.ResumeComponent<T1>();
            instance.ResumeComponent<T2>();
            instance.ResumeComponent<T3>();
        }

        public static void ResumeTypes<T1, T2, T3, T4>() where T1 : Component where T2 : Component where T3 : Component where T4 : Component
        {
            if (self == null)
            {
                return;
            }
            instance.ResumeComponent<T1>();
            instance.ResumeComponent<T2>();
            instance.ResumeComponent<T3>();
            instance.ResumeComponent<T4>();
        }

        public static void ResumeTypes<T1, T2, T3, T4, T5>() where T1 : Component where T2 : Component where T3 : Component where T4 : Component where T5 : Component
        {
            if (self == null)
            {
                return;
            }
            instance.ResumeComponent<T1>();
            instance.ResumeComponent<T2>();
            instance.ResumeComponent<T3>();
            instance.ResumeComponent<T4>();
            instance.ResumeComponent<T5>();
        }

        public static void PauseTypes<T1, T2>() where T1 : Component where T2 : Component
        {
            if (self == null)
            {
                return;
            }
            instance.PauseComponent<T1>();
            instance.PauseComponent<T2>();
        }

        public static void ResumeTypes<T1, T2>() where T1 : Component where T2 : Component
        {
            if (self == null)
            {
                return;
            }
            instance.ResumeComponent<T1>();
            instance.ResumeComponent<T2>();
        }

        /// <summary>
        /// The pause flag set here is honoured both by Update and by ActionInterval.Step.
        /// </summary>
        private void PauseComponent<T>() where T : Component
        {
            foreach (KeyValuePair<int, Action> addData in actions)
            {
                Action item = addData.Value;
                GameObject gameObj = item.target;
                if (gameObj != null && gameObj is GameObject)
                {
                    T comp = gameObj.GetComponent<T>();
                    if (comp != null)
                    {
                        item.pause = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears pause on every action whose target has T, including actions paused through
        /// another type or by setting pause directly.
        /// </summary>
        private void ResumeComponent<T>() where T : Component
        {
            foreach (KeyValuePair<int, Action> addData in actions)
            {
                Action item = addData.Value;
                GameObject gameObj = item.target;
                if (gameObj != null && gameObj is GameObject)
                {
                    T comp = gameObj.GetComponent<T>();
                    if (comp != null)
                    {
                        item.pause = false;
                    }
                }
            }
        }
    }
}

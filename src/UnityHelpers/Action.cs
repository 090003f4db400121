/*
 * Base for actions run by ActionManager. Start calls OnEnter with the target and then registers
 * the action. The manager calls Step each frame, and Abort runs OnExit and unregisters the action.
 * Each instance takes a distinct uniqueKey from a static counter, and the manager uses it as the
 * registry key.
 */
using System;
using UnityEngine;

namespace UnityHelpers
{
    public abstract class Action
    {
        public bool aborted;
        private int integrytyCounter;

        public delegate void OnAbortDelegate();
        public OnAbortDelegate onAbort = null;

        public GameObject target { get; set; }

        /// <summary>
        /// Set only when Start receives a non-null target; without one, CheckIntegrity never fails.
        /// </summary>
        private bool startedWithTarget { get; set; }

        public Action()
        {
            startedWithTarget = false;
            uniqueKey = ++currentKey;
        }

        /// <summary>
        /// Defaults to true, so the manager drops a subclass that does not override this after its
        /// first step.
        /// </summary>
        public virtual bool isDone
        {
            get { return true; }
        }

        public bool pause { get; set; }

        public int uniqueKey { get; private set; }

        private static int currentKey = 0;

        public void Start(GameObject newTarget = null)
        {
            if (newTarget != null)
                startedWithTarget = true;
            OnEnter(newTarget);
            ActionManager.addAction(this);
        }

        public virtual void Abort()
        {
            aborted = true;
            OnExit();
            var removeSuccess = ActionManager.removeAction(this);

            // onAbort fires only if the action was still registered and not finished. It is then
            // cleared so it cannot fire twice. Completion through the manager's isDone check never
            // invokes it.
            if (removeSuccess && onAbort != null && !isDone)
            {
                onAbort();
                onAbort = null;
            }
        }

        public void Step()
        {
            Step(Time.deltaTime);
        }

        public abstract void Step(float dt);

        public virtual void OnEnter(GameObject newTarget)
        {
            target = newTarget;
        }

        public virtual void OnExit()
        {
            target = null;
        }

        /// <summary>
        /// A target that was set at Start but now compares equal to null, as a destroyed Unity
        /// object does, counts as broken. The first such check only returns false; the second
        /// aborts the action without calling onAbort.
        /// </summary>
        protected bool CheckIntegrity()
        {
            if (startedWithTarget && target == null)
            {
                integrytyCounter++;
                if (integrytyCounter > 1)
                {
                    aborted = true;
                    OnExit();
                    ActionManager.removeAction(this);
                    onAbort = null;
                }
                return false;
            }
            return true;
        }
    }
}

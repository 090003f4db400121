/*
 * Runs a flat state machine: a StateMachine owns a list of State objects, and each State owns the
 * Transition objects that leave it. At most one state is current at a time. Entering the machine
 * enters the first state that was added. Each frame, Update passes from the machine to the current
 * state and then to that state's transitions. Perform exits the source state, runs onTransition
 * and enters the target, which reports itself to the machine as current.
 */
using System;
using System.Collections.Generic;

public sealed class StateMachine
{
    #region State Machine api

    /// <summary>
    /// Links the state back to this machine, because State.Enter needs that parent to report itself
    /// as current. The first state added becomes the initial state that Enter uses.
    /// </summary>
    public void Add(State state) {
        mStates.Add(state);
        state.parent = this;
    }

    #endregion

    public delegate void Delegate();

    public Delegate onEnter;
    public Delegate onExit;
    public Delegate onUpdate;

    private List<State> mStates = new List<State>(2);
    private State mCurrentState;
    private bool mActive;

    #region State controlling

    /// <summary>
    /// Requires at least one added state, since it indexes the first one. A second call while
    /// active does nothing.
    /// </summary>
    public void Enter() {
        if (mActive) return;

        if (onEnter != null)
            onEnter();

        mActive = true;
        mStates[0].Enter();
    }

    /// <summary>
    /// mActive is cleared before the current state exits, so callbacks that run during that exit
    /// already see the machine as inactive.
    /// </summary>
    public void Exit() {

        if (!mActive) return;

        mActive = false;
        mCurrentState.Exit();

        if (onExit != null)
            onExit();
    }

    public void Update() {

        if (!mActive) return;

        if (onUpdate != null)
            onUpdate();

        //The magic in the state changings happens here
        mCurrentState.Update();
    }

    /// <summary>
    /// State.Enter calls this before its own onEnter, so the new state is current while its enter
    /// callbacks run. During Perform, no state is current between the source's exit and the
    /// target's entry.
    /// </summary>
    public void StateDidEnter(State state) {

        mCurrentState = state;
    }

    public void StateWillExit(State state) {

        mCurrentState = null;
    }
    #endregion

}

public class State
{

    private List<Transition> transitions = new List<Transition>(1);
    private bool active;
    public StateMachine parent;



    public StateMachine.Delegate onEnter;
    public StateMachine.Delegate onExit;
    public StateMachine.Delegate onUpdate;

    #region State transitions API
    /// <summary>
    /// The Transition constructor already calls this for its source state. Adding the same
    /// transition by hand lists it twice, and its onUpdate then runs twice per frame.
    /// </summary>
    public void Add(Transition transition) {
        transitions.Add(transition);
    }
    #endregion

    public void Update() {
        if (!active) return;

        OnUpdate();

        foreach (Transition transition in transitions) {
            transition.Update();

            //Check if any transition was triggered
            // Read: "Wow, mom, did anyone just transition me somewhere?"
            if (!active) break;
        }
    }

    #region State changing flow methods

    public void Enter() {
        if (active) return;

        active = true;

        if (parent == null) {
            TestFlightUnity.PassCheckpointWithLogError(this.GetType().ToString() + " state is entering transition, but is not added to machine!");
            return;
        }

        parent.StateDidEnter(this); //This is almost principal

        OnEnter();

        //Enter into every transition
        foreach (Transition transition in transitions) {
            //Check if transition was already triggered by another one on OnEnter()
            if (!active) break;

            // Example: if the first transition's onEnter calls its own Perform, this state exits
            // and active turns false. The loop then stops before it enters the remaining
            // transitions.
            transition.Enter();
        }
    }

    public void Exit() {

        if (!active) return;
        // Transitions are exited first, so their event registrations are removed before onExit
        // runs. The machine's current state is cleared last.
        active = false;

        //Exit every transition
        foreach (Transition transition in transitions) {
            transition.Exit();
        }
        OnExit();
        parent.StateWillExit(this); //This is almost principal
    }

    #endregion

    #region Virtual methods
    protected virtual void OnEnter() {
        if (onEnter != null)
            onEnter();
    }

    protected virtual void OnExit() {
        if (onExit != null)
            onExit();
    }

    protected virtual void OnUpdate() {
        if (onUpdate != null)
            onUpdate();
    }
    #endregion
}

public class Transition
{
    State from;
    public string debugTransitionLog;
    bool active;

    State to;

    public StateMachine.Delegate onEnter;
    public StateMachine.Delegate onExit;
    public StateMachine.Delegate onUpdate;
    public StateMachine.Delegate onTransition;

    public string performEventName;

    public Transition(State _from, State _to, string _performEventName = null, string _debugTransitionLog = null) {
        from = _from;
        to = _to;
        performEventName = _performEventName;
        debugTransitionLog = _debugTransitionLog;
        from.Add(this);
    }

    #region Performing methods

    //NOTE: Should be called when logic should perform smth. to transit
    public void Perform() {
        // Acts only while this transition is active, and State.Enter and State.Exit switch that
        // together with the source state. Because of the exit, onTransition, enter order, no state
        // is current while onTransition runs.
        if (!active) return;

        if (!String.IsNullOrEmpty(debugTransitionLog))
            DDebug.Log(" Transition Perform(): " + debugTransitionLog);

        from.Exit();
        OnTransition();
        to.Enter();
    }

    public void Update() {
        if (!active) return;

        OnUpdate();
    }

    public void Enter() {
        if (active) return;

        active = true;

        if (!String.IsNullOrEmpty(performEventName)) {
            // Perform is registered under performEventName only while the transition is active.
            // Exit passes the same delegate to Unregister after onExit has run.
            EvtBase<EvtDelegate>.Register(performEventName, Perform);
        }

        OnEnter();
    }

    public void Exit() {
        if (!active) return;
        active = false;

        OnExit();

        if (!String.IsNullOrEmpty(performEventName)) {
            EvtBase<EvtDelegate>.Unregister(performEventName, Perform);
        }
    }

    #endregion

    #region Virtual methods

    protected virtual void OnEnter() {
        if (onEnter != null)
            onEnter();
    }

    protected virtual void OnExit() {
        if (onExit != null)
            onExit();
    }

    protected virtual void OnUpdate() {
        if (onUpdate != null)
            onUpdate();
    }

    protected virtual void OnTransition() {
        if (onTransition != null)
            onTransition();
    }

    #endregion
}

/*
 * Runs a finite state machine of State objects, each with start and update callbacks and an
 * ordered list of transition tuples. The machine also holds global tuples, which are checked
 * before each state's own. StartFSM enters the start state. Each Update then runs the current
 * state's update, tries the global transitions and then the local ones, and on a move to a
 * different state passes the machine's GameObject to it and calls its start.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class FSM {

    /// <summary>
    /// Pairs a condition with two optional targets; how a null target is treated depends on which
    /// branch the condition takes, as TryTransitions shows.
    /// </summary>
    public class TransitionTuple {
        public TransitionMethod transition; // returns true if evaluates to true
        public State trueState;
        public State falseState;

        public TransitionTuple(TransitionMethod transition, State trueState, State falseState) {
            this.transition = transition;
            this.trueState = trueState;
            this.falseState = falseState;
        }
    }

    internal State startNode = null;
    /// <summary>
    /// Only stored and returned by GetEndState; Update never reads it, so entering this state does
    /// not stop the machine.
    /// </summary>
    internal State endNode = null;
    internal State currentNode = null;
    internal bool startedFSM = false;
    private GameObject gameObject;

    internal List<TransitionTuple> globalTransitions;

    public FSM(GameObject gameObject = null) { //can pass game object into this as well
        globalTransitions = new List<TransitionTuple>();
        this.gameObject = gameObject;
    }

    /// <summary>
    /// Affects only states handed over after this call, because SetStartState, AddEndNode and the
    /// transitions in Update copy the GameObject at that moment.
    /// </summary>
    public void SetGameObject(GameObject gameObject) {
        this.gameObject = gameObject;
    }

    /// <summary>
    /// s must not be null, since its GameObject is set here rather than in StartFSM.
    /// </summary>
    public void SetStartState(State s) {
        startNode = s;
        startNode._SetGameObject(this.gameObject);
    }

    public void AddEndNode(State s) {
        endNode = s;
        endNode._SetGameObject(gameObject);
    }

    /// <summary>
    /// It doesn't check startedFSM, so calling it again re-enters the start state and resets its
    /// timer.
    /// </summary>
    public void StartFSM() {
        if (startNode != null){
            currentNode = startNode;
            startedFSM = true;
            currentNode.start();
        } else {
            throw new System.Exception("Tried to start Finite State Machine without a starting node. Be sure to use AddStartState before starting the FSM.");
        }
    }

    public partial class State {
        public delegate void StateMethod();
        
        // this is the one we are currently concerned with
        public StateMethod stateUpdate;
        
        public StateMethod stateStart;
        public float timeLimit;
        protected string _name;
        public string name {
            get { return _name; }
        }

        public float timeLeft = -1f;
        private bool usingTimeLimit;
        public State timeLimitStateTransition;
        protected GameObject gameObject;
        protected List<TransitionTuple> transitions = new List<TransitionTuple>();

        /// <summary>
        /// Null callbacks become EmptyMethod, so start and update can call them without null
        /// checks; a timeLimit of zero or below disables the timer.
        /// </summary>
        public State(string name, StateMethod start = null, StateMethod update = null, float timeLimit = -1f, State timeLimitStateTransition = null) {
            this._name = name;
            if (update == null) {
                update = EmptyMethod;
            }
            if (start == null) {
                start = EmptyMethod;
            }
            this.stateUpdate = update;
            this.stateStart = start;
            if (timeLimit > 0) {
                this.timeLimit = timeLimit;
                this.timeLeft = timeLimit;
                this.usingTimeLimit = true;
                this.timeLimitStateTransition = timeLimitStateTransition;
                // Added before any later transition, so it is checked first; the lambda reads the
                // live timeLeft field. With timeLimit 2 and 0.5 s frames, the fourth update brings
                // timeLeft to 0 and this fires in that same FSM Update. If the target is null, an
                // expired timer ends every scan here with no move.
                this.AddTransition(() => { return timeLeft <= 0; }, this.timeLimitStateTransition);
            }
        }

        private void EmptyMethod() { }
        public void start() {
            if (usingTimeLimit) {
                timeLeft = timeLimit;
            }
            stateStart();
        }

        /// <summary>
        /// FSM.Update calls this before evaluating transitions, so the decremented timer is what
        /// they see.
        /// </summary>
        public void update() {
            if (usingTimeLimit) {
                timeLeft -= Time.deltaTime;
            }
            stateUpdate();
        }

        public void _SetGameObject(GameObject gameObject) {
            this.gameObject = gameObject;
        }

        public void AddTransition(TransitionMethod transition, State trueState = null, State falseState = null) {
            transitions.Add(new TransitionTuple(transition, trueState, falseState));
        }

        public override string ToString() {
            return name;
        }

        /*
         * default implementation
         * */ 
        virtual public bool TryTransitions(ref State state) {
            // The first decisive tuple wins. A true condition moves to trueState, or ends the scan
            // with no move if trueState is null. A false condition moves to falseState if one is
            // set; otherwise the scan continues.
            foreach (TransitionTuple transition in transitions) {
                if (transition.transition()) {
                    if (transition.trueState == null) {
                        return false;
                    } else {
                        state = transition.trueState;
                        return true;
                    }
                }
                else {
                    if (transition.falseState != null) {
                        state = transition.falseState;
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public delegate bool TransitionMethod();

    public void AddGlobalTransition(TransitionMethod tm, State trueState = null, State falseState = null) {
        globalTransitions.Add(new TransitionTuple(tm, trueState, falseState));
    }

    public State GetCurrentState() {
        return currentNode;
    }

    /*
     * checks global transitions first, then the local transitions of the current state
     * */ 
    public void Update() {
        if (currentNode != null) {
            State nextState = null;

            currentNode.update();
            // If the global result is the current state, the whole condition fails and local
            // transitions are tried instead; start only runs on a real change.
            if (TryGlobalTransitions(ref nextState) && nextState != currentNode) {
                currentNode = nextState;
                currentNode._SetGameObject(gameObject);
                currentNode.start();
            } else if (currentNode.TryTransitions(ref nextState) && nextState != currentNode) {
                currentNode = nextState;
                currentNode._SetGameObject(gameObject);
                currentNode.start();
            }
        } else if (startedFSM) { //restart it if it was in a viable start position
            // Reached only if currentNode is null after StartFSM ran; startNode is re-entered
            // without its GameObject being set again.
            currentNode = startNode;
            currentNode.start();
        }
    }

    public State GetStartState() {
        return startNode;
    }

    public State GetEndState() {
        return endNode;
    }

    private bool TryGlobalTransitions(ref State state) {
        foreach (TransitionTuple tt in globalTransitions) { 
            if (tt.transition()) {
                if (tt.trueState == null) {
                    return false;
                } else {
                    state = tt.trueState;
                    return true;
                }
            } else {
                if (tt.falseState != null) {
                    state = tt.falseState;
                    return true;
                }
            }
        }

        return false;
    }
}

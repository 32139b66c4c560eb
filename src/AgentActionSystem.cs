using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class used by AI agents to decide what tasks it should perform
/// </summary>
/// <example>
/// 	<code>
/// 	// AI agent should look at stuff
/// 	AgentActionSystem agent = gameObject.AddComponent<AgentActionSystem>();
/// 	// The call sequence can be done in one line too
/// 	agent.PushObjective(new AgentLookAtState(new Vector3(0, 5, -3)));
///		agent.PushObjective(new AgentLookAtState(new Vector3(1, 0, 9)));
/// 	</code>
/// </example>
[AddComponentMenu("")]
[RequireComponent(typeof(NavMeshAgent))]
public class AgentActionSystem : MonoBehaviour
{
    /// <summary>
    /// Represents a state the agent is currently in for its action system
    /// </summary>
    public abstract class State
    {
        /// <summary>
        /// Contextual info passed to AI objectives
        /// </summary>
        public class Context
        {
            public NavMeshAgent navAgent { get; set; }
            public AgentActionSystem stateMachine { get; set; }
        }

        /// <summary>
        /// Called every frame
        /// </summary>
        /// <returns>true if the objective is still valid</returns>
        public virtual bool Update(Context context) { return true; }
        
        /// <summary>
        /// Called at fixed point intervals
        /// </summary>
        /// <returns>true if the objective is still valid</returns>
        public virtual bool FixedUpdate(Context context) { return true; }
        
        /// <summary>
        /// Called after every update interval
        /// </summary>
        /// <returns>true if the objective is still valid</returns>
        public virtual bool LateUpdate(Context context) { return true; }

        /// <summary>
        /// Called when the state is entered
        /// </summary>
        public virtual void OnEnter(Context context) { }
        
        /// <summary>
        /// Called when the state is left
        /// </summary>
        public virtual void OnLeave(Context context) { }
    }
    
    /// <summary>
    /// The command queue element to add objectives
    /// </summary>
    private class StateCommand
    {
        public State obj;
        public System.Action<State> action;
    }
    
    // Delegated queue to add new objectives after states have finished updating
    private Queue<StateCommand>     addedObjectives = new Queue<StateCommand>();
    // Stack of objectives
    private Stack<State>            objectives      = new Stack<State>();
    // Boolean to signal states to be popped
    private bool                    shouldPopState  = false;

    // The context structure holding agent data
    private State.Context           stateContext;

    /// <summary>
    /// Adds a new objective in FILO style
    /// </summary>
    /// <param name="state">The state to be added</param>
    public void PushObjective(State state)
    {
        // If something calls this while states are being iterated on, we need to wait so we don't break stuff
        // In this case, we can enqueue our command to be executed later, when states are done updating
        addedObjectives.Enqueue(new StateCommand{obj = state, action = PushObjective_Internal});
    }
    
    /// <summary>
    /// The internal function executed when pushing a new state
    /// </summary>
    /// <param name="state">The state to be added</param>
    private void PushObjective_Internal(State state)
    {
        // The outgoing top state gets OnLeave before being covered, so a state that is resumed
        // later sees OnLeave then OnEnter again.
        if (objectives.Count > 0) objectives.Peek().OnLeave(stateContext);
        objectives.Push(state);
        objectives.Peek().OnEnter(stateContext);
        // A pending pop flag belongs to the state just covered, so it is cleared to keep the new
        // state from being popped unrun.
        shouldPopState = false;
    }

    /// <summary>
    /// Stops the current objective from being executed
    /// </summary>
    /// <param name="byTheBook">Whether or not to call OnLeave and dependent functions</param>
    public void StopCurrentObjective(bool byTheBook = true)
    {
        if (objectives.Count > 0)
        {
            State last = objectives.Pop();
            // With byTheBook false the state is dropped silently: neither it nor the state beneath
            // is notified, and shouldPopState is left as it was.
            if (byTheBook)
            {
                last.OnLeave(stateContext);
                if (objectives.Count > 0) objectives.Peek().OnEnter(stateContext);
                shouldPopState = false;
            }
        }
    }

    /// <summary>
    /// Stops all objectives from being executed
    /// </summary>
    /// <param name="byTheBook">Whether or not to call OnLeave and dependent functions</param>
    public void StopAllObjectives(bool byTheBook = true)
    {
        // Each popped state is left and the one below entered in turn, so with byTheBook every
        // intermediate state briefly re-enters before being popped.
        while (objectives.Count > 0)
        {
            State last = objectives.Pop();
            if (byTheBook)
            {
                last.OnLeave(stateContext);
                if (objectives.Count > 0) objectives.Peek().OnEnter(stateContext);
            }
        }
        shouldPopState = false;
    }
    
    /// <summary>
    /// Called when the object containing this component is initialized
    /// </summary>
    private void Start()
    {
        // Prepare our context structure
        stateContext = new State.Context
        {
            navAgent = GetComponent<NavMeshAgent>(),
            stateMachine = this
        };
    }

    /// <summary>
    /// Called every frame
    /// </summary>
    private void Update()
    {
        if (objectives.Count > 0)
        {
            // Failures are OR-ed in across Update, FixedUpdate and LateUpdate, and the pop itself
            // only happens in LateUpdate, once per frame at most.
            shouldPopState |= !objectives.Peek().Update(stateContext);
        }
        
        // Runs even with no objectives so the walk animation still follows navmesh speed while
        // idle.
        Animator animator = GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.SetFloat("Speed", stateContext.navAgent.velocity.magnitude);
        }
    }
    
    /// <summary>
    /// Called at fixed steps
    /// </summary>
    private void FixedUpdate()
    {
        if (objectives.Count > 0)
        {
            shouldPopState |= !objectives.Peek().FixedUpdate(stateContext);
        }
    }
    
    /// <summary>
    /// Called after every update interval
    /// </summary>
    private void LateUpdate()
    {
        if (objectives.Count > 0)
        {
            shouldPopState |= !objectives.Peek().LateUpdate(stateContext);
            if (shouldPopState)
            {
                // Only one state is popped per frame; the state revealed gets OnEnter and starts
                // updating next frame.
                objectives.Pop().OnLeave(stateContext);
                if (objectives.Count > 0) objectives.Peek().OnEnter(stateContext);
                shouldPopState = false;
            }
        }

        // Fetch objective commands and execute them
        while (addedObjectives.Count > 0)
        {
            StateCommand cmd = addedObjectives.Dequeue();
            cmd.action(cmd.obj);
        }
    }
}

using UnityEngine;

public class AgentMoveToState : AgentActionSystem.State {
    
    public AgentMoveToState(Vector3 target) {
        this.target = target;
    }

	// Move towards the target.
	// Returns false when target reached.
	public Vector3 target { get; protected set; }

	public override bool LateUpdate(AgentActionSystem.State.Context context) {
		if (!context.navAgent.pathPending)
		{
			// Arrival counts within stopping distance plus agent radius, and only once the agent
			// has fully stopped.
			if (context.navAgent.remainingDistance <= context.navAgent.stoppingDistance + context.navAgent.radius)
			{
				if (context.navAgent.velocity.sqrMagnitude == 0f)
				{
					return false;
				}
			}
		}
		
		// With no path and none being computed, such as an unreachable target, the state ends
		// instead of waiting forever.
		return context.navAgent.hasPath || context.navAgent.pathPending;
	}

    public override void OnEnter(AgentActionSystem.State.Context context)
    {
        context.navAgent.SetDestination(target);
    }

    public override void OnLeave(AgentActionSystem.State.Context context)
    {
        // Clears the path so the agent stops when this state is left or interrupted.
        context.navAgent.ResetPath();
    }
}

using UnityEngine;

/// <summary>
/// Branching state is a specialized state that will perform 'A' or 'B',
/// according to a predicate that will be evaluated when the state starts
/// </summary>
public class AgentBranchingState : AgentActionSystem.State
{
    private AgentActionSystem.State stateA;
    private AgentActionSystem.State stateB;

    private System.Predicate<bool> evaluation;

    private AgentActionSystem.State choice;

    public AgentBranchingState(AgentActionSystem.State stateA, AgentActionSystem.State stateB, System.Predicate<bool> evaluation)
    {
        this.stateA = stateA;
        this.stateB = stateB;
        this.evaluation = evaluation;
    }

    /// <summary>
    /// choice is set only in OnEnter, so calling any update before it throws.
    /// </summary>
    public override bool Update(AgentActionSystem.State.Context context)
    {
        return choice.Update(context);
    }

    public override bool FixedUpdate(AgentActionSystem.State.Context context)
    {
        return choice.FixedUpdate(context);
    }

    public override bool LateUpdate(AgentActionSystem.State.Context context)
    {
        return choice.LateUpdate(context);
    }

    public override void OnEnter(AgentActionSystem.State.Context context)
    {
        // The predicate is called with false and is evaluated again on every OnEnter, so a
        // re-entered branch may pick the other state.
        choice = evaluation(false) ? stateA : stateB;
        choice.OnEnter(context);
    }

    public override void OnLeave(AgentActionSystem.State.Context context)
    {
        choice.OnLeave(context);
    }
}

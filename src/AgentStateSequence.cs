/// <summary>
/// Sequential state execution
/// </summary>
using System.Collections.Generic;

/// <summary>
/// Only the front child receives callbacks; a child is done once any of its three update callbacks
/// returns false, and the switch to the next child happens only in LateUpdate.
/// </summary>
public class AgentStateSequence : AgentActionSystem.State
{
    // The state sequence is modeled as a queue of states
    protected Queue<AgentActionSystem.State> stateList;
    // This boolean determines when to skip to the next state
    private bool shouldIterate;

    public AgentStateSequence(params AgentActionSystem.State[] states)
    {
        stateList = new Queue<AgentActionSystem.State>(states);
        shouldIterate = false;
    }

    public override bool Update(Context context)
    {
        if (stateList.Count > 0)
        {
            shouldIterate |= !stateList.Peek().Update(context);
        }
        // Update and FixedUpdate never end the sequence; only LateUpdate reports completion.
        return true;
    }

    public override bool FixedUpdate(Context context)
    {
        if (stateList.Count > 0)
        {
            shouldIterate |= !stateList.Peek().FixedUpdate(context);
        }
        return true;
    }

    public override bool LateUpdate(Context context)
    {
        if (stateList.Count > 0)
        {
            shouldIterate |= !stateList.Peek().LateUpdate(context);
            if (shouldIterate)
            {
                // The finished child leaves and the next one enters in the same frame.
                stateList.Dequeue().OnLeave(context);
                if (stateList.Count > 0) stateList.Peek().OnEnter(context);
                shouldIterate = false;
            }
        }
        // queue iteration is finished
        return stateList.Count > 0;
    }

    public override void OnEnter(Context context)
    {
        if (stateList.Count > 0) stateList.Peek().OnEnter(context);
    }

    public override void OnLeave(Context context)
    {
        // Only the current child gets OnLeave; queued children that never started get no call.
        if (stateList.Count > 0) stateList.Peek().OnLeave(context);
    }
}

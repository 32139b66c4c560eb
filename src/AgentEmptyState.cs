using UnityEngine;

/// <summary>
/// Used to bypass the pop-state when LateUpdate is called
/// Useful for when you want to wait for a state to pop itself
/// </summary>
public class AgentEmptyState : AgentActionSystem.State
{
    public AgentEmptyState()
    { }

    public override bool LateUpdate(Context context)
    {
        // Always reports done, so it is popped on its first LateUpdate.
        return false;
    }
}

/*
 * Lets an agent sleep: interacting queues a state that runs the game at 25 times speed until six
 * game hours have passed on DayCycle, then sets the time scale back to 1 and ends.
 */
using System;
using UnityEngine;

/// <summary>
/// A bed
/// </summary>
[AddComponentMenu("Scripts/Interactable/Bed")]
[RequireComponent(typeof(BoxCollider))]
public class InteractableBed : AgentInteractable
{
    protected override void OnAgentInteract(AgentInteractionContext context)
    {
        context.actionQueue.QueueAction(new AgentInteractionState(context));
    }

    private class AgentInteractionState : AgentActionSystem.State
    {
        private AgentInteractionContext iContext;
        private bool waiting;

        public AgentInteractionState(AgentInteractionContext iContext)
        {
            this.iContext = iContext;
            waiting = true;
        }

        /// <summary>
        /// Returning true keeps the state active, and it stays so until OnFinish clears waiting.
        /// </summary>
        public override bool LateUpdate(AgentActionSystem.State.Context context)
        {
            Debug.Log("WAITY");
            return waiting;
        }

        void OnFinish(DayCycleEvent.Context context)
        {
            Debug.Log("TRIGGERED");
            Time.timeScale = 1.0f;
            waiting = false;
        }

        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            Time.timeScale = 25.0f;
            // At the default 300 seconds per day, six game hours are 75 scaled seconds, about 3
            // real seconds at scale 25.
            DayCycle.instance.AddDelayedEvent(OnFinish, new TimeSpan(6, 0, 0));
        }

        public override void OnLeave(AgentActionSystem.State.Context context)
        {
        }
    }
}

/*
 * Cash register that highlights itself one game hour and fifteen minutes after start unless it has
 * already been selected. On interaction it queues a state that opens the economy overview panel
 * and starts its session; the session's callback hides only that panel and ends the state.
 */
using System;
using UnityEngine;

/// <summary>
/// A register
/// </summary>
[AddComponentMenu("Scripts/Interactable/Register")]
public class InteractableRegister : AgentInteractable
{
    /// <summary>
    /// Set by any selection, so the delayed highlight is skipped once the register has been
    /// selected.
    /// </summary>
    private bool onceSelected;
    void Start()
    {
        DayCycle.instance.AddDelayedEvent(DoHighlight, new TimeSpan(1, 15, 0));
    }
    public override void OnSelectBegin()
    {
        base.OnSelectBegin();
        onceSelected = true;
    }
    void DoHighlight(DayCycleEvent.Context context)
    {
        if (!onceSelected)
            OnSelectBegin();
    }

    protected override void OnAgentInteract(AgentInteractionContext context)
    {
        context.actionQueue.QueueAction(new AgentInteractionState(context, this));
    }

    private class AgentInteractionState : AgentActionSystem.State
    {
        private AgentInteractionContext iContext;
        private InteractableRegister register;
        private bool finished;
        public AgentInteractionState(AgentInteractionContext context, InteractableRegister register)
        {
            iContext = context;
            this.register = register;
        }

        public override bool LateUpdate(AgentActionSystem.State.Context context)
        {
            // Stays active until the economy session calls OnFinished.
            return !finished;
        }

        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            UISystem.instance.SetPanelsToShow(UISystem.Panel.ECONOMY_OVERVIEW);
            var economyUI = UISystem.instance.GetPanel(UISystem.Panel.ECONOMY_OVERVIEW);
            var script = economyUI.GetComponent<EconomyOverviewUI>();

            script.BeginSession(iContext, register, OnFinished);
        }

        void OnFinished()
        {
            // Removes only the economy flag, keeping any other shown panels.
            UISystem.instance.SetPanelsToShow(UISystem.instance.panelStates & ~UISystem.Panel.ECONOMY_OVERVIEW);
            finished = true;
        }
    }
}

/*
 * Easel that holds the current Painting as a child and hands it to the UI and to painting
 * containers. One game hour after start it highlights itself unless it has already been selected.
 * Interacting queues a state that pans the camera to the easel, shows the easel panel and starts a
 * painter UI session. The session's callback ends the state. If it names a container, it queues a
 * walk to that container, a turn to its facing and a hand-off state; otherwise it resets the
 * camera.
 */
using System;
using UnityEngine;

/// <summary>
/// An Easel, containing optional sub-functionality, that can be interacted with.
/// </summary>
[AddComponentMenu("Scripts/Interactable/Easel")]
public class InteractableEasel : AgentInteractable
{
    public Painting         painting;
    public Transform        camLookPoint;   // Where should the camera focus on when this canvas is being worked on?
    public Transform        camPlacementPoint; // Where should the camera be placed when this canvas is being worked on?

    [SerializeField]
    Mesh                    canvasMesh;

    /// <summary>
    /// Set by any selection, so the timed DoHighlight does nothing once the easel has already been
    /// selected.
    /// </summary>
    private bool onceSelected;

    void Start()
    {
        DayCycle.instance.AddDelayedEvent(DoHighlight, new TimeSpan(1, 0, 0));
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

    public void StartNewPainting()
    {
        Painting currentPainting;

        // Replaces any painting already under the easel, then parents the new one at the easel's
        // origin with no local rotation.
        if ((currentPainting = GetComponentInChildren<Painting>()) != null)
            Destroy(currentPainting.gameObject);

        currentPainting = Painting.Create(canvasMesh);
        currentPainting.transform.parent = transform;
        currentPainting.transform.localPosition = Vector3.zero;
        currentPainting.transform.localRotation = Quaternion.identity;

        painting = currentPainting;
    }

    public void TrashCurrentPainting()
    {
        Painting currentPainting;

        if ((currentPainting = GetComponentInChildren<Painting>()) != null)
            Destroy(currentPainting.gameObject);
    }

    /// <summary>
    /// Detaches the painting and clears the field, handing the painting to the caller; painting
    /// must not be null when this is called.
    /// </summary>
    public Painting TakeCurrentPainting()
    {
        var taken = painting;
        painting = null;
        taken.transform.parent = null;
        return taken;
    }

    protected override void OnAgentInteract(AgentInteractionContext context)
    {
        context.actionQueue.QueueAction(
            new AgentInteractionState(this, context)
        );
    }

    private class AgentInteractionState : AgentActionSystem.State
    {
        private bool finished;
        private AgentInteractionContext iContext;
        private InteractableEasel easel;

        public AgentInteractionState(InteractableEasel easel, AgentInteractionContext context)
        {
            this.iContext = context;
            this.easel = easel;
        }

        /// <summary>
        /// Stays active until the painter UI session calls OnFinished.
        /// </summary>
        public override bool LateUpdate(AgentActionSystem.State.Context context)
        {
            return !finished;
        }

        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            CameraController.main.PanTowards(easel.camLookPoint.transform);

            UISystem.instance.SetPanelsToShow(UISystem.Panel.EASEL);
            var easelUI = UISystem.instance.GetPanel(UISystem.Panel.EASEL);

            // Get easel UI and start new easel session.
            var painterUI = easelUI.GetComponentInChildren<CanvasPainterUI>();
            painterUI.BeginSession(iContext, easel, OnFinished);
        }

        public override void OnLeave(AgentActionSystem.State.Context context)
        {
            Debug.Log("BAI BAI");
        }

        void OnFinished(InteractableEasel.CompletionResult result)
        {
            finished = true;
            if (result.paintingPlacementLocation != null)
            {
                // The three states run in order: walk to the container's interaction point, turn
                // to its interaction rotation as seen from the agent, then the hand-off.
                iContext.actionQueue.QueueAction(new AgentStateSequence(
                    new AgentMoveToState(result.paintingPlacementLocation.GetComponent<InteractablePainting>().interactionPoint),
                    new AgentTurnToMatchRotation(result.paintingPlacementLocation.GetComponent<InteractablePainting>().GetInteractionRotation(iContext.agent)),
                    new PayForwardState { iContext = iContext, target = result.paintingPlacementLocation }));
            }
            else
            {
                CameraController.main.Reset();
            }
        }

        class PayForwardState : AgentActionSystem.State
        {
            public PaintingContainer target;
            public AgentInteractionContext iContext;

            public override bool LateUpdate(AgentActionSystem.State.Context context)
            {
                // Switches the agent from navigation to a static obstacle, then sends
                // OnAgentInteract to the container by message. Returning false means this state
                // runs for a single frame.
                context.navAgent.GetComponent<NavMeshAgent>().enabled = false;
                context.navAgent.GetComponent<NavMeshObstacle>().enabled = true;

                target.SendMessage("OnAgentInteract", iContext);
                return false;
            }
        }
    }

    public class CompletionResult
    {
        public PaintingContainer paintingPlacementLocation;
    }
}

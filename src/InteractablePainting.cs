/*
 * Wall slot for a painting that can be used only while its PaintingContainer is occupied. Using it
 * queues a state that notifies the container, opens the painting inspector panel, pans the camera
 * to cameraViewPoint and waits for the inspector session to end. On finish it tells the container
 * the interaction ended, hides only the inspector panel and resets the camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A painting that can be interacted with.
/// </summary>
[AddComponentMenu("Scripts/Interactable/IPainting")]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(PaintingContainer))]
public class InteractablePainting : AgentInteractable
{
    private PaintingContainer container;

    [SerializeField]
    private Transform cameraViewPoint;

    void Start()
    {
        container = GetComponentInChildren<PaintingContainer>();
    }

    protected override void RegenerateMaterialList()
    {
        // Highlights the renderers under this object's parent rather than the topmost ancestor, so
        // a parent is required.
        Transform parentBase = transform.parent;
        renderers = parentBase.GetComponentsInChildren<Renderer>();
        shaders = new List<Renderer>(renderers).ConvertAll<Shader>(x => x.material.shader).ToArray();
    }

    public override bool IsInteractable()
    {
        // container is set in Start, so this must not be called before then.
        return container.occupied;
    }

    protected override void OnAgentInteract(AgentInteractionContext context)
    {
        context.actionQueue.QueueAction(new AgentInteractionState(context, this));
    }

    private class AgentInteractionState : AgentActionSystem.State
    {
        private AgentInteractionContext iContext;
        private InteractablePainting painting;
        private Vector3 oldCamPos;
        private Quaternion oldCamRot;

        private bool finished;

        public AgentInteractionState(AgentInteractionContext context, InteractablePainting painting)
        {
            iContext = context;
            this.painting = painting;
        }

        public override bool LateUpdate(AgentActionSystem.State.Context context)
        {
            return !finished;
        }

        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            painting.GetComponent<PaintingContainer>().OnPlayerInteract();

            UISystem.instance.SetPanelsToShow(UISystem.Panel.PAINTING_INSPECTOR);
            var inspectorUI = UISystem.instance.GetPanel(UISystem.Panel.PAINTING_INSPECTOR);
            var script = inspectorUI.GetComponent<PaintingInspectorUI>();

            oldCamPos = CameraController.main.transform.position;
            oldCamRot = CameraController.main.transform.rotation;
            CameraController.main.PanTowards(painting.cameraViewPoint);

            script.BeginSession(iContext, painting, OnFinished);
        }

        void OnFinished()
        {
            painting.GetComponent<PaintingContainer>().OnPlayerInteractEnd();

            // Clears only the inspector flag, leaving any other shown panels as they are.
            UISystem.instance.SetPanelsToShow(UISystem.instance.panelStates & ~UISystem.Panel.PAINTING_INSPECTOR);
            CameraController.main.Reset();
            finished = true;
        }
    }
}

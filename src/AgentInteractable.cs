/*
 * Base component for objects agents can use. It gives the spot and facing an agent should take,
 * and a selection highlight that eases an outline-width shader value toward 1 while selected and 0
 * otherwise. The highlight covers every renderer under the object's topmost ancestor. Subclasses
 * override OnAgentInteract to queue their own action states, and IsInteractable to decide when the
 * object can be used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Passed to OnAgentInteract: the queue that subclasses push states onto, and the agent's
/// transform.
/// </summary>
public class AgentInteractionContext
{
    public MainCharacterController.AgentActionQueue actionQueue;
    public Transform agent { get; set; }
}

/// <summary>
/// An object placed within the map that agents (including the player character) can interact with.
/// </summary>
[AddComponentMenu("")] // Hide from component list since it shouldn't be added anywhere else.
public class AgentInteractable : MonoBehaviour
{
    [SerializeField, Tooltip("Where the character should stand when interacting")]
    private Transform interactionTransform;

    protected Shader[] shaders;
    protected Renderer[] renderers;
    private float highlightTarget;
    private float currentHighlight;

    /// <summary>
    /// Falls back to this object's own position when no stand point is assigned.
    /// </summary>
    public Vector3 interactionPoint { get { return interactionTransform != null ? interactionTransform.position : transform.position; } }

    void Awake()
    {
        RegenerateMaterialList();
    }

    protected virtual void RegenerateMaterialList()
    {
        // Climbs to the topmost ancestor so the highlight covers the whole hierarchy this object
        // belongs to.
        Transform root = transform;
        while (root.parent != null)
            root = root.parent;
        renderers = root.GetComponentsInChildren<Renderer>();
        shaders = new List<Renderer>(renderers).ConvertAll<Shader>(x => x.material.shader).ToArray();
    }

    protected virtual void Update()
    {
        // Exponential easing: at 60 fps t is about 0.083, so each frame closes roughly 8% of the
        // remaining gap to the target.
        currentHighlight = Mathf.Lerp(currentHighlight, highlightTarget, Time.deltaTime * 5f);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.SetFloat("_OutlineWidthBooster2000", currentHighlight);
        }
    }

    public virtual void OnSelectBegin()
    {
        highlightTarget = 1.0f;
    }

    public void OnSelectEnd()
    {
        highlightTarget = 0.0f;
    }

    public Quaternion GetInteractionRotation(Transform from)
    {
        return interactionTransform != null ? interactionTransform.rotation : Quaternion.LookRotation((transform.position - from.position).normalized, Vector3.up);
    }

    protected virtual void OnAgentInteract(AgentInteractionContext context)
    {
    }

    public virtual bool IsInteractable()
    {
        return true;
    }
}

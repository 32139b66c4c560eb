using UnityEngine;

/// <summary>
/// A wall spot that holds at most one painting.
/// </summary>
public class PaintingContainer : MonoBehaviour
{
    public enum InteractionState
    {
        NONE,
        PLAYER_VIEWING
    }

    public Painting         painting { get; private set; }
    public bool             occupied { get { return painting != null; } }
    public InteractionState interactionState { get; private set; }

    /// <summary>
    /// Hangs the painting on this spot, at the spot's pose.
    /// </summary>
    public void PutPainting(Painting newPainting)
    {
        painting = newPainting;
        painting.transform.parent = transform;
        painting.transform.localPosition = Vector3.zero;
        painting.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Takes the painting off the wall (null if there is none); the spot is free again.
    /// </summary>
    public Painting TakePainting()
    {
        Painting taken = painting;
        painting = null;
        if (taken != null)
            taken.transform.parent = null;
        return taken;
    }

    public void OnPlayerInteract()
    {
        interactionState = InteractionState.PLAYER_VIEWING;
    }

    public void OnPlayerInteractEnd()
    {
        interactionState = InteractionState.NONE;
    }
}

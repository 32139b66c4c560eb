/*
 * The base class for feed bubbles. It holds the target height and the popup timing used by
 * subclasses; its default PlaySequence just waits one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationInstance : MonoBehaviour
{
    [HideInInspector] public float feedDisplayTargetY;

    [SerializeField] protected AnimationCurve popupCurve;
    [SerializeField] protected float popupTime = 0.5f;
    /// <summary>
    /// Because duration is hidden in the Inspector, its 1.5 default holds unless code assigns it.
    /// </summary>
    [HideInInspector] public float duration = 1.5f;

    public virtual IEnumerator PlaySequence(Transform followPoint = null)
    {
        yield return null;
    }
}

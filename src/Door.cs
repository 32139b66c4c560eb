/*
 * Swings a hinge about its local Y axis between closedAngle and openAngle. Open and Close each
 * start a coroutine that eases the rotation along an animation curve over a set time. doorState
 * guards both calls: a request is refused unless the door rests at the other end, and the end
 * state is set only after the final pose is written.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour
{
    [SerializeField] private Transform doorHinge;
    /// <summary>
    /// Angles are in degrees, as Quaternion.Euler takes them.
    /// </summary>
    [SerializeField] private float openAngle = 120f;
    [SerializeField] private float openTime = 1.0f;
    [SerializeField] private float closedAngle = 0f;
    [SerializeField] private float closeTime = 1.0f;

    [SerializeField] private AnimationCurve openCurve;
    [SerializeField] private AnimationCurve closeCurve;

    /// <summary>
    /// -1 marks closed, 1 open and 0 a swing in progress. While it is 0, both Open and Close refuse.
    /// </summary>
    public int doorState { get; private set; }

    void Start()
    {
        doorState = -1;
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region Animations
    public bool Open()
    {
        // Refusing mid-swing keeps a second coroutine from fighting the first over the same hinge.
        if (doorState == 1 || doorState == 0)
            return false;

        doorState = 0;
        StartCoroutine(_Open());
        return true;
    }

    public bool Close()
    {
        if (doorState == -1 || doorState == 0)
            return false;

        doorState = 0;
        StartCoroutine(_Close());
        return true;
    }

    IEnumerator _Open()
    {
        float startTime = Time.time;
        // Waiting one frame first means the first pose is written at a nonzero elapsed time.
        yield return null;

        while (Time.time - startTime < openTime)
        {
            // With openTime 1.0 and 0.25 s elapsed, delta is 0.25; LerpUnclamped lets curve values
            // outside 0..1 overshoot the end angles.
            float delta = (Time.time - startTime) / openTime;
            doorHinge.transform.localRotation = Quaternion.Euler(0f, Mathf.LerpUnclamped(closedAngle, openAngle, openCurve.Evaluate(delta)), 0f);
            yield return null;
        }

        // The loop exits before delta reaches 1, so the pose is snapped to the curve's value at 1.
        doorHinge.transform.localRotation = Quaternion.Euler(0f, Mathf.LerpUnclamped(closedAngle, openAngle, openCurve.Evaluate(1f)), 0f);
        doorState = 1;
    }

    IEnumerator _Close()
    {
        float startTime = Time.time;
        yield return null;

        while (Time.time - startTime < closeTime)
        {
            float delta = (Time.time - startTime) / closeTime;
            // Lerp runs from openAngle to closedAngle, so a curve value of 0 here means open.
            doorHinge.transform.localRotation = Quaternion.Euler(0f, Mathf.LerpUnclamped(openAngle, closedAngle, closeCurve.Evaluate(delta)), 0f);
            yield return null;
        }

        doorHinge.transform.localRotation = Quaternion.Euler(0f, Mathf.LerpUnclamped(openAngle, closedAngle, closeCurve.Evaluate(1f)), 0f);
        doorState = -1;
    }
    #endregion Animations
}

using UnityEngine;

/// <summary>
/// Gently sways the camera about the pose it had when waving started.
/// </summary>
public class CameraWaver : MonoBehaviour
{
    [SerializeField]
    private float      positionAmplitude = 0.03f; // Units
    [SerializeField]
    private float      rotationAmplitude = 0.8f;  // Degrees
    [SerializeField]
    private float      speed = 1f;

    private bool       waving;
    private float      waveStart;
    private Vector3    restPosition;
    private Quaternion restRotation;

    public void StartWaving()
    {
        StopWaving();
        restPosition = transform.position;
        restRotation = transform.rotation;
        waveStart = Time.time;
        waving = true;
    }

    /// <summary>
    /// Ends the sway and puts the camera back on its resting pose.
    /// </summary>
    public void StopWaving()
    {
        if (!waving)
            return;
        waving = false;
        transform.position = restPosition;
        transform.rotation = restRotation;
    }

    void Update()
    {
        if (!waving)
            return;

        // Sines of unrelated frequencies, all zero at the start, so the sway begins smoothly.
        float t = (Time.time - waveStart) * speed;
        Vector3 offset = new Vector3(Mathf.Sin(t * 0.53f), Mathf.Sin(t * 0.71f) * 0.6f, 0f) * positionAmplitude;
        transform.position = restPosition + restRotation * offset;
        transform.rotation = restRotation * Quaternion.Euler(
            Mathf.Sin(t * 0.37f) * rotationAmplitude,
            Mathf.Sin(t * 0.29f) * rotationAmplitude,
            0f);
    }
}

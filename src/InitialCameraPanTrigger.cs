/*
 * On start, makes this object's pose the camera's resting transform and begins a slow camera pan
 * toward it.
 */
using UnityEngine;

public class InitialCameraPanTrigger : MonoBehaviour
{
    void Start()
    {
        CameraController.main.SetRestingTransform(transform.position, transform.rotation);
        CameraController.main.PanTowards(transform, CameraController.RotationBlendMode.BlendWithPath, 0.08f);
    }

    void Update()
    {

    }
}

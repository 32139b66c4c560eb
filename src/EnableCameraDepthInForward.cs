/*
 * Turns on depth texture rendering for this camera at start, leaving any depth mode already set
 * untouched.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
    void Start()
    {
        Set();
    }

    void Set()
    {
        Camera camera = GetComponent<Camera>();

        if (camera.depthTextureMode == DepthTextureMode.None)
        {
            camera.depthTextureMode = DepthTextureMode.Depth;
        }
    }
}

/*
 * Vector, matrix and camera math helpers written as extension methods. The camera methods take the
 * frustum's half-extents from field of view and aspect and shift them by a pixel offset. They then
 * either build an off-axis projection through the Matrix4x4 helper or return those values unbuilt.
 */
using UnityEngine;

public static class Vector2Extension
{
    /// <summary>
    /// Returns the angle from v1 to v2 in radians within [-π, π], positive counterclockwise; for v1
    /// (1,0) and v2 (0,1) the dot is 0, acos gives π/2, and the perpendicular (0,1) dots to 1, so
    /// the result is +π/2.
    /// </summary>
    public static float SignedAngle(this Vector2 v1, Vector2 v2)
    {
        // First normalize both vectors:
        var nv1 = v1.normalized;
        var nv2 = v2.normalized;

        float cos = Vector2.Dot(nv1, nv2);
        cos = (cos > 1 ? 1 : (cos < -1 ? -1 : cos)); // Clamp float precision errors.

        float acos = Mathf.Acos(cos);

        // v1 turned a quarter turn counterclockwise; its dot with v2 equals the 2D cross product,
        // whose sign tells which side v2 is on.
        var perp = new Vector2(-nv1.y, nv1.x);

        float crossTheta = Vector2.Dot(perp, nv2);

        if (crossTheta >= 0)
            return acos;

        return -acos;
    }

    /// <summary>
    /// Rotates counterclockwise by theta radians with the standard 2D rotation matrix; (1,0) at π/2
    /// becomes about (0,1).
    /// </summary>
    public static Vector2 Rotate(this Vector2 v, float theta)
    {
        float cos = Mathf.Cos(theta);
        float sin = Mathf.Sin(theta);
        float tx  = v.x*cos - v.y*sin;
        float ty  = v.x*sin + v.y*cos;

        return new Vector2(tx, ty);
    }
}

public static class Vector3Extension
{
    public static Vector3 WithX(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    public static Vector3 WithY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static Vector3 WithZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }
}

public static class Matrix4x4Extension
{
    public static Matrix4x4 GetPerspectiveProjection(float left, float right, float bottom, float top, float near, float far)
    {
        // Frustum matrix mapping the given near-plane rectangle to clip space; a and b are zero
        // when the rectangle is centered, and e copies -z into w for the perspective divide.
        float x =  (2.0f * near) / (right - left);
        float y =  (2.0f * near) / (top - bottom);
        float a =  (right + left) / (right - left);
        float b =  (top + bottom) / (top - bottom);
        float c = -(far + near)   / (far - near);
        float d = -(2.0f * far * near) / (far - near);
        float e = -1.0f;

        Matrix4x4 m = new Matrix4x4();
        m[0, 0] = x;  m[0, 1] = 0;  m[0, 2] = a;  m[0, 3] = 0;
        m[1, 0] = 0;  m[1, 1] = y;  m[1, 2] = b;  m[1, 3] = 0;
        m[2, 0] = 0;  m[2, 1] = 0;  m[2, 2] = c;  m[2, 3] = d;
        m[3, 0] = 0;  m[3, 1] = 0;  m[3, 2] = e;  m[3, 3] = 0;
        return m;
    }
}

public static class CameraExtension
{
    public static Matrix4x4 GetPerspectiveProjection(this Camera camera)
    {
        return GetPerspectiveProjection(camera, 0, 0);
    }

    public static Matrix4x4 GetPerspectiveProjection(this Camera camera, float texelOffsetX, float texelOffsetY)
    {
        // A null camera yields identity instead of throwing.
        if (camera == null)
            return Matrix4x4.identity;

        // Off-axis projection with additional texel adjustment
        float vslice = Mathf.Tan(Mathf.Deg2Rad * camera.fieldOfView * 0.5f);
        float hslice = vslice * camera.aspect;

        // Size of one pixel on the plane at unit distance, so texel offsets are in pixels; with a
        // 60° view vslice is about 0.577, and at 1080 pixels high one pixel is about 0.00107.
        float hTexelAdjust = (hslice / (0.5f * camera.pixelWidth));
        float vTexelAdjust = (vslice / (0.5f * camera.pixelHeight));

        float hTexelOffset = hTexelAdjust * texelOffsetX;
        float vTexelOffset = vTexelAdjust * texelOffsetY;

        float f = camera.farClipPlane;
        float n = camera.nearClipPlane;

        // Sets up a projection matrix with a near clip plane corresponding to w.
        // Note that the GPUs expect a row major matrix.
        float left   = (-hslice + hTexelOffset) * n;
        float right  = ( hslice + hTexelOffset) * n;
        float bottom = (-vslice + vTexelOffset) * n;
        float top    = ( vslice + vTexelOffset) * n;

        return Matrix4x4Extension.GetPerspectiveProjection(left, right, bottom, top, n, f);
    }

    public static Vector4 GetPerspectiveProjectionCornerRay(this Camera camera)
    {
        return GetPerspectiveProjectionCornerRay(camera, 0, 0);
    }

    public static Vector4 GetPerspectiveProjectionCornerRay(this Camera camera, float texelOffsetX, float texelOffsetY)
    {
        if (camera == null)
            return Vector4.zero;

        // Off-axis projection with additional texel adjustment
        float vslice = Mathf.Tan(Mathf.Deg2Rad * camera.fieldOfView * 0.5f);
        float hslice = vslice * camera.aspect;

        float hTexelAdjust = (hslice / (0.5f * camera.pixelWidth));
        float vTexelAdjust = (vslice / (0.5f * camera.pixelHeight));

        float hTexelOffset = hTexelAdjust * texelOffsetX;
        float vTexelOffset = vTexelAdjust * texelOffsetY;

        // Packs the unit-distance half-extents and pixel offsets without building a matrix; a null
        // camera returns zero.
        return new Vector4(hslice, vslice, hTexelOffset, vTexelOffset);
    }
}

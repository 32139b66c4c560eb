// Stand-in for the community Math3d helper the game copied in: line/plane and line/line intersections.
using UnityEngine;

public static class Math3d
{
    // Where the line linePoint + t * lineVec meets the plane; false (and zero) when parallel.
    public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec, Vector3 planeNormal, Vector3 planePoint)
    {
        intersection = Vector3.zero;
        float denom = Vector3.Dot(lineVec, planeNormal);
        if (Mathf.Abs(denom) < 1e-6f * lineVec.magnitude * planeNormal.magnitude || lineVec.sqrMagnitude == 0f)
        {
            return false;
        }
        float t = Vector3.Dot(planePoint - linePoint, planeNormal) / denom;
        intersection = linePoint + lineVec * t;
        return true;
    }

    // Where two coplanar lines meet; false (and zero) when not coplanar or parallel.
    public static bool LineLineIntersection(out Vector3 intersection, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
    {
        intersection = Vector3.zero;
        Vector3 between = linePoint2 - linePoint1;
        Vector3 cross = Vector3.Cross(lineVec1, lineVec2);
        float crossSq = cross.sqrMagnitude;
        if (crossSq < 1e-10f * lineVec1.sqrMagnitude * lineVec2.sqrMagnitude || crossSq == 0f)
        {
            return false;
        }
        float planar = Vector3.Dot(between, cross);
        if (Mathf.Abs(planar) > 1e-4f * between.magnitude * Mathf.Sqrt(crossSq) + 1e-6f)
        {
            return false;
        }
        float s = Vector3.Dot(Vector3.Cross(between, lineVec2), cross) / crossSq;
        intersection = linePoint1 + lineVec1 * s;
        return true;
    }
}

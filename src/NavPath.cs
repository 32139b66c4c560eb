using UnityEngine;

/// <summary>
/// A collection of ordered points defining the path that a movable character should take.
/// </summary>
public class NavPath : MonoBehaviour
{
    /// <summary>
    /// Ordered waypoints; the order of the array is the travel order.
    /// </summary>
    public Transform[] path;
}

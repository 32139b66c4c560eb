/*
 * Builds a polygon in the horizontal plane from the positions of the child transforms, then tells
 * whether a point lies inside it or pulls a point back inside. ConstructBounds, run from Start,
 * makes one node per child holding its position, the direction from the next child in sibling
 * order, and a normal from that direction crossed with world up. The last child links back to the
 * first. InBounds and ConstrainToBounds test a point against each node's normal, and Update draws
 * the outline as debug lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PaintingPlacementBoundingBox : MonoBehaviour {

	private class BoundsNode {
		public Vector3 position { get; set; }

		public Vector3 boundsDir { get; set; }

		public Vector3 boundsNormal { get; set; }
	}
	List<BoundsNode> bounds;

	/// <summary>
	/// Assigned only after ConstructBounds, so it stays null until this component's Start has run.
	/// </summary>
	public static PaintingPlacementBoundingBox instance { get; private set; }

	// Use this for initialization
	void Start ()
	{
		ConstructBounds ();
		instance = this;
	}

	void ConstructBounds() {
		bounds = new List<BoundsNode> ();

		LinkedList<Transform> unaddedBounds = new LinkedList<Transform> ();

		// Retrieve all the child transforms which are the bounds.
		for (int n = 0; n < transform.childCount; n++)
		{
			unaddedBounds.AddLast(transform.GetChild(n));
		}

		// Stops with one child left; each pass pairs the removed child with the one now first in
		// sibling order.
		while (unaddedBounds.Count > 1) {
			Transform currentBound = unaddedBounds.First.Value;
			unaddedBounds.RemoveFirst ();
			var ordered = unaddedBounds.OrderBy (a => 1 / (a.position - currentBound.position).magnitude);
			bounds.Add (new BoundsNode {
				position = currentBound.position,
				boundsNormal = Vector3.Cross((currentBound.position - unaddedBounds.First.Value.position).normalized, Vector3.up),
				boundsDir = (currentBound.position - unaddedBounds.First.Value.position).normalized
			});
		}
		// The last child closes the loop back to the first node.
		bounds.Add (new BoundsNode {
			position = unaddedBounds.First.Value.position,
			boundsNormal = Vector3.Cross((unaddedBounds.First.Value.position - bounds[0].position).normalized, Vector3.up),
			boundsDir = (unaddedBounds.First.Value.position - bounds[0].position).normalized
		});
	}

	public bool InBounds(Vector3 point) {
		// Inside means the negative side of every normal; a zero dot product, as for a point
		// exactly at a node, also makes it false.
		bool inBounds = true;
		foreach (BoundsNode node in bounds)
		{
			Vector3 bdToPos = (point - node.position);
			inBounds &= (Vector3.Dot (node.boundsNormal, bdToPos.normalized) < 0);
		}
		return inBounds;
	}

	public Vector3 ConstrainToBounds(Vector3 point, Vector3 constrainDir) {
		// Two passes, because moving the point onto one edge can leave it past another.
		for (int i = 0; i < 2; i++)
		{
			Debug.DrawRay (point, Vector3.up);
			Debug.DrawRay (point, constrainDir, Color.blue);
			foreach (BoundsNode node in bounds) {
				Vector3 oldPoint = point;
				Vector3 bdToPos = point - node.position;
				// Only a point outside this edge (on the positive side of its normal) is pulled back.
				if (Vector3.Dot (node.boundsNormal, bdToPos.normalized) > 0) {
					Debug.DrawRay (point, -Vector3.Project (bdToPos, node.boundsNormal));
					Vector3 intersection;
					// Both lines are taken relative to the current point: one from it along
					// constrainDir, one through its foot on the edge line along the edge; on
					// success the returned offset is added.
					if (Math3d.LineLineIntersection (out intersection, Vector3.zero, constrainDir, -Vector3.Project (bdToPos, node.boundsNormal), node.boundsDir)) {
						point += intersection;
					}
				}
				Debug.DrawLine (oldPoint, point, Color.green);
			}
		}
		return point;
	}

	public Vector3 ConstrainToBounds(Vector3 point) {
		// The point is moved along its own direction from the world origin.
		return ConstrainToBounds (point, point.normalized);
	}

	void Update() {
		// The outline starts at the world origin and has no closing segment back to the first
		// node.
		Vector3 prevPos = Vector3.zero;
		foreach (BoundsNode node in bounds)
		{
			Debug.DrawLine (prevPos, node.position, Color.cyan);
			Debug.DrawRay (node.position, node.boundsNormal, Color.red);
			prevPos = node.position;
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

//A class that helps the camera controller with panning (via the find in children logic)
public class CameraTravelNodes : MonoBehaviour
{
	//These two always need to be assigned, it helps the editor understand where the camera's pivot point is (for simple control point visibility).
	[SerializeField] //Is an empty transformation at the base of the camera when things are set up normally, whose local space is being used as the world origin, instead of the actual world origin
	private Transform inEditorFrom;

	[SerializeField]//The same as inEditorFrom, but for the second point in linear space.
	private Transform inEditorTo;

	//This function generates an array of points from all the children transforms positions of this object.  
	//It takes the assumption that each child vertex is not below the start or end points (since it's for panning the camera).
	public Vector3[] GetRailPoints(Vector3 start, Vector3 dest)
	{
		// Child order does not matter, because points are reordered by distance below.
		Vector3[] points = new Vector3[transform.childCount]; //Gets all points from the children of the object.  Only gets them, since any rotations don't matter here (at least for this implementation)
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = transform.GetChild(i).position;
		}

		List<Vector3> pointsList = new List<Vector3>(points);
		List<Vector3> workingList = new List<Vector3>();

		//The below generates an ordered list of points via prefering the closest points that have no reverse axial direction compared to the starting and ending points.
		//In other words, if the camera is panning and we have points that exist all over the place, it will move between the next closest point
		workingList.Add(start);
		bool complete = false;
		while (!complete)
		{
			Vector3 current = workingList[workingList.Count - 1];
			//This sorts by distance from the last point in the current working list.
			pointsList.Sort((x, y) => (x - current).magnitude.CompareTo((y - current).magnitude));
			bool found = false;
			for (int i = 0; i < pointsList.Count && !found; i++)
			{
				//found is set to true if the magnitude of the difference between the remaining visible points and the target point is less than
				//the magnitude of the difference between the last point in the working list and the target point.
				//This means that the points are prefered in a vector addition manner to the target.  
				found = (dest - pointsList[i]).magnitude < (dest - current).magnitude;
				if (found)
				{
					workingList.Add(pointsList[i]);
					pointsList.RemoveAt(i);
				}
			}
			complete = !found; //Complete if nothing was found
		}

		// Start and destination are always the first and last entries, so at least two points are
		// returned.
		workingList.Add(dest);
		return workingList.ToArray();
	}
}

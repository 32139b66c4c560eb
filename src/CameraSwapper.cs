using System.Collections.Generic;
using UnityEngine;

//This class can switch between preset cameras with key presses
public class CameraSwapper : MonoBehaviour
{
	[SerializeField]
	private List<Camera> cameras;

	List<Camera> cams;

	Camera current;

	void Start()
	{
		cams = new List<Camera>();
		// Camera.main takes slot 0 and key 1; listed cameras follow on keys 2 and up, and there is
		// no key past 9.
		cams.Add(Camera.main);
		cams.AddRange(cameras);
		foreach (Camera cam in cameras)
		{
			cam.enabled = false;
		}
		current = Camera.main;
	}

	void Update()
	{
		for (int i = 0; i < cams.Count; i++)
		{
			// Index i maps to number key i+1.
			if (Input.GetKeyDown(KeyCode.Alpha1 + i)) //Starting at a number key from one and incrementing with the loop we get a number key starting at one for each camera it increments through
			{
				current.enabled = false;
				cams[i].enabled = true;
				current = cams[i];
			}
		}
	}
}

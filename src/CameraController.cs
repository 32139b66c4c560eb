using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	[SerializeField]
	private float panSpeed = 1; // Unity units per second approx.

	private Vector3 startPosition;
	private Quaternion startRotation;

	[SerializeField]
	private AnimationCurve panTravelCurve;

	public static CameraController main { get; private set; }

	CameraWaver cameraWaver;

	Coroutine currentRoutine;

	void Start()
	{
		// Only the camera tagged MainCamera registers as the static main.
		if (this.tag == "MainCamera") //This only gets saved and reset if the camera is the 'main' one
		{
			main = this;
		}
		startPosition = transform.position;
		startRotation = transform.rotation;
		cameraWaver = GetComponent<CameraWaver>();
	}

	void Update()
	{
	}

	//Just set the position and rotation the camera should rest at
	public void SetRestingTransform(Vector3 position, Quaternion rotation)
	{
		startPosition = position;
		startRotation = rotation;
	}

	//Enum for rotation blend mode, BlendWithPath makes the camera smoothly turn between its starting rotation and the destination rotation as it travels.
	//BlendFromToOnly means it lerps between the starting and destination rotation over time, resulting in a straight line rotation
	public enum RotationBlendMode
	{
		BlendWithPath,
		BlendFromToOnly
	}

	//This function just sets off a panning towards a certain destination.  This is the general version of most of the functions.
	public void PanTowards(Vector3 position, Quaternion rotation, RotationBlendMode blendMode = RotationBlendMode.BlendWithPath, float panSpeedMod = 1.0f)
	{
		if (currentRoutine != null)
		{
			StopCoroutine(currentRoutine);
		}
		// Stopping the previous pan first keeps two pans from writing the transform at once.
		currentRoutine = StartCoroutine(PanTo(position, rotation, blendMode, panSpeedMod));
	}

	//Pan towards a specific transformation
	public void PanTowards(Transform target, RotationBlendMode blendMode = RotationBlendMode.BlendWithPath, float panSpeedMod = 1.0f)
	{
		PanTowards(target.position, target.rotation, blendMode, panSpeedMod);
	}

	//Reset the camera by panning it back to the resting position and rotation
	public void Reset()
	{
		if (currentRoutine != null)
		{
			StopCoroutine(currentRoutine);
		}
		currentRoutine = StartCoroutine(PanTo(startPosition, startRotation, RotationBlendMode.BlendFromToOnly, 1.0f));
	}

	//The main panning routine, which does the actual moving and interpolation
	IEnumerator PanTo(Vector3 destPos, Quaternion destRot, RotationBlendMode blendMode, float panSpeedMod)
	{
		// StopWaving runs before the start pose is read, so the pan begins from the unwaved pose.
		cameraWaver.StopWaving(); //We don't want the waving while panning, or it bugs out
		Vector3 startPos = transform.position;
		Quaternion startRot = transform.rotation;

		//Not all worlds have railmakers and their associated travel nodes, so if not we avoid them
		CameraTravelNodes railMaker = FindObjectOfType<CameraTravelNodes>();

		if (railMaker != null)
		{
			Vector3[] railPoints = railMaker.GetRailPoints(transform.position, destPos);

			//Sums the lengths of the rail segments, point to point.  This is used to calculate progress
			float distance = 0.0f;
			for (int i = 1; i < railPoints.Length; i++)
			{
				distance += Vector3.Distance(railPoints[i - 1], railPoints[i]);
			}

			//The time we expect the camera to pan in seconds
			float expectedTime = distance / panSpeed;

			//The time that panning started
			float startTime = Time.time;

			float time;
			float percentage;
			// Normalised progress: with expectedTime 30 and panSpeedMod 1, the pan ends after 10
			// seconds because of the factor of 3.
			while ((time = (Time.time - startTime) * 3 * panSpeedMod / expectedTime) < 1.0f)
			{
				percentage = panTravelCurve.Evaluate(time);                //We get the percentage through tha interpolation from the curve.  This is used to make it smoothly stop via an easing curve
				transform.position = Bezier(railPoints, percentage);       //We use the rail points to create a path along the curve between a set of points.
				if (blendMode == RotationBlendMode.BlendFromToOnly)
				{
					//If we only blend from start to destination rotations, we simply interpolate quaternions
					transform.rotation = Quaternion.Lerp(startRot, destRot, percentage);
				}
				else
				{
					//It takes a quaternion which represents a lookrotation from camera to destination (so kinda represents angle between the two rotations) and interpolates from the start to this direction, and then from there to the end rotation
					transform.rotation = Quaternion.Lerp(
						startRot,
						Quaternion.Lerp(
							Quaternion.LookRotation(
									(destPos + destRot * Vector3.forward - transform.position).normalized),
							destRot,
							percentage),
						percentage);
				}
				yield return null;
			}
			//When the percentage is greater than or equal to one, we just snap it onto the destination position
			transform.position = destPos;
			transform.rotation = destRot;
		}
		else
		{
			//If there are no points, then we send the camera to the destination position and rotation immediately
			Debug.LogWarning("Rail Maker missing, no smooth panning can be made!");
			transform.position = destPos;
			transform.rotation = destRot;
		}

		//We start waving once stopped
		cameraWaver.StartWaving();
	}

	//A recursive function to make a bezier curve from an array of points.
	//It repeatedly Lerps towards the next two points, and creates a smooth path in-between the points on the incline, plateau, and decline
	private static Vector3 Bezier(Vector3[] points, float dt)
	{
		// The path always contains at least start and destination, so recursion reaches two
		// points; an array of one point would recurse forever.
		if (points.Length == 2)
		{
			return Vector3.Lerp(points[0], points[1], dt);
		}

		Vector3[] pointsLeft = new Vector3[points.Length - 1];
		Vector3[] pointsRight = new Vector3[points.Length - 1];

		Array.ConstrainedCopy(points, 0, pointsLeft, 0, pointsLeft.Length);
		Array.ConstrainedCopy(points, 1, pointsRight, 0, pointsRight.Length);

		// De Casteljau form: each level blends the curves of the first n-1 and last n-1 points,
		// for about 2^n calls on n points.
		return Vector3.Lerp(Bezier(pointsLeft, dt), Bezier(pointsRight, dt), dt);
	}
}

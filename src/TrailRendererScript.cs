/*
 * Draws a trail with a LineRenderer from recent positions, stored newest first with their
 * timestamps. FixedUpdate adds a point after enough movement, drops the oldest once expired, and
 * refreshes the line on change.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrailRendererScript : MonoBehaviour 
{
	[SerializeField] LineRenderer line;

	[SerializeField] float minSampleDistance = 0.1f;
	[SerializeField] float lifetime = 0.5f;

	List<Vector3> points = new List<Vector3>();
	List<float> times = new List<float>();

	bool hasChanged;
	// Use this for initialization
	void Start () 
	{
		Debug.Log("Start");
		points.Add(transform.position);
		times.Add(Time.time);
	}

	void OnDisable()
	{
		line.positionCount = 0;
	}

	void FixedUpdate () 
	{
			// Squared distances avoid a square root; with 0.1, moving more than 0.1 units from the
			// newest point adds one.
			if((transform.position - points[0]).sqrMagnitude > minSampleDistance * minSampleDistance)
			{
				points.Insert(0, transform.position);
				times.Insert(0, Time.time);
				hasChanged = true;
			}

			// At most one point expires per step, and the last remaining point is never removed.
			if(Time.time - times[times.Count - 1] > lifetime && times.Count > 1)
			{
				points.RemoveAt(points.Count - 1);
				times.RemoveAt(times.Count - 1);
				hasChanged = true;
			}

			if(hasChanged && points.Count > 0)
			{
				line.positionCount = points.Count;
				line.SetPositions(points.ToArray());
			}
	}
}

/*
 * Spins the object about the world Y axis and bobs it around the position it had at Start,
 * overwriting transform.position every frame.
 */
using UnityEngine;

public class Float_Item : MonoBehaviour
{
	// rotate
	public float degreesPerSecond = 15.0f;
	
	// floating
	public float amplitude = 0.5f;
	public float frequency = 1f;

	// Position Storage Variables
	Vector3 posOffset = new Vector3 ();
	Vector3 tempPos = new Vector3 ();

	// Use this for initialization
	void Start () 
	{
		// Store the starting position of the object
		posOffset = transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Spin object around Y-Axis
		transform.Rotate(new Vector3(0f, Time.deltaTime * degreesPerSecond, 0f), Space.World);
		
		// Float up/down with a Sin()
		tempPos = posOffset;
		// The sine has a period of 2/frequency seconds, so at frequency 1 one bob takes 2 seconds,
		// within ±amplitude.
		tempPos.y += Mathf.Sin (Time.fixedTime * Mathf.PI * frequency) * amplitude;

		transform.position = tempPos;
	}
}

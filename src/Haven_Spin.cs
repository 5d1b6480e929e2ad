/*
 * Rotates about local up by speed degrees each second.
 */
using UnityEngine;

public class Haven_Spin : MonoBehaviour {

	public float speed = 10f;
	
	// Update is called once per frame
	void Update () {
		transform.Rotate (Vector3.up, speed * Time.deltaTime);
	}
}

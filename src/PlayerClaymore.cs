/*
 * References for the claymore special: a landmark transform, collider object, hitbox and
 * rigidbody.
 */
using UnityEngine;

public class PlayerClaymore : MonoBehaviour
{
	public Transform Landmark;
	public GameObject MyCollider;
	public PlayerHitbox MyHitbox;
	public Rigidbody2D MyRigidbody;
}

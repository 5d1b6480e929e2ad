/*
 * Holds the HitboxStruct for a player attack collider; weapons such as the boomerang set it when
 * they spawn.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

public class PlayerHitbox : MonoBehaviour
{
	public HitboxStruct HitboxProperty;
}

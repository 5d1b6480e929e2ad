/*
 * Picks an animation to play, with None as the zero default.
 */
using UnityEngine;

public enum AnimationToPlay
{
	None,
	Punch
}

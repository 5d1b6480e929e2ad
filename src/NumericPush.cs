/*
 * Impulse data made of a time requirement, a direction vector and a separate force value.
 */
using UnityEngine;
using System;

public partial struct NumericPush
{
    [Space]
    public float TimeRequired;
    public Vector2 ImpulseVector;
    public float ImpulseForce;
}

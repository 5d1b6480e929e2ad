using UnityEngine;
using System;

[Serializable]
public struct NumericPush
{
    [Space]
    public float TimeRequired;
    public Vector2 ImpulseVector;
    public float ImpulseForce;
}

/*
 * Three air control modes, with implicit values starting at zero.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public enum AirControlType
{
    Additive,

    Steering,

    Override
}

/*
 * Holds the serialized settings of one flail together with its runtime values. Going by their
 * tooltips, the Vector3 parameters pack a minimum, a maximum and a lerp duration into x, y and z.
 * parentIndex picks another flail to attach to, and -1 means the knight. The NonSerialized fields,
 * the object and the actual* values, are left out of Unity serialization.
 */
using System;
using UnityEngine;
/// <summary>
/// A serialized flail object, storing all the values of its properties and the gameObject associated to it.
/// </summary>
[Serializable]
public class Flail
{
    [NonSerialized]
    public GameObject flailObject;

    #region Inspector
    #region Initial values
    [Tooltip("The starting angle of the flail in degrees (0: right, 90: up)")]
    public float startingAngle;
    #endregion
    #region Parameters
    [Tooltip("The size of the flail (min, max, lerpDuration)")]
    public Vector3 size = new Vector3(1, 1, 0);
    [Tooltip("The distance of the flail (min, max, lerpDuration)")]
    public Vector3 distance = new Vector3(3, 3, 0);
    [Tooltip("The rotation speed of the flail (min, max, lerpDuration)")]
    public Vector3 rotationSpeed = new Vector3(180, 180, 0);
    [Tooltip("Should the flail move clockwise?")]
    public bool clockWise = true;
    #endregion

    #region Parenting
    [Tooltip("The flail index to be parented to (-1: knight)")]
    public int parentIndex = -1;
    #endregion
    #endregion

    #region Debug Params
    [NonSerialized]
    public float actualFlailAngle;

    [NonSerialized]
    public float actualFlailSize;
    [NonSerialized]
    public float actualFlailDistance;
    [NonSerialized]
    public float actualFlailRotationSpeed;
    #endregion
}

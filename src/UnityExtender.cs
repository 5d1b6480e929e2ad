/*
 * Extension methods that return a copy of a vector with one component replaced or offset. They use
 * those copies to write a single component of a Transform's position, local position or Euler
 * angles, or of a Rigidbody2D's velocity, because these struct properties can only be set whole.
 * The rest are small helpers: clamping between unordered bounds, walking transforms, mapping a
 * bool to a float, parsing an enum with a fallback and adding to a list once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small extension methods on vectors, transforms, bodies, bools, strings and lists, used across the game.
/// </summary>
public static class UnityExtender
{
    public static Vector2 WithX(this Vector2 v, float x) { return new Vector2(x, v.y); }
    public static Vector2 WithY(this Vector2 v, float y) { return new Vector2(v.x, y); }
    /// <summary>
    /// Turns a Vector2 into a Vector3 with the given z.
    /// </summary>
    public static Vector3 WithZ(this Vector2 v, float z) { return new Vector3(v.x, v.y, z); }
    public static Vector2 WithRelativeX(this Vector2 v, float x) { return new Vector2(v.x + x, v.y); }
    public static Vector2 WithRelativeY(this Vector2 v, float y) { return new Vector2(v.x, v.y + y); }

    public static Vector3 WithX(this Vector3 v, float x) { return new Vector3(x, v.y, v.z); }
    public static Vector3 WithY(this Vector3 v, float y) { return new Vector3(v.x, y, v.z); }
    public static Vector3 WithZ(this Vector3 v, float z) { return new Vector3(v.x, v.y, z); }
    public static Vector2 XY(this Vector3 v) { return new Vector2(v.x, v.y); }

    /// <summary>Keeps each axis between the two bounds, whichever of them is the smaller.</summary>
    public static Vector3 Clamp(this Vector3 v, Vector3 min, Vector3 max)
    {
        return new Vector3(ClampAxis(v.x, min.x, max.x), ClampAxis(v.y, min.y, max.y), ClampAxis(v.z, min.z, max.z));
    }

    private static float ClampAxis(float value, float a, float b)
    {
        // Ordering the bounds first means ClampAxis(12, 10, 0) clamps to [0, 10] and gives 10.
        return Mathf.Clamp(value, Mathf.Min(a, b), Mathf.Max(a, b));
    }

    public static Transform GetRootParent(this Transform t)
    {
        // Climbs one parent per call, and a transform without a parent is its own root.
        return t.parent == null ? t : t.parent.GetRootParent();
    }

    public static Transform GetChildWithName(this Transform t, string name)
    {
        // Searches direct children only and returns the first one with exactly that name, or null
        // if none matches.
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).name == name)
                return t.GetChild(i);
        }
        return null;
    }

    public static void SetLocalPosY(this Transform t, float y) { t.localPosition = t.localPosition.WithY(y); }
    public static void SetRelativePosY(this Transform t, float y) { t.position = t.position.WithY(t.position.y + y); }

    public static void SetRelativeLocalRotationZ(this Transform t, float z)
    {
        Vector3 euler = t.localEulerAngles;
        t.localEulerAngles = euler.WithZ(euler.z + z);
    }

    public static void SetVelocityX(this Rigidbody2D rb, float x) { rb.velocity = rb.velocity.WithX(x); }
    public static void SetVelocityY(this Rigidbody2D rb, float y) { rb.velocity = rb.velocity.WithY(y); }

    public static float ToFloat(this bool b, float ifFalse, float ifTrue) { return b ? ifTrue : ifFalse; }

    /// <summary>The enum member named by the string, else the default value.</summary>
    public static T ToEnum<T>(this string value, T defaultValue) where T : struct
    {
        T result;
        // The true argument ignores case, so "easy" finds a member named EASY.
        return Enum.TryParse(value, true, out result) ? result : defaultValue;
    }

    public static void AddUnique<T>(this List<T> list, T item)
    {
        if (!list.Contains(item))
            list.Add(item);
    }
}

/*
 * Serializable hitbox settings that tie a weapon and attack to a set of effect flags. Odin ShowIf
 * conditions, one per effect, decide which strength fields the inspector displays.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[Serializable]
public struct HitboxStruct
{
    public WeaponsName MyWeapon;
    public AttackFlag MyAttack;
    public HitboxFlag HitboxType;

    [Header("Damage")]
    [ShowIf("HasFlagDamage")]
    public float DamageValue;

    [Header("Attract")]
    [Space(8f)]
    [ShowIf("HasFlagAttract")]
    public float AttractForce;

    [Header("Knockback")]
    [Space(8f)]
    [ShowIf("HasFlagKnockback")]
    public float KnockbackForce;
    /// <summary>
    /// Uses the same condition as KnockbackForce, so the direction only appears together with the
    /// force.
    /// </summary>
    [ShowIf("HasFlagKnockback")]
    public Vector2 KnockbackDirection;

    [Header("Drag")]
    [Space(8f)]
    [ShowIf("HasFlagDrag")]
    public float DragForce;
}

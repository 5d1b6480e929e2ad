/*
 * Bit flags for attack categories, so several can be combined with bitwise OR.
 */
using System;
using UnityEngine;

[Flags]
public enum AttackFlag
{
    PRIMARY = (1 << 0),
    SECONDARY = (1 << 1),
    COMBO = (1 << 2),
    OTHERS = (1 << 3)
}

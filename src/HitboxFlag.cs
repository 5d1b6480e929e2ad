/*
 * Hitbox effect bits that combine freely; for example, DAMAGE|KNOCKBACK equals 1+4=5.
 */
using System;

[Flags]
public enum HitboxFlag
{
    DAMAGE = 1 << 0,
    ATTRACT = 1 << 1,
    KNOCKBACK = 1 << 2,
    FREEZE = 1 << 3,
    DRAG = 1 << 4,
}

/*
 * Bit flags for character traits, each on its own bit, so traits combine.
 */
using System;

[Flags]
public enum CharacterCondition
{
    basicCharacter_ = (1 << 0),
    jumpingCharacter_ = (1 << 1),
    quickCharacter_ = (1 << 2),
    random_ = (1 << 3),
    weakling_ = (1 << 4),
}

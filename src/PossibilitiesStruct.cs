/*
 * Switches for pausing, jumping, dashing, swapping, attacking and hiding the inventory, plus an
 * inventory array that the inspector shows only while OverrideInventory is true.
 */
using Sirenix.OdinInspector;
using System;

public partial struct PossibilitiesStruct
{
    public bool OverrideInventory;

    [ShowIf(nameof(OverrideInventory))]
    public WeaponsName[] Inventory;

    public bool CanPause;
    public bool CanJump;
    public bool CanDash;
    public bool CanSwap;
    public bool CanXAttack;
    public bool CanYAttack;

    public bool HideInventory;
}

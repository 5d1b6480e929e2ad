/*
 * Checks weapons in the player's three inventory slots: swapping with a pickup in reach, filling
 * random slots from the balance settings, showing the orb only while it is held, and resetting
 * reload counters when a boomerang or bomb returns. Pickups are spawned at the player as trigger
 * boxes and taken with the Swap buttons.
 */
using UnityEngine;
using Xunit;
using static EventName;
using static WeaponsName;

public class InventoryTests : PlayerWorld
{
    /// <summary>
    /// Spawns the pickup through Box and waits two physics frames so that the player's collision
    /// box can register it as the current pickup.
    /// </summary>
    static PickupWeaponScript PickupHere(WeaponsName weapon)
    {
        var pickup = Box(weapon + " pickup", true, "Pickup").AddComponent<PickupWeaponScript>();
        pickup.Weapon = weapon;
        Engine.Frames(2);
        return pickup;
    }

    [Fact]
    public void Swap_DropsTheHeldWeaponAsItsPickup()
    {
        StartRun();
        var picked = Heard(EVENT_WEAPON_PICKED_UP);
        var collision = Player.GetComponentInChildren<PlayerCollisionBox>();

        PickupWeaponScript spear = PickupHere(Spear);
        Assert.Same(spear, collision.currentPickup);
        // YReload is set to 3 before the swap and must be back at 0 after it, since the slot's
        // weapon changed.
        Anim.SetInteger("YReload", 3);
        Press("Swap");
        Assert.Equal(Spear, Inventory.Inventory[1]);
        Assert.Equal(Spear, Assert.Single(picked)[1]);
        Assert.True(spear == null);
        Assert.Equal(0, Anim.GetInteger("YReload"));

        // The bomb replaces the spear in slot 1, and the spear is dropped as a pickup in the
        // bomb's room, where it becomes the current pickup.
        PickupWeaponScript bomb = PickupHere(Bomb);
        Transform room = bomb.transform.parent;
        Press("Swap");
        Engine.Frames(2);
        Assert.Equal(new[] { Sword, Bomb, Open }, Inventory.Inventory);
        Assert.Equal(Spear, collision.currentPickup.Weapon);
        Assert.Same(room, collision.currentPickup.transform.parent);

        // Moving five units away ends the overlap and clears the current pickup.
        Player.transform.position += new Vector3(5, 0);
        Engine.Frames(2);
        Assert.Null(collision.currentPickup);
    }

    [Fact]
    public void Slots_FilledFromBalance_OrbShownWhileHeld()
    {
        StartRunWith(WeaponsName.Random, WeaponsName.Random, Orb);
        Assert.All(Inventory.Inventory[..2], w => Assert.Contains(w, new[] { Sword, Spear, Boomerang }));
        Assert.Equal(WeaponsName.Random, Host.Balance.Inventory[0]);
        Assert.Equal(3, Inventory.health);
        Assert.True(Global.OrbActive.activeSelf);

        PickupHere(Bomb);
        Press("Swap Right");
        Assert.Equal(Bomb, Inventory.Inventory[2]);
        Assert.False(Global.OrbActive.activeSelf);
    }

    [Fact]
    public void Returns_OfABoomerangOrABombReloadTheirButton()
    {
        StartRunWith(Bomb, Boomerang, Bomb);
        foreach (string reload in new[] { "XReload", "YReload", "BReload" })
            Anim.SetInteger(reload, 3);
        Anim.SetInteger("ComboWeapon", 3);
        Anim.SetBool("Combo", true);

        // A boomerang returning to slot 1 resets YReload and ends the combo; a bomb returning to
        // slot 2 leaves BReload alone once that slot holds a sword.
        EventManager.TriggerEvent(EVENT_WEAPON_BOOMERANG_BACK, null, 1);
        Assert.Equal(0, Anim.GetInteger("YReload"));
        Assert.False(Is("Combo"));
        Assert.True(Played("Boomerang Back"));

        EventManager.TriggerEvent(EVENT_WEAPON_BOMB_BACK, null, 0);
        Assert.Equal(0, Anim.GetInteger("XReload"));
        Inventory.ChangeInventory(new[] { Bomb, Boomerang, Sword });
        EventManager.TriggerEvent(EVENT_WEAPON_BOMB_BACK, null, 2);
        Assert.Equal(3, Anim.GetInteger("BReload"));
    }
}

/// <summary>
/// Weapon attack kinds, with None as the default zero value.
/// </summary>
public enum WeaponAttacks
{
    None,
    Sword,
    Spear,
    Boomerang
}

/// <summary>
/// Thirteen values running from Open at zero to Random at twelve, with Sword at two.
/// </summary>
public enum WeaponsName
{
    Open, Locked, Sword, Spear, Boomerang, Bomb, Claymore, Hammer, Omnislash, Orb, Cane, Totem, Random
}

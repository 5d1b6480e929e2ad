/*
 * A sword tuning asset holding the spin attack's jump force, plus the speed and gravity for the
 * spear and sword combo. None of these has an inspector condition, so all three are always
 * visible.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Balancing/Sword")]
/// <summary>
/// Logiquement, il y a une classe alien pour chaque Projectile. Ils ne sont pas assignés à l'un ou l'autre, comme un script ne passe pas en paramètre à un autre
/// </summary>

public class SwordBalance : Balancing
{
    [Header("Aerial")]

    /// <summary>
    /// Force du saut de l'attaque tournoyante
    /// </summary>
    public float SpinAttackJump;

    [Header("Spear - Sword Combo")]
    /// <summary>
    /// Vitesse modulée extérieurement (ready for use dans le State Machine)
    /// </summary>
    public float SpinAttackSpeed;

    /// <summary>
    /// Gravité différente dans le State
    /// </summary>
    public float SpinAttackGravity;
}

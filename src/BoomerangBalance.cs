/*
 * A boomerang tuning asset holding the outbound travel time and speed, the slowdown at the end of
 * the outbound leg, and the acceleration back toward the player.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Balancing/Boomerang")]
/// <summary>
/// Logiquement, il y a une classe alien pour chaque Projectile. Ils ne sont pas assignés à l'un ou l'autre, comme un script ne passe pas en paramètre à un autre
/// </summary>

public class BoomerangBalance : Balancing
{
    /// <summary>
    /// These are plain values with no inspector conditions, while the inherited movement fields
    /// stay hidden until useMoveDuringState is set.
    /// </summary>
    [Header("Boomerang")]
    /// <summary>
    /// Temps passé entre les deux lancers
    /// </summary>
    public float TravelTime;

    /// <summary>
    /// Vitesse d'aller du boomerang
    /// </summary>
    public float TravelSpeed;

    /// <summary>
    /// Puissance du ralentissement du boomerang en fin d'aller
    /// </summary>
    public float DecelerationRate;

    /// <summary>
    /// Puissance d'accélération vers le player durant le retour
    /// </summary>
    public float AccelerationRate;
}

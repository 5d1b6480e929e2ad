/*
 * An Omnislash tuning asset whose only value of its own is the range; the inherited movement
 * fields stay hidden until useMoveDuringState is set.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Balancing/Omnislash")]
/// <summary>
/// Logiquement, il y a une classe alien pour chaque Projectile. Ils ne sont pas assignés à l'un ou l'autre, comme un script ne passe pas en paramètre à un autre
/// </summary>

public class OmnislashBalance : Balancing
{
    [Header("Omnislash")]
    /// <summary>
    /// Portée de l'Omnislash
    /// </summary>
    public float OmnislashRange;
}

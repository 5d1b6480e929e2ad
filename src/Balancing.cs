/*
 * An abstract ScriptableObject base for weapon tuning assets. Each subclass adds its own values,
 * and the shared fields here appear in the inspector only while useMoveDuringState is true.
 */
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Logiquement, il y a une classe alien pour chaque Projectile. Ils ne sont pas assignés à l'un ou l'autre, comme un script ne passe pas en paramètre à un autre
/// </summary>

public abstract class Balancing : ScriptableObject
{
    /// <summary>
    /// This field is hidden from the inspector, so it can only be set from code, as SpearBalance
    /// does in OnEnable.
    /// </summary>
    [HideInInspector]
    /// <summary>
    /// Dit au parent si le Développeur veut que pendant MoveSpeed on utilise la vitesse déclarée ici
    /// </summary>
    public bool useMoveDuringState;

    [ShowIf("useMoveDuringState", true)]
    /// <summary>
    /// Vitesse du projectile parfois dans Move()
    /// </summary>
    public float HorizontalSpeed;

    [ShowIf("useMoveDuringState", true)]
    /// <summary>
    /// Coupe la veloité vertical du player pendant l'attaque - pour qu'il tombe moins bas si il a sauté un peu pendant l'état
    /// </summary>
    public bool EraseYVelocity;
}

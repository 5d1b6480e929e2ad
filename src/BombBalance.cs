/*
 * A bomb tuning asset holding gravity and cooldown. It also holds either a list of preset ball and
 * impulse pairs or hold-scaled impulse values, and which set is shown depends on AxisType.
 */
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// One preset throw for NUMERIC reading, pairing a ball prefab with its impulse strength.
/// </summary>
[System.Serializable]
public partial struct NumericPush
{
    [PreviewField]
    public GameObject myBall;
    public float myImpulse;
}

[CreateAssetMenu(menuName = "Balancing/Bomb")]
public class BombBalance : Balancing
{
    [Header("Bomb")]

    /// <summary>
    /// Gravité de la bombe
    /// </summary>
    public float BombGravity;

    /// <summary>
    /// Temps minimal avant de pouvoir rebalancer une bombe dans le Player
    /// </summary>
    public float BombCooldown;

    /// <summary>
    /// Selects which group the inspector shows: MyBombNumerics for NUMERIC, or the three impulse
    /// and hold fields for ANALOG. The hidden group still keeps its serialized values.
    /// </summary>
    [Space]
    /// <summary>
    /// Type de joystick de lecture
    /// </summary>
    public AxisRead AxisType;

    /// <summary>
    /// Tableau répertoir toutes les configurations du player qui conditionnent le lancer de la bombe
    /// </summary>
    [ShowIf("AxisType", AxisRead.NUMERIC)]
    public NumericPush[] MyBombNumerics;

    /// <summary>
    /// Vitesse max de l'impulsion d'origine antérieurement à toutes les augmentations
    /// </summary>
    [ShowIf("AxisType", AxisRead.ANALOG)]
    public Vector2 BombBaseImpulse;

    /// <summary>
    /// Augmentation de l'impulsion au fur et à mesure du hold 
    /// </summary>
    [ShowIf("AxisType", AxisRead.ANALOG)]
    public Vector2 BombImpulseIncrease;

    /// <summary>
    /// Durée maximale du hold prise en compte pour l'impulsion
    /// </summary>
    [ShowIf("AxisType", AxisRead.ANALOG)]
    public float BombMaxHold;
}

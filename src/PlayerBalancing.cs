/*
 * A global player tuning asset covering health and inventory, ground and air movement, jumps, wall
 * holding, dash, attack timing, hurt knockback, unlocked abilities, quests, starting upgrades and
 * score multiplier. Several air and wall fields appear in the inspector only when the mode or flag
 * they depend on is chosen. This uses ShowIf conditions that name either a field or, for
 * AdditiveOrSteering, a private method of this class.
 */
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Holds one toggle per movement or ability option, each drawn as a left-aligned checkbox. The
/// Possibilities field below holds a single copy.
/// </summary>
[System.Serializable]
public partial struct PossibilitiesStruct
{
    [ToggleLeft]
    public bool Ground;
    [ToggleLeft]
    public bool PotDash, Grindstone, AxeHook;
    [ToggleLeft]
    public bool DashReload, InAir, MidDash, Dive, OnWall, WallJump;
}

[CreateAssetMenuAttribute(menuName = "Balancing/Global")]
/// <summary>
/// Variables du player fonctionnelles et balancées, toutes les speeds et gravité
/// </summary>
public class GlobalBalance : Balancing
{
    [Header("Health & Inventory")]
    /// <summary>
    /// Vie max du player
    /// </summary>
    public int Health;

    public WeaponsName[] Inventory;

    [Header("Ground")]
    /// <summary>
    /// Speed par Frame pendant un joystick fléché au sol
    /// </summary>
    public float GroundSpeed;

    [Header("Air")]
    /// <summary>
    /// Gravité par Frame du personnage
    /// </summary>
    public float Gravity;

    /// <summary>
    /// A t'on une vitesse de chute maximale ?
    /// </summary>
    public bool IsGravityCapped;

    /// <summary>
    /// Vitesse verticale maximale lors de la chute
    /// </summary>
    [ShowIf("IsGravityCapped", true)]
    public float GravityCapValue;

    [Space]
    /// <summary>
    /// Type de contrôle en l'air
    /// </summary>
    public AirControlType AirControl;

    /// <summary>
    /// Multiplicateur principal appliqué au binôme appelé [Speed + AirSpeed] (en l'air ou en bondissant)
    /// </summary>
    [ShowIf("AdditiveOrSteering", true)]
    public float AirAccelerationForce;


    /// <summary>
    /// Maximum de vitesse accessible en additif, cappé pour ne pas devenir fou et illisible au niveau level design
    /// </summary>
    [ShowIf("AdditiveOrSteering", true)]
    public float AirCapValue;

    /// <summary>
    /// Contrôle du personnage dans les airs
    /// </summary>
    [ShowIf("AirControl", AirControlType.Steering)]
    public float AirResistance;

    /// <summary>
    /// Vitesse en l'air, fixe, ne s'accumule pas au sol tortue ou rapide
    /// </summary>
    [ShowIf("AirControl", AirControlType.Override)]
    public float AirSpeed;



    [Header("Jump")]
    /// <summary>
    /// Force du premier Impact
    /// </summary>
    public float GroundedJumpForce;

    /// <summary>
    /// Force du second Impact
    /// </summary>
    public float AirJumpForce;

    public float marioJumpForce;

    [Space]
    /// <summary>
    /// Le nombre de bond dans les airs
    /// </summary>
    public int AirJumpNumber;

    [Space]
    /// <summary>
    /// Le TEMPS ALLOUÉ POUR BONDIR DANS LES AIRS, fraîchement tombé d'une platforme
    /// </summary>
    public float CoyoteTime;


    [Header("Wall Holding")]
    /// <summary>
    /// If true, wall holding only works if the players velocity is smaller than zero (is falling)
    /// </summary>
    public bool onlyHoldWallWhenFalling;

    /// <summary>
    /// Gravité contre un mur
    /// </summary>
    public float wallGravity;
    /// <summary>
    /// Pairs with wallGravity, but unlike GravityCapValue it has no enabling flag and is always
    /// shown.
    /// </summary>
    public float wallGravityCapValue;

    [Header("Dash")]
    public float DashSpeed;

    public float DashCooldown;

    [Space]
    public int AirDashNumber;

    [Space]
    public int RestoredJumps;

    [Header("Attacks")]
    /// <summary>
    /// Recharge attaque
    /// </summary>
    public float AttacksReloadTime;

    /// <summary>
    /// Temps de l'attaque avant la fin de l'attaque (supprimer la collision)
    /// </summary>
    public float ComboTime;

    [Header("Hurt")]
    /// <summary>
    /// Knockback sur le player
    /// </summary>
    public Vector2 HurtKnockback;

    [Header("Possibilities")]
    /// <summary>
    /// Tous les endroits et toutes les manières pour un joueur de features le tableau de cette structure, les quêtes sont aussi des upgrade alors vérifiez bien
    /// </summary>
    public PossibilitiesStruct Possibilities;

    [Header("Quest")]
    /// <summary>
    /// Arbre de quêtes de ce player, on gère avec les upgrades le niveau dans l'arbre 
    /// </summary>
    public QuestTree MyQuests;

    [Header("Upgrades")]
    /// <summary>
    /// Au début de la partie, les upgrades auxquels le player aura accès, passe dans Quests le but est de toutes les refuser / appliquer au début
    /// </summary>
    public UpgradeObject[] StartUpgrades;

    [Space]

    /// <summary>
    /// Can the player wall jump? Or does he just stick to the wall and slide down ?
    /// </summary>
    public bool canWallJump = true;

    /// <summary>
    /// Maximum speed on wall jump
    /// </summary>
    [ShowIf("canWallJump", true)]
    public float grindingCap = 20f;

    /// <summary>
    /// Wall jump strenght
    /// </summary>
    public float wallJumpStrenght = 30f;

    [Header("Scoring")]
    /// <summary>
    /// Multiplicateur en Échelon du score !
    /// </summary>
    public float multiplier = 1;

    /// <summary>
    /// Serves only as the ShowIf condition for AirAccelerationForce and AirCapValue. It returns
    /// true for Additive or Steering, so choosing Override hides both fields.
    /// </summary>
    private bool AdditiveOrSteering()
    {
        return (AirControl == AirControlType.Additive || AirControl == AirControlType.Steering) ? true : false;
    }
}

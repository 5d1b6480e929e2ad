/*
 * Upgrade asset that, after base registration, adds its two speed and two jump-force bonuses to
 * the player's RunUpgrades totals; zero fields leave a total unchanged, and repeated picks stack.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Upgrade/Stats")]
public class StatsUpgrade : UpgradeObject
{
    [Header("Speed")]
    public float bonusAirSpeed;
    public float bonusGroundSpeed;

    [Header("Jump")]
    public float bonusGroundedJumpForce;
    public float bonusAirJumpForce;

    public override void DoUpgrade(GameObject player)
    {
        base.DoUpgrade(player);
        RunUpgrades playerStats = player.GetComponent<PlayerGlobal>().playerUpgrades;

        playerStats.bonusAirSpeed += bonusAirSpeed;
        playerStats.bonusGroundSpeed += bonusGroundSpeed;
        playerStats.bonusGroundedJumpForce += bonusGroundedJumpForce;
        playerStats.bonusAirJumpForce += bonusAirJumpForce;
    }
}

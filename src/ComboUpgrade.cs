/*
 * Upgrade asset that, after the base registration, adds comboBonusTime to the player's run-wide
 * combo bonus time, so repeated picks stack.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Upgrade/Combo")]
public class ComboUpgrade : UpgradeObject
{
    [Space]
    public float comboBonusTime;
    
    public override void DoUpgrade(GameObject player)
    {
        base.DoUpgrade(player);
        player.GetComponent<PlayerGlobal>().playerUpgrades.comboBonusTime += comboBonusTime;
    }
}

/*
 * Upgrade asset that, after base registration, adds addedJumps to the player's run-wide bonus jump
 * count, so picks stack.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Upgrade/Jump")]
public class JumpUpgrade : UpgradeObject
{
    [Header("Jump Upgrade")]
    public int addedJumps;
    
    public override void DoUpgrade(GameObject player)
    {
        base.DoUpgrade(player);
        player.GetComponent<PlayerGlobal>().playerUpgrades.bonusJump += addedJumps;
    }
}

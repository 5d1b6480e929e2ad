/*
 * Upgrade asset that heals the player, either fully to lifePoint or by lifeRestored capped at
 * lifePoint, then calls ChangeInventory.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Upgrade/RestoreLife")]
public class RestoreLifeUpgrade : UpgradeObject
{
    [Space]
    public bool restorePartialLife;
    [ShowIf("restorePartialLife")]
    public int lifeRestored;
    
    public override void DoUpgrade(GameObject player)
    {
        base.DoUpgrade(player);

        PlayerInventory pi = player.GetComponent<PlayerInventory>();
        if (restorePartialLife)
        {
            // E.g. health 3, lifeRestored 4 and lifePoint 5 give 5 rather than 7.
            pi.health = pi.health + lifeRestored < pi.lifePoint ? pi.health + lifeRestored : pi.lifePoint;
        }
        else
        {
            pi.health = pi.lifePoint;
        }
        pi.ChangeInventory(pi.Inventory);
    }
}

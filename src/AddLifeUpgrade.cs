/*
 * Upgrade asset that raises both the player's lifePoint cap and current health by lifePointValue,
 * then calls ChangeInventory with the current inventory.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Upgrade/AddLife")]
public class AddLifeUpgrade : UpgradeObject
{
    [Space]
    public int lifePointValue;
    
    public override void DoUpgrade(GameObject player)
    {
        base.DoUpgrade(player);

        PlayerInventory pi = player.GetComponent<PlayerInventory>();
        pi.lifePoint += lifePointValue;
        pi.health += lifePointValue;
        pi.ChangeInventory(pi.Inventory);

    }
}

/*
 * Upgrade asset that, after base registration, asks the player's flail to upgrade by
 * flailAddedLevel levels.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Upgrade/Flail")]
public class FlailUpgrade : UpgradeObject
{
    [Space]
    public int flailAddedLevel;
    
    public override void DoUpgrade(GameObject player)
    {
        base.DoUpgrade(player);

        player.GetComponent<PlayerGlobal>().myFlail.Upgrade(flailAddedLevel);
    }
}

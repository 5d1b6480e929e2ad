/*
 * Upgrade asset that skips base registration and instead applies one randomly picked upgrade from
 * its pool, leaving out duplicates and upgrades the player already owns; if the pool ends up
 * empty, nothing happens.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CreateAssetMenu(menuName = "Upgrade/Random")]
public class RandomUpgrade : UpgradeObject
{
    [Space]
    public UpgradeObject[] upgradesPool;

    public override void DoUpgrade(GameObject player)
    {

        List<UpgradeObject> poolList = upgradesPool.ToList();
        poolList = poolList.Distinct().ToList();

        foreach(UpgradeObject up in player.GetComponent<PlayerGlobal>().upgradesList)
        {
            poolList.Remove(up);
        }

        if (poolList.Count > 0)
        {
            int random = Random.Range(0, poolList.Count);
            poolList[random].DoUpgrade(player);
        }
    }
}

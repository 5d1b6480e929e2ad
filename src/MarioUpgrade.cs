/*
 * Upgrade asset that, after base registration, activates the player's superMarioHitbox object;
 * repeated use leaves it active.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Upgrade/Mario")]
public class MarioUpgrade : UpgradeObject
{
    
    public override void DoUpgrade(GameObject player)
    {
        base.DoUpgrade(player);
        player.GetComponent<PlayerGlobal>().superMarioHitbox.SetActive(true);
    }
}

/*
 * Upgrade asset that registers itself through the base class, then adds cooldownReduction to the
 * player's accumulated RunUpgrades cooldown reduction, so picks stack.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Upgrade/Cooldown")]
public class CooldownUpgrade : UpgradeObject
{
    [Space]
    public float cooldownReduction;
    
    public override void DoUpgrade(GameObject player)
    {
        base.DoUpgrade(player);
        player.GetComponent<PlayerGlobal>().playerUpgrades.cooldownReduction += cooldownReduction;
    }
}

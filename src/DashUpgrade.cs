/*
 * Upgrade asset that, after base registration, writes the chosen DashType value into the player
 * Animator's DashLevel integer: InvincibleDash gives 1 and Dash360 gives 2.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Upgrade/Dash")]
public class DashUpgrade : UpgradeObject
{
    [Space]
    public DashType myDash;
    public enum DashType
    {
        Dash360 = 2,
        InvincibleDash = 1
    }
    
    public override void DoUpgrade(GameObject player)
    {
        base.DoUpgrade(player);
        Animator anim = player.GetComponent<Animator>();
        anim.SetInteger("DashLevel", (int)myDash);
    }
}

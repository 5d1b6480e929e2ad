/*
 * Base for upgrade assets: DoUpgrade records the upgrade in the player's upgradesList and, when
 * upgradeFx is set, spawns it as a child of the player. Most subclasses call it before applying
 * their own effect.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class UpgradeObject : ScriptableObject
{
    [Header("Header")]
    public string name;

    public bool hasLimit;
    [ShowIf("hasLimit")]
    public int limit = 1;

    public GameObject upgradeFx;

    protected UpgradeObject()
    {
    }

    public virtual void DoUpgrade(GameObject player)
    {
        player.GetComponent<PlayerGlobal>().upgradesList.Add(this);

        if(upgradeFx != null)
        {
            Instantiate(upgradeFx, player.transform);
        }
    }
}

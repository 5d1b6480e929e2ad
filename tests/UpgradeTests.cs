/*
 * Runs one xUnit test that starts a run and applies upgrades, created as ScriptableObject
 * instances, to the shared player. It then checks the effects on inventory, run totals, the
 * animator, hitbox, flails, random picks and quest rewards. The steps depend on their order,
 * because later checks rely on which upgrades earlier steps already applied.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeTests : TestWorld
{
    /// <summary>
    /// Creates a fresh upgrade asset, and the optional setter fills its fields before it is
    /// returned.
    /// </summary>
    static T Up<T>(Action<T> set = null) where T : UpgradeObject
    {
        var u = ScriptableObject.CreateInstance<T>();
        set?.Invoke(u);
        return u;
    }

    [Fact]
    public void Upgrades_ChangeTheRunsPlayerAndQuestsOfferOnlyThoseUnderTheirLimit()
    {
        StartRun();
        GameObject p = Player;
        var global = p.GetComponent<PlayerGlobal>();
        var inventory = p.GetComponent<PlayerInventory>();

        AddLifeUpgrade life = Up<AddLifeUpgrade>(u => (u.lifePointValue, u.hasLimit) = (2, true));
        life.DoUpgrade(p);
        Assert.Equal((5, 5), (inventory.lifePoint, inventory.health));
        inventory.health = 2;
        // A partial restore adds lifeRestored, so health goes from 2 to 3. The next restore of 3
        // stops at lifePoint, giving 5 rather than 6.
        Up<RestoreLifeUpgrade>(u => (u.restorePartialLife, u.lifeRestored) = (true, 1)).DoUpgrade(p);
        Assert.Equal(3, inventory.health);
        Up<RestoreLifeUpgrade>(u => (u.restorePartialLife, u.lifeRestored) = (true, 3)).DoUpgrade(p);
        Assert.Equal(5, inventory.health);
        inventory.health = 1;
        // With no fields set, the restore refills health to full, from 1 to 5.
        Up<RestoreLifeUpgrade>().DoUpgrade(p);
        Assert.Equal(5, inventory.health);

        ComboUpgrade combo = Up<ComboUpgrade>(u => (u.comboBonusTime, u.hasLimit, u.limit) = (0.5f, true, 2));
        combo.DoUpgrade(p);
        Up<CooldownUpgrade>(u => u.cooldownReduction = 0.2f).DoUpgrade(p);
        Up<JumpUpgrade>(u => u.addedJumps = 1).DoUpgrade(p);
        Up<StatsUpgrade>(u => (u.bonusAirSpeed, u.bonusGroundSpeed, u.bonusGroundedJumpForce, u.bonusAirJumpForce) = (1, 2, 3, 4)).DoUpgrade(p);
        // Each of these values comes from a single upgrade applied once, so each total equals that
        // upgrade's own field.
        RunUpgrades run = global.playerUpgrades;
        Assert.Equal((0.5f, 0.2f, 1), (run.comboBonusTime, run.cooldownReduction, run.bonusJump));
        Assert.Equal((1f, 2f, 3f, 4f), (run.bonusAirSpeed, run.bonusGroundSpeed, run.bonusGroundedJumpForce, run.bonusAirJumpForce));

        Up<DashUpgrade>(u => u.myDash = DashUpgrade.DashType.Dash360).DoUpgrade(p);
        Assert.Equal(2, p.GetComponent<Animator>().GetInteger("DashLevel"));
        Assert.False(global.superMarioHitbox.activeSelf);
        Up<MarioUpgrade>().DoUpgrade(p);
        Assert.True(global.superMarioHitbox.activeSelf);

        // Flail levels 1, 2 and 3 show one, two, then three flails.
        string Flails() => string.Concat(global.myFlail.myFlails.Select(f => f.activeSelf ? "1" : "0"));
        Assert.Equal("0000", Flails());
        FlailUpgrade flail = Up<FlailUpgrade>(u => u.flailAddedLevel = 1);
        // The same asset is applied three times, and each application raises the flail level by
        // one.
        foreach (string shown in new[] { "1000", "1100", "1011" })
        {
            flail.DoUpgrade(p);
            Assert.Equal(shown, Flails());
        }

        // Random gives one not yet owned, or nothing once all are owned.
        DummyUpgrade dummy = Up<DummyUpgrade>();
        // combo is listed twice, yet random still picks dummy, the one pool entry not yet owned.
        RandomUpgrade random = Up<RandomUpgrade>(u => u.upgradesPool = new UpgradeObject[] { combo, life, dummy, combo });
        random.DoUpgrade(p);
        Assert.Same(dummy, global.upgradesList.Last());
        int count = global.upgradesList.Count;
        random.DoUpgrade(p);
        Assert.Equal(count, global.upgradesList.Count);

        // A quest offers only the rewards under their limit, else its default one.
        var quest = ScriptableObject.CreateInstance<KillQuest>();
        (quest.possibleRewards, quest.defaultReward) = (new UpgradeObject[] { life, combo }, dummy);
        // combo has been applied once of its limit of 2, so Start still offers it, while life is
        // not chosen.
        quest.Start();
        Assert.Same(combo, quest.chosenReward);
        // This second application brings combo to its limit, so Start falls back to defaultReward.
        combo.DoUpgrade(p);
        quest.Start();
        Assert.Same(dummy, quest.chosenReward);
    }
}

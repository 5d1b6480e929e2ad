/*
 * Boots the game, swaps in three kill achievements, starts an easy run and raises three
 * monster-death events. It then checks the overall and per-weapon kill counts, and that each
 * achievement whose threshold is met unlocks once, in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AchievementTests : TestWorld
{
    [Fact]
    public void Achievements_CountKillsInAllAndPerWeaponAndUnlockOnce()
    {
        Host.Boot(SaveFolder, false);
        var manager = Game.GetComponent<AchievementManager>();
        manager.myAchievements = new[]
        {
            new Achievement { name = "Two kills", type = AchievementType.Kills, value = 2 },
            new Achievement { name = "Swordsman", type = AchievementType.SwordKills, value = 1 },
            new Achievement { name = "Spearman", type = AchievementType.SpearKills, value = 1 },
        };
        Engine.Frames(2);
        Game.playerToInstantiate = Host.PlayerPrefab;
        Object.FindObjectOfType<MainMenuUI>().Play("EASY");
        Engine.Frames(20);
        var unlocked = new List<string>();
        // The unlock event's second argument is the Achievement; keeping only the names lets the
        // unlock order be compared.
        EventManager.StartListening(EventName.EVENT_ACHIEVEMENT_UNLOCK, p => unlocked.Add(((Achievement)p[1]).name));

        foreach (WeaponsName weapon in new[] { WeaponsName.Sword, WeaponsName.Hammer, WeaponsName.Sword })
            EventManager.TriggerEvent(EventName.EVENT_MONSTER_DIED, Player, EnemyID.ENEMY_KOOPA, weapon, AttackFlag.OTHERS);

        // Swordsman is met on the first Sword kill and Two kills on the second kill of any weapon;
        // no Spear kill happens, so Spearman stays locked.
        Assert.Equal(new[] { "Swordsman", "Two kills" }, unlocked);
        Assert.Equal(3, manager.Stats.Kills);
        Assert.Equal(2, manager.Stats.SwordKills);
        Assert.Equal(1, manager.Stats.HammerKills);
        Assert.All(manager.myAchievements, a => Assert.Equal(a.name != "Spearman", a.done));
    }
}

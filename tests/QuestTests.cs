/*
 * Exercises quests in a booted run. The first test kills real Enemy components in the player's
 * room, then checks the quest sidebars, the tier advance, the score bonus and the upgrade reward.
 * The second builds a QuestTree from quests made in code and checks how each level's treatment
 * fills the three slots, then the boss tier. The third starts quests by hand and raises game
 * events directly to check what each quest type counts. Every test calls StartRun first, because
 * the helpers read the manager's quests and the player's room that the run sets up.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static EnemyID;
using static EventName;

public class QuestTests : TestWorld
{
    /// <summary>
    /// Read from the manager on every access, so it follows re-initialisation and tier changes.
    /// </summary>
    static Quest[] Tier => Game.questManager.actualQuests;

    /// <summary>
    /// Parents the new object under the loaded root whose room is the player's current room, so
    /// room-scoped code treats it as part of that room. First throws when no loaded root matches.
    /// </summary>
    static GameObject InRoom(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.SetParent(Object.FindObjectsOfType<RootLevelController>().First(r => r.thisRoom == Game.levelManager.actualPlayerRoom).transform);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Builds count enemies in the player's room inside Engine.Build and lets one frame pass. Only
    /// then does it set each enemy's ID and deal one point of sword damage with a primary attack.
    /// The asserts after each call show that this single hit is counted as a kill.
    /// </summary>
    static void Kill(int count, EnemyID id = ENEMY_KOOPA)
    {
        Enemy[] enemies = null;
        Engine.Build(() => enemies = Enumerable.Range(0, count).Select(i => InRoom("Enemy", Vector3.zero).AddComponent<Enemy>()).ToArray());
        Engine.Frame();
        foreach (Enemy e in enemies)
        {
            e.enemyID = id;
            e.TakeDamage(1, WeaponsName.Sword, AttackFlag.PRIMARY);
        }
    }

    [Fact]
    public void Run_SidebarsShowTheTierAndKillsCompleteItWithRewardScoreAndNextTier()
    {
        StartRun();
        // At 60 frames a second, Seconds turns this into 30 frames, which lets the sidebars fill
        // in.
        Seconds(0.5f);
        // Sorting by textIndex lines the sidebars up with the slot order that Fresh reads from
        // Tier.
        QuestTextScript[] sidebars = Object.FindObjectsOfType<QuestTextScript>().OrderBy(t => t.textIndex).ToArray();
        string Shown() => string.Join(",", sidebars.Select(s => s.questTitle.text + " " + s.completionText.text + " " + s.rewardText.text));
        // The text an untouched tier shows: each quest's name, then 0 over its target (the y of
        // GetCompletion), then Extra life.
        string Fresh() => string.Join(",", Tier.Select(q => q.name + " 0/" + q.GetCompletion().y + " Extra life"));
        Assert.Equal(Fresh(), Shown());
        // Single fails unless exactly one sidebar is titled Hunter. Its target is 3, as the next
        // asserts show.
        QuestTextScript hunter = sidebars.Single(s => s.questTitle.text == "Hunter");
        Kill(1);
        Assert.Equal("1/3", hunter.completionText.text);
        Kill(2);
        // The score is read before the two frames in which the completion is handled, so the bonus
        // appears as a difference.
        int score = Game.scoringManager.CurrentScore;
        Engine.Frames(2);

        Assert.Equal(1, Game.questManager.palier);
        // Completing the tier adds exactly 150 points.
        Assert.Equal(score + 150, Game.scoringManager.CurrentScore);
        // The quest's reward becomes the player's only upgrade.
        Assert.Equal(new[] { "Extra life" }, Player.GetComponent<PlayerGlobal>().upgradesList.Select(u => u.name));
        QuestUI ui = Object.FindObjectOfType<QuestUI>();
        // The completion popup names the finished quest and its reward.
        Assert.Equal(("Hunter", "Extra life"), (ui.title.text, ui.reward.text));
        // After a second the sidebars show tier 1's quests, all back at zero.
        Seconds(1);
        Assert.Equal(Fresh(), Shown());
    }

    /// <summary>
    /// Builds a kill quest that needs one kill of the given enemy by any attack, since all flag
    /// bits are set. It is named after the enemy so Names can compare sets, and a dummy upgrade is
    /// its fallback reward. A required quest is wrapped as the only quest of a single pool.
    /// </summary>
    static KillQuest Quest(EnemyID enemy, bool repeat = true, int tier = 0, Quest required = null)
    {
        var q = ScriptableObject.CreateInstance<KillQuest>();
        (q.name, q.amount, q.specificEnemy, q.enemyToKill, q.attackType) = (enemy.ToString(), 1, true, enemy, (AttackFlag)~0);
        (q.canBeRepeated, q.palierMinimum, q.defaultReward) = (repeat, tier, ScriptableObject.CreateInstance<DummyUpgrade>());
        if (required != null) q.requiredQuests = new[] { new QuestPool { questsPool = new[] { required } } };
        return q;
    }

    /// <summary>
    /// Pairs a treatment with the quests that one tier offers.
    /// </summary>
    static QuestLevel Level(QuestTreatment treatment, params Quest[] quests) => new QuestLevel { myProcess = treatment, myQuest = quests };

    /// <summary>
    /// Sorted names give a comparison that ignores slot order, for tiers filled at random.
    /// </summary>
    static string Names(params Quest[] quests) => string.Join(",", quests.Select(q => q.name).OrderBy(n => n));

    [Fact]
    public void Tree_FillsTiersByTreatmentTierMinimumRepeatAndRequirementsThenStartsTheBoss()
    {
        StartRun();
        // a cannot be repeated, and late only qualifies from tier 2 onward.
        KillQuest a = Quest(ENEMY_KOOPA, repeat: false), b = Quest(ENEMY_SKELETON), late = Quest(ENEMY_BIRD, tier: 2);
        KillQuest needsA = Quest(ENEMY_3WAY, required: a), needsB = Quest(ENEMY_FLAIL_KNIGHT, required: b);
        KillQuest f1 = Quest(ENEMY_TURRET), f2 = Quest(ENEMY_DESTROYABLE);
        var tree = ScriptableObject.CreateInstance<QuestTree>();
        tree.fillerQuests = new Quest[] { f1, f2 };
        // Three levels, one per treatment, so after tier 2 the tree is used up and the boss
        // follows.
        tree.levels = new[]
        {
            Level(QuestTreatment.HIERARCHY, a, late, b),
            Level(QuestTreatment.STRICT_RANDOM, a, needsB, late, needsA),
            Level(QuestTreatment.RANDOM, late, a),
        };
        Game.questManager.Initialize(tree);

        // Hierarchy: the tier's quests in order but those under their tier minimum, then filler.
        Assert.Equal(new Quest[] { a, b }, Tier.Take(2));
        // The third slot is filler, because late is held back at tier 0.
        Assert.Contains(Tier[2], tree.fillerQuests);
        // Killing the koopa completes a, which moves the run to tier 1.
        Kill(1, ENEMY_KOOPA);
        Engine.Frames(2);
        // Strict random: the tier's quests with requirements met, unrepeatable ones not done, then filler.
        Assert.Same(needsA, Tier[0]);
        // needsB is left out because b is not done, late because of its minimum, and a because it
        // cannot repeat. That leaves both fillers for the other two slots.
        Assert.Equal(Names(f1, f2), Names(Tier.Skip(1).ToArray()));
        // Completing needsA moves the run to tier 2. There late qualifies, and a is dropped as
        // already done.
        Kill(1, ENEMY_3WAY);
        Engine.Frames(2);
        // Random: filler and the tier's quests together.
        Assert.Equal(Names(late, f1, f2), Names(Tier));
        // Completing late finishes the last of the three levels.
        Kill(1, ENEMY_BIRD);
        Engine.Frames(2);

        // The last tier done: the boss quest and battle; its completion rewards it alone.
        Assert.Equal(3, Game.questManager.palier);
        Assert.Same(Game.questManager.bossQuest, Tier[0]);
        Assert.True(Game.levelManager.unlockDoors);
        var upgrades = Player.GetComponent<PlayerGlobal>().upgradesList;
        // Three upgrades so far, one for each completed tier quest through its dummy default
        // reward.
        Assert.Equal(3, upgrades.Count);
        // Three koopa kills complete the boss quest, which adds a fourth upgrade.
        Kill(3);
        Engine.Frames(2);
        Assert.Equal(4, upgrades.Count);

        // One quest for three slots, with no reward left and no default: the other slots stay
        // empty, and completing it gives a reward of nothing and moves on.
        KillQuest only = Quest(ENEMY_TURRET);
        only.defaultReward = null;
        tree.fillerQuests = new Quest[] { only };
        tree.levels = new QuestLevel[0];
        // Initializing with the new tree restarts at tier 0 with a single quest to place.
        Game.questManager.Initialize(tree);
        Assert.Equal(new Quest[] { only, null, null }, Tier);
        Kill(1, ENEMY_TURRET);
        Engine.Frames(2);
        Assert.Equal(1, Game.questManager.palier);
        Assert.Equal(new Quest[] { only, null, null }, Tier);
        // The reward of nothing still adds one entry to the upgrade list.
        Assert.Equal(5, upgrades.Count);
    }

    /// <summary>
    /// Creates a T and sets amount by reflection; the call throws if T has no amount field.
    /// GetField returns null when T has no inARow field, and ?. then skips setting it. Start is
    /// called directly, so the quest is live without the quest manager.
    /// </summary>
    static T Started<T>(int amount, bool inARow = false) where T : Quest
    {
        var q = ScriptableObject.CreateInstance<T>();
        typeof(T).GetField("amount").SetValue(q, amount);
        typeof(T).GetField("inARow")?.SetValue(q, inARow);
        q.Start();
        return q;
    }

    /// <summary>
    /// Sends the event with the player object as its sender.
    /// </summary>
    static void Raise(EventName e, params object[] parameters) => EventManager.TriggerEvent(e, Player, parameters);

    [Fact]
    public void QuestTypes_CountOnlyTheirOwnEvents()
    {
        StartRun();
        // Finishing the run's own quests first leaves only the quests started below to count these
        // events.
        foreach (Quest q in Tier) q.Finish();
        // Room changes raised as doors raise them, without the rooms' loading.
        EventManager.StopListening(EVENT_GAME_ROOM_CHANGED, Game.levelManager.EnteredNewRoom);
        MapRoom room = Game.levelManager.actualPlayerRoom;
        // The same room serves as both the left and the entered room for every change.
        void ChangeRoom() => Raise(EVENT_GAME_ROOM_CHANGED, room, room, Direction.DIRECTION_RIGHT, Vector3.zero);
        void Died(EnemyID id, AttackFlag attack) => Raise(EVENT_MONSTER_DIED, id, WeaponsName.Sword, attack);

        // Kill: only the chosen enemy, only with the chosen attacks.
        var kill = Started<KillQuest>(2);
        (kill.specificEnemy, kill.enemyToKill, kill.attackType) = (true, ENEMY_BIRD, AttackFlag.PRIMARY | AttackFlag.COMBO);
        // Of these three deaths only the bird killed by a primary attack matches, which gives 1 of
        // 2.
        Died(ENEMY_KOOPA, AttackFlag.PRIMARY);
        Died(ENEMY_BIRD, AttackFlag.SECONDARY);
        Died(ENEMY_BIRD, AttackFlag.PRIMARY);
        Assert.Equal(new Vector2(1, 2), kill.GetCompletion());
        // A combo is also in the allowed flags, so this kill completes the quest.
        Died(ENEMY_BIRD, AttackFlag.COMBO);
        Assert.True(kill.IsComplete());

        // Clear Room in a row: once per visit, the player's room only, reset by a room left uncleared.
        var janitor = Started<JanitorQuest>(2, inARow: true);
        Raise(EVENT_GAME_ROOM_CLEARED, room);
        // The second clear in the same visit and the clear of another room are both ignored.
        Raise(EVENT_GAME_ROOM_CLEARED, room);
        Raise(EVENT_GAME_ROOM_CLEARED, Host.Layout.sceneNodes[1]);
        Assert.Equal(new Vector2(1, 2), janitor.GetCompletion());
        // The first change ends the cleared visit. The second ends a visit with no clear, which
        // resets the streak to 0.
        ChangeRoom();
        ChangeRoom();
        Assert.Equal(new Vector2(0, 2), janitor.GetCompletion());

        // Dodge Room in a row: a room that had enemies, left without a kill; a kill resets.
        var dodge = Started<PacifistQuest>(2, inARow: true);
        Raise(EVENT_GAME_ROOM_OCCUPIED);
        ChangeRoom();
        // The occupied visit left with no kill counts once. The next visit had no enemies, so it
        // neither counts nor resets.
        ChangeRoom();
        Assert.Equal(new Vector2(1, 2), dodge.GetCompletion());
        Raise(EVENT_GAME_ROOM_OCCUPIED);
        // A kill during the next occupied visit resets the streak when the room is left.
        Died(ENEMY_KOOPA, AttackFlag.PRIMARY);
        ChangeRoom();
        Assert.Equal(new Vector2(0, 2), dodge.GetCompletion());

        // No Damage Room, not in a row: a hurt room does not count but keeps the count.
        var survival = Started<SurvivalQuest>(2);
        ChangeRoom();
        Raise(EVENT_PLAYER_HURT);
        // The first visit counts. The hurt visit is skipped but does not reset, since inARow is
        // false, and the third visit makes 2 of 2.
        ChangeRoom();
        Assert.Equal(new Vector2(1, 2), survival.GetCompletion());
        ChangeRoom();
        Assert.True(survival.IsComplete());

        // Pickup Weapon: one per room.
        var armory = Started<ArmoryQuest>(2);
        Raise(EVENT_WEAPON_PICKED_UP, WeaponsName.Sword);
        // Two pickups in one room count once; the pickup after the room change brings the total to
        // 2.
        Raise(EVENT_WEAPON_PICKED_UP, WeaponsName.Sword);
        ChangeRoom();
        Raise(EVENT_WEAPON_PICKED_UP, WeaponsName.Sword);
        Assert.Equal(new Vector2(2, 2), armory.GetCompletion());

        // Destroyables show only while their quest runs, and each one taken counts.
        GameObject before = null, during = null;
        // The destroyable built before its quest starts ends up inactive, and the one built while
        // the quest runs stays active.
        Engine.Build(() => before = InRoom("Destroyable", Vector3.zero).AddComponent<Destroyable>().gameObject);
        Engine.Frame();
        var destroyable = Started<DestroyableQuest>(1);
        Engine.Build(() => during = InRoom("Destroyable", Vector3.zero).AddComponent<Destroyable>().gameObject);
        Engine.Frame();
        Assert.Equal((false, true), (before.activeSelf, during.activeSelf));
        Raise(EVENT_QUEST_DESTROYABLE_TAKEN);
        Assert.True(destroyable.IsComplete());
        destroyable.Finish();
        Assert.False(during.activeSelf);

        // Collectables: each one the player touches counts; the room's last one clears the room.
        var total = Started<TotalCollectableQuest>(2);
        var roomCollect = Started<RoomCollectableQuest>(1);
        GameObject[] items = null;
        // Two trigger collectables at x 4 and 20, each linked to its Collectable through
        // CollectableCollision.
        Engine.Build(() => items = new[] { 4, 20 }.Select(x =>
        {
            GameObject go = InRoom("Collectable", new Vector3(x, -4, 0));
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            go.AddComponent<CollectableCollision>().myCollectable = go.AddComponent<Collectable>();
            return go;
        }).ToArray());
        Engine.Frame();
        // Moving the player onto an item and waiting two frames lets its trigger fire.
        Player.transform.position = items[0].transform.position;
        Engine.Frames(2);
        // After the first item, total stands at 1 of 2 while the room still holds an item. The
        // second item is the room's last, so it completes both quests.
        Assert.Equal((new Vector2(1, 2), new Vector2(0, 1)), (total.GetCompletion(), roomCollect.GetCompletion()));
        Player.transform.position = items[1].transform.position;
        Engine.Frames(2);
        Assert.True(total.IsComplete() && roomCollect.IsComplete());
    }
}

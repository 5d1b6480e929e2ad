/*
 * Checks scoring through a booted run. The tests cover points for kills, projectiles and the boss
 * at MEDIUM, rank and saved best after finished runs, and quest rewards scaled by tier and
 * difficulty. A last test reads map.dat byte by byte before loading it back through SaveManager.
 * Events are raised directly on the EventManager, so only their listeners take part.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class ScoreTests : TestWorld
{
    [Fact]
    public void Scoring_CountsEachKillProjectileAndTheBossTimesDifficultyAndDamage()
    {
        StartRun("MEDIUM");
        ScoringManager scoring = Game.scoringManager;
        var enemy = new GameObject("Enemy");
        // Raises one event with an OTHERS attack and returns the score change that event caused.
        int Kill(EventName e, EnemyID id)
        {
            int before = scoring.CurrentScore;
            EventManager.TriggerEvent(e, enemy, id, WeaponsName.Sword, AttackFlag.OTHERS);
            return scoring.CurrentScore - before;
        }

        // The MEDIUM score modifier is 2.
        Assert.Equal(100, Kill(EventName.EVENT_MONSTER_DIED, EnemyID.ENEMY_KOOPA));
        Assert.Equal(100, Kill(EventName.EVENT_MONSTER_DIED, EnemyID.ENEMY_BIRD));
        // A turret is worth half a koopa, and a flail knight twice a koopa.
        Assert.Equal(50, Kill(EventName.EVENT_MONSTER_DIED, EnemyID.ENEMY_TURRET));
        Assert.Equal(200, Kill(EventName.EVENT_MONSTER_DIED, EnemyID.ENEMY_FLAIL_KNIGHT));
        Assert.Equal(10, Kill(EventName.EVENT_PROJECTILE_DESTROYED, EnemyID.ENEMY_BIRD));
        Assert.Equal(3000, Kill(EventName.EVENT_BOSS_DEATH, EnemyID.ENEMY_KOOPA));
        EventManager.TriggerEvent(EventName.EVENT_PLAYER_HURT, Player);

        // Only the four monster deaths add to enemyCount; the projectile and boss events do not.
        // The single hurt event gives damageCount 1.
        Assert.Equal(4, scoring.enemyCount);
        Assert.Equal(1, scoring.damageCount);
    }

    [Fact]
    public void RunIsOver_RanksByTimeAndKeepsTheBestScoreAndItsFastestTime()
    {
        StartRun(useSave: true);
        ScoringManager scoring = Game.scoringManager;
        // Each run resets scoring to character 1 on EASY, sets the end time and ends the run, then
        // checks the rank and score.
        void Run(float time, string rank, int score)
        {
            scoring.Initialize(1, Difficulty.EASY);
            Game.gameEndTime = time;
            scoring.RunIsOver();
            Assert.Equal(rank, scoring.currentRank.rankName);
            Assert.Equal(score, scoring.CurrentScore);
        }

        // Faster times rank higher. 100 and 600 give S and 1000, 700 and 1200 give A and 500, and
        // 5000 gives B and nothing.
        Run(700, "A", 500);
        Run(5000, "B", 0);
        Run(100, "S", 1000);
        Run(600, "S", 1000);
        Run(1200, "A", 500);

        // Both the in-memory data and the file saved to disk keep 1000 as the best score, with
        // 100, the faster of the two S runs.
        foreach (ScoreData data in new[] { scoring.score, SaveManager.LoadData("score.dat", new ScoreData()) })
        {
            Assert.Equal(1000, data.GetScore(PlayerCharacter.basicCharacter_, Difficulty.EASY));
            Assert.Equal(100, data.GetTime(PlayerCharacter.basicCharacter_, Difficulty.EASY));
            Assert.Equal(1000, data.GetBestScore(PlayerCharacter.basicCharacter_));
            // The other character has no score saved.
            Assert.Equal(0, data.GetBestScore(PlayerCharacter.quickCharacter_));
            Assert.Equal(1000, data.BestScore);
        }
    }

    [Fact]
    public void QuestReward_IsMultipliedByTheTierAndTheDifficulty()
    {
        StartRun("MEDIUM");
        Quest quest = Game.questManager.actualQuests[0];
        quest.reward = 100;
        // With a base of 100 at MEDIUM, the gain rises by 100 per tier up to tier 2. Tier 5 gives
        // the same 400 as tier 2.
        foreach (var (tier, score) in new[] { (0, 200), (1, 300), (2, 400), (5, 400) })
        {
            // Initialize resets the score before each reward, so CurrentScore is that reward
            // alone.
            Game.scoringManager.Initialize(2, Difficulty.MEDIUM);
            Game.questManager.palier = tier;
            quest.GetReward(Player);
            Assert.Equal(score, Game.scoringManager.CurrentScore);
        }
    }

    [Fact]
    public void SaveMap_WritesAHeaderThenAnXorCodedJsonWithoutForbiddenRoomsAndDoors()
    {
        BootMenu(useSave: true);
        LevelManager level = Game.levelManager;
        var start = new MapRoom("Rooms/Start", Vector2.zero, true, RoomSize.ROOM_SIZE_1x1);
        level.myMapData.discoveredRooms.Add(start);
        level.myMapData.discoveredRooms.Add(new MapRoom("Rooms/East", Vector2.right, false, RoomSize.ROOM_SIZE_1x1));
        level.myMapData.spawnedDoors.Add(new WaitingDoorAndPosition(Direction.DIRECTION_RIGHT, new Vector2(22.5f, -10), start));
        level.myMapData.spawnedDoors.Add(new WaitingDoorAndPosition(Direction.DIRECTION_DOWN, new Vector2(10, -22.5f), start));
        // The east room and the door at (22.5, -10) are forbidden, so only the start room and its
        // down door should reach the file.
        level.forbidenRooms.Add(new MapRoom("Rooms/East", Vector2.right, false, RoomSize.ROOM_SIZE_1x1));
        level.forbidenDoors.Add(new Vector2(22.5f, -10));

        level.SaveMap();

        using (var reader = new BinaryReader(File.OpenRead(Path.Combine(SaveFolder, "map.dat")), Encoding.UTF8))
        {
            // A fixed 22-byte header comes before the payload.
            Assert.Equal(new byte[] { 0, 1, 0, 0, 0, 255, 255, 255, 255, 1, 0, 0, 0, 0, 0, 0, 0, 6, 1, 0, 0, 0 }, reader.ReadBytes(22));
            // XORing each character with its index turns the stored string back into JSON.
            string json = new string(reader.ReadString().Select((c, i) => (char)(c ^ i)).ToArray());
            Assert.StartsWith("{\"discoveredRooms\":[{", json);
            // One trailing byte follows, and then the file ends.
            Assert.Equal(11, reader.ReadByte());
            Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
        }
        MapData loaded = SaveManager.LoadData("map.dat", new MapData());
        // Loading back gives only the start room, and the down door still tied to it.
        Assert.Equal(new[] { start }, loaded.discoveredRooms);
        Assert.Equal(new Vector2(10, -22.5f), loaded.spawnedDoors.Single().position);
        Assert.Equal(start, loaded.spawnedDoors.Single().room);
    }
}

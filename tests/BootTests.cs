/*
 * Checks GameManager boots against save files written just before. One that restarts its save
 * finds an empty map and no score.dat, and a menu boot with useSave loads the saved room and
 * score. A second manager made afterwards destroys itself, leaving the first as the instance and
 * both files intact.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests : TestWorld
{
    [Fact]
    public void Boot_LoadsTheSaveKeepsOneGameManagerAndRestartSaveDeletesBothSaves()
    {
        void Save()
        {
            var saved = new MapData();
            saved.discoveredRooms.Add(new MapRoom("Rooms/Start", Vector2.zero, true, RoomSize.ROOM_SIZE_1x1));
            SaveManager.SaveData("map.dat", saved);
            SaveManager.SaveData("score.dat", new ScoreData(true));
        }
        // Builds a manager that both uses and restarts its save, with its own LevelManager, and
        // runs a frame so that it starts.
        GameManager Make(string name)
        {
            GameManager made = null;
            Engine.Build(() =>
            {
                made = new GameObject(name).AddComponent<GameManager>();
                made.useSave = made.restartSave = true;
                made.levelManager = made.gameObject.AddComponent<LevelManager>();
            });
            Engine.Frame();
            return made;
        }

        Save();
        GameManager restarted = Make("GameManager");
        Assert.Empty(restarted.levelManager.myMapData.discoveredRooms);
        Assert.False(File.Exists(Path.Combine(SaveFolder, "score.dat")));
        // Destroyed with a frame run, so it no longer holds GameManager.Instance when BootMenu
        // makes its own.
        Object.Destroy(restarted.gameObject);
        Engine.Frame();

        Save();
        BootMenu(useSave: true);
        GameManager first = GameManager.Instance;
        Assert.Single(first.levelManager.myMapData.discoveredRooms);
        Assert.Equal(int.MaxValue, first.scoringManager.score.BestScore);

        // A second one destroys itself before it reads or deletes anything.
        GameManager second = Make("GameManager 2");
        Assert.Same(first, GameManager.Instance);
        Assert.True(second == null);
        Assert.Single(first.levelManager.myMapData.discoveredRooms);
        Assert.Single(SaveManager.LoadData("map.dat", new MapData()).discoveredRooms);
        Assert.Equal(int.MaxValue, SaveManager.LoadData("score.dat", new ScoreData()).BestScore);
    }
}

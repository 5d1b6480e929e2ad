using System.IO;
using UnityEngine;
using Xunit;

public class BootTests : TestWorld
{
    [Fact]
    public void Boot_LoadsTheSaveKeepsOneGameManagerAndRestartSaveDeletesBothSaves()
    {
        var saved = new MapData();
        saved.discoveredRooms.Add(new MapRoom("Rooms/Start", Vector2.zero, true, RoomSize.ROOM_SIZE_1x1));
        SaveManager.SaveData("map.dat", saved);
        SaveManager.SaveData("score.dat", new ScoreData(true));

        BootMenu(useSave: true);
        GameManager first = GameManager.Instance;
        Assert.Single(first.levelManager.myMapData.discoveredRooms);
        Assert.Equal(int.MaxValue, first.scoringManager.score.BestScore);

        GameObject second = null;
        Engine.Build(() =>
        {
            second = new GameObject("GameManager 2");
            var copy = second.AddComponent<GameManager>();
            copy.useSave = copy.restartSave = true;
            copy.levelManager = first.levelManager;
        });
        Engine.Frame();

        Assert.Same(first, GameManager.Instance);
        Assert.True(second == null);
        Assert.Empty(first.levelManager.myMapData.discoveredRooms);
        Assert.Empty(SaveManager.LoadData("map.dat", new MapData()).discoveredRooms);
        Assert.Equal(0, SaveManager.LoadData("score.dat", new ScoreData()).BestScore);
    }
}

/*
 * Checks the run's world through the booted game. The tests cover run start from a saved map
 * (rooms, player, camera and minimap), a room change through a door trigger, minimap doors for
 * two-cell rooms, camera following and clamping, door coordinates and neighbour search on
 * hand-built rooms, and locked doors at the boss battle. Rooms sit on a grid whose cell is 22
 * units across and 12 down, with grid y growing downward as world y falls. Most position checks
 * rely on this grid. Near absorbs float rounding.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : TestWorld
{
    /// <summary>
    /// Passes within 0.01 units and reports both vectors on failure.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + " but was " + actual);

    /// <summary>
    /// Reads the colour of a room's minimap cell: the image on the first child of that room's entry
    /// under roomChild. room is a sibling index.
    /// </summary>
    static Color MinimapColor(MapDrawer drawer, int room) => drawer.roomChild.GetChild(room).GetChild(0).GetComponent<Image>().color;

    [Fact]
    public void RunStart_LoadsTheRoomsOnTheGridPlacesThePlayerDrawsTheMapAndStartsThreeQuests()
    {
        // A saved two-room map with one door, written to map.dat so the booted game loads it.
        var saved = new MapData();
        saved.discoveredRooms.Add(new MapRoom("Rooms/Start", Vector2.zero, true, RoomSize.ROOM_SIZE_1x1));
        saved.discoveredRooms.Add(new MapRoom("Rooms/East", Vector2.right, false, RoomSize.ROOM_SIZE_1x1));
        saved.spawnedDoors.Add(new WaitingDoorAndPosition(Direction.DIRECTION_RIGHT, new Vector2(47.5f, -10f), null));
        SaveManager.SaveData("map.dat", saved);

        BootMenu(useSave: true);
        Game.playerToInstantiate = Host.PlayerPrefab;
        Object.FindObjectOfType<MainMenuUI>().Play("EASY");
        // Time stays frozen right after Play; the 20 frames of loading bring it back to 1.
        Assert.Equal(0f, Time.timeScale);
        Engine.Frames(20);

        Assert.Equal(1f, Time.timeScale);
        Assert.Same(Host.Layout.sceneNodes[0], Game.levelManager.actualPlayerRoom);
        foreach (MapRoom room in Host.Layout.sceneNodes)
        {
            GameObject root = GameObject.Find(room.scenePath);
            // Each root sits at grid x times 22 and grid y times -12, and points back to its
            // MapRoom.
            Near(new Vector3(room.position.x * 22, -room.position.y * 12, 0), root.transform.position);
            Assert.Same(room, root.GetComponent<RootLevelController>().thisRoom);
        }

        var global = Player.GetComponent<PlayerGlobal>();
        Near(new Vector3(12, -8, 0), Player.transform.position);
        // The camera sits one unit above the player, at depth -10.
        Near(new Vector3(12, -7, -10), Camera.main.transform.position);
        Assert.NotNull(global.playerUpgrades);
        Near(Player.transform.position, global.myFlail.transform.position);
        Assert.Same(global, Game.scoringManager.pGlobal);
        // Distinct, with the null check, requires three different quests that each have a chosen
        // reward.
        Assert.Equal(3, Game.questManager.actualQuests.Distinct().Count(q => q != null && q.chosenReward != null));

        // The saved rooms once each (the starting room is one of them), the saved door and the two opened ones.
        var drawer = Object.FindObjectOfType<MapDrawer>();
        Assert.Equal(2, drawer.roomChild.childCount);
        Assert.Equal(2, Game.levelManager.myMapData.discoveredRooms.Count);
        // The start room, first in sibling order, is coloured as the current room, and the east
        // room as visited.
        Assert.Equal(drawer.actualRoomColor, MinimapColor(drawer, 0));
        Assert.Equal(drawer.visitedRoomColor, MinimapColor(drawer, 1));
        Assert.Equal(3, drawer.doorChild.childCount);
    }

    [Fact]
    public void TouchingTheEastDoor_ChangesRoomShowsTheChosenDifficultyAndSlidesTheCamera()
    {
        StartRun("MEDIUM");
        GameObject east = GameObject.Find("Rooms/East");
        Transform platform = null;
        // A platform on a two-point path at speed 1; its x is compared after the room change.
        Engine.Build(() =>
        {
            platform = Host.Child("Platform", east).transform;
            var path = platform.gameObject.AddComponent<FollowPath>();
            path.path = new List<Vector2> { Vector2.zero, new Vector2(4, 0) };
            path.speed = 1;
        });
        Engine.Frame();
        Vector3 platformStart = platform.position;
        // A door of the east room that an earlier run saved while the room was not yet on the map.
        Game.levelManager.myMapData.waitingDoors.Add(new WaitingDoorAndPosition(Direction.DIRECTION_RIGHT, new Vector2(47.5f, -10),
            new MapRoom("Rooms/East", Vector2.right, false, RoomSize.ROOM_SIZE_1x1)));

        // Placing the player on the east room's door trigger is enough; two frames let its
        // collision fire.
        Player.transform.position = east.GetComponentInChildren<DoorTriggerController>().transform.position;
        Engine.Frames(2);

        Assert.Same(Host.Layout.sceneNodes[1], Game.levelManager.actualPlayerRoom);
        // The player lands just inside the east room, whose root is at x 22.
        Near(new Vector3(23.8f, -7, 0), Player.transform.position);
        // 90 frames let scene loading and the camera slide finish.
        Seconds(1.5f);

        // Only East and mainStructure are loaded, so the start room's scene is no longer among the
        // loaded scenes.
        Assert.Equal(new[] { "East", "mainStructure" }, Engine.LoadedScenes().Select(s => s.name).OrderBy(n => n));
        // Of the difficulty roots, only the one named after the chosen difficulty is active.
        Assert.Equal(new[] { "MEDIUM" }, east.GetComponent<RootLevelController>().difficultyRootObjects.Where(o => o.activeSelf).Select(o => o.name));
        // The camera ends 12 units right of the east root, as it sat at 12 in the start room.
        Near(new Vector3(34, -7, -10), Camera.main.transform.position);
        Transform doorBehind = east.transform.Find("Door DIRECTION_LEFT");
        Assert.True(doorBehind.gameObject.activeSelf);
        // A left-facing door is active on the east room's left edge, at x 23.
        Near(new Vector3(23, -7, 0), doorBehind.position);
        var drawer = Object.FindObjectOfType<MapDrawer>();
        // The counts stay at 2 rooms and 3 doors. Only the current-room colour moves, now to the
        // east room.
        Assert.Equal(2, drawer.roomChild.childCount);
        Assert.Equal(drawer.actualRoomColor, MinimapColor(drawer, 1));
        Assert.Equal(3, drawer.doorChild.childCount);
        // A larger x shows that the east room's platform moved during the frames that followed.
        Assert.True(platform.position.x > platformStart.x);
    }

    [Fact]
    public void Minimap_DrawsOneDoorPerDoorwayInTheCellOfATwoCellRoomsDoorway()
    {
        // A 2x1 starting room over the south room and, under its right cell, a 1x2 east room.
        StartRun(beforePlay: () =>
        {
            Host.Layout.sceneNodes[0].size = RoomSize.ROOM_SIZE_2x1;
            (Host.Layout.sceneNodes[1].position, Host.Layout.sceneNodes[1].size) = (Vector2.one, RoomSize.ROOM_SIZE_1x2);
        });
        DoorController entrance = null;
        // The existing door trigger is reused as the prefab for the doors built below.
        GameObject trigger = Object.FindObjectOfType<DoorTriggerController>().gameObject;
        Engine.Build(() =>
        {
            // Adds a door child at a local position inside the named room's root.
            DoorController Door(string room, float x, float y, Direction dir)
            {
                GameObject go = Host.Child("Door " + dir, GameObject.Find(room));
                go.transform.localPosition = new Vector3(x, y, 0);
                var door = go.AddComponent<DoorController>();
                (door.direction, door.doorTriggerPrefab) = (dir, trigger);
                return door;
            }
            // At local x 34 the down door lies in the right cell of the 2x1 start room. The east
            // room's up door at local x 12 is on the same doorway.
            Door("Rooms/Start", 34, -13, Direction.DIRECTION_DOWN);
            entrance = Door("Rooms/East", 12, -1, Direction.DIRECTION_UP);
        });
        Engine.Frame();
        // Among the east room's triggers, picks the one spawned for the entrance door and moves
        // the player onto it.
        Player.transform.position = entrance.transform.parent.GetComponentsInChildren<DoorTriggerController>().Single(t => t.myDoor == entrance).transform.position;
        Engine.Frames(2);

        Assert.Same(Host.Layout.sceneNodes[1], Game.levelManager.actualPlayerRoom);
        var drawer = Object.FindObjectOfType<MapDrawer>();
        var doors = Enumerable.Range(0, drawer.doorChild.childCount).Select(i => (Vector2)drawer.doorChild.GetChild(i).localPosition);
        // Exactly three marks, sorted by x. The two new doors share one doorway, so they give the
        // single mark at (22.5, -35).
        Assert.Equal(new[] { new Vector2(10, -22.5f), new Vector2(22.5f, -35), new Vector2(35, -22.5f) }, doors.OrderBy(d => d.x));
    }

    [Fact]
    public void Camera_FollowsThePlayerOutsideItsDeadZoneAndStopsAtTheRoomEdge()
    {
        StartRun(beforePlay: () =>
        {
            // The east room moves to grid (2, 0) so it stays beside the widened start room.
            Host.Layout.sceneNodes[0].size = RoomSize.ROOM_SIZE_2x1;
            Host.Layout.sceneNodes[1].position = new Vector2(2, 0);
        });
        Transform cam = Camera.main.transform;
        Near(new Vector3(24, -7, -10), cam.position);

        // The player moves right at 10 units a second. After 0.2 s, about 2 units, it is still
        // inside the dead zone and the camera has not moved.
        Player.GetComponent<Rigidbody2D>().velocity = new Vector2(10, 0);
        Seconds(0.2f);
        Near(new Vector3(24, -7, -10), cam.position);
        Seconds(0.5f);
        // By 0.7 s in all, the camera follows about 3 units behind the player.
        Assert.InRange(cam.position.x, 26f, 33f);
        Assert.InRange(Player.transform.position.x - cam.position.x, 2.5f, 3.5f);
        Seconds(1f);
        // The camera stops at x 34, the far limit of a 2x1 room whose root is at 0.
        Near(new Vector3(34, -7, -10), cam.position);
    }

    [Fact]
    public void CameraClamp_KeepsTheCameraInsideEachRoomSize()
    {
        StartRun();
        Transform cam = Camera.main.transform;
        // Far corners for a room at grid (1, 1) with root (22, -12). The near corner is 12 across
        // and 7 down from the root, giving (34, -19), and each extra cell adds 22 across or 12
        // down. For example, a 2x1 room reaches 34 + 22 = 56.
        var bounds = new Dictionary<RoomSize, Vector2>
        {
            { RoomSize.ROOM_SIZE_1x1, new Vector2(34, -19) },
            { RoomSize.ROOM_SIZE_1x2, new Vector2(34, -31) },
            { RoomSize.ROOM_SIZE_2x1, new Vector2(56, -19) },
            { RoomSize.ROOM_SIZE_2x2, new Vector2(56, -31) },
        };
        foreach (var room in bounds)
        {
            // Replacing the current room with a hand-made MapRoom changes the clamp area without
            // loading any scene.
            Game.levelManager.actualPlayerRoom = new MapRoom("Rooms/Big", Vector2.one, false, room.Key);
            // Pushed far up and left, the camera clamps to the near corner for every size. Pushed
            // far down and right, it stops at that size's far corner.
            cam.position = new Vector3(-100, 100, -10);
            Engine.Frame();
            Near(new Vector3(34, -19, -10), cam.position);
            cam.position = new Vector3(100, -100, -10);
            Engine.Frame();
            Near(new Vector3(room.Value.x, room.Value.y, -10), cam.position);
        }
    }

    [Fact]
    public void DoorCoordinates_NameTheGridEdgeOfEachRoomSizeAndHalf()
    {
        BootMenu();
        LevelManager level = Game.levelManager;
        // A room at (5, 3) has its root at (110, -36); the right or lower half starts 22 or 12 further.
        Vector2 At(RoomSize size, float x, float y, Direction dir) =>
            level.GetDoorCoordinates(new MapRoom("R", new Vector2(5, 3), false, size), new Vector3(110 + x, -36 - y, 0), dir);

        // Coordinates fall on cell edges. An up door in the 1x1 room at (5, 3) is half a cell
        // across on the top edge; the down door is on edge y 4.
        Assert.Equal(new Vector2(5.5f, 3), At(RoomSize.ROOM_SIZE_1x1, 12, 1, Direction.DIRECTION_UP));
        Assert.Equal(new Vector2(5.5f, 4), At(RoomSize.ROOM_SIZE_1x1, 12, 13, Direction.DIRECTION_DOWN));
        Assert.Equal(new Vector2(5, 3.5f), At(RoomSize.ROOM_SIZE_1x1, 1, 7, Direction.DIRECTION_LEFT));
        Assert.Equal(new Vector2(6, 3.5f), At(RoomSize.ROOM_SIZE_1x1, 23, 7, Direction.DIRECTION_RIGHT));

        Assert.Equal(new Vector2(5.5f, 3), At(RoomSize.ROOM_SIZE_2x1, 12, 1, Direction.DIRECTION_UP));
        // The local position picks the cell. x 34 is past 22, so this down door is in the right
        // cell at x 6.5, and the right door lies on edge x 7.
        Assert.Equal(new Vector2(6.5f, 4), At(RoomSize.ROOM_SIZE_2x1, 34, 13, Direction.DIRECTION_DOWN));
        Assert.Equal(new Vector2(7, 3.5f), At(RoomSize.ROOM_SIZE_2x1, 45, 7, Direction.DIRECTION_RIGHT));

        Assert.Equal(new Vector2(5, 3.5f), At(RoomSize.ROOM_SIZE_1x2, 1, 7, Direction.DIRECTION_LEFT));
        // y 19 is past 12, so the right door is in the lower cell at y 4.5, and the down door is
        // on edge 5.
        Assert.Equal(new Vector2(6, 4.5f), At(RoomSize.ROOM_SIZE_1x2, 23, 19, Direction.DIRECTION_RIGHT));
        Assert.Equal(new Vector2(5.5f, 5), At(RoomSize.ROOM_SIZE_1x2, 12, 25, Direction.DIRECTION_DOWN));

        Assert.Equal(new Vector2(6.5f, 3), At(RoomSize.ROOM_SIZE_2x2, 34, 1, Direction.DIRECTION_UP));
        Assert.Equal(new Vector2(5.5f, 5), At(RoomSize.ROOM_SIZE_2x2, 12, 25, Direction.DIRECTION_DOWN));
        Assert.Equal(new Vector2(5, 4.5f), At(RoomSize.ROOM_SIZE_2x2, 1, 19, Direction.DIRECTION_LEFT));
        Assert.Equal(new Vector2(7, 3.5f), At(RoomSize.ROOM_SIZE_2x2, 45, 7, Direction.DIRECTION_RIGHT));
    }

    [Fact]
    public void NeighbouringRooms_TouchEverySideOfEachRoomSizeOnce()
    {
        // Big covers cells x 1 to 2 and y 1 to 2. above touches its top, tall its left, wide its
        // bottom and right its right side. far touches nothing.
        var big = new MapRoom("Big", new Vector2(1, 1), false, RoomSize.ROOM_SIZE_2x2);
        var above = new MapRoom("Above", new Vector2(2, 0), false, RoomSize.ROOM_SIZE_1x1);
        var tall = new MapRoom("Tall", new Vector2(0, 1), false, RoomSize.ROOM_SIZE_1x2);
        var wide = new MapRoom("Wide", new Vector2(1, 3), false, RoomSize.ROOM_SIZE_2x1);
        var right = new MapRoom("Right", new Vector2(3, 2), false, RoomSize.ROOM_SIZE_1x1);
        var far = new MapRoom("Far", new Vector2(5, 5), true, RoomSize.ROOM_SIZE_1x1);
        var layout = ScriptableObject.CreateInstance<MapLayout>();
        layout.sceneNodes = new List<MapRoom> { big, above, tall, wide, right, far };

        // Neighbours come back in sceneNodes order, each once.
        Assert.Equal(new[] { above, tall, wide, right }, layout.GetNeighbouringRooms(big));
        Assert.Equal(new[] { big }, layout.GetNeighbouringRooms(above));
        Assert.Equal(new[] { big }, layout.GetNeighbouringRooms(tall));
        Assert.Equal(new[] { big }, layout.GetNeighbouringRooms(wide));
        Assert.Equal(new[] { big }, layout.GetNeighbouringRooms(right));
        Assert.Empty(layout.GetNeighbouringRooms(far));
    }

    [Fact]
    public void LockedDoors_OpenOnlyWhenTheBossBattleStarts()
    {
        StartRun();
        // A trigger prefab, with collider and controller, for the locked doors to spawn.
        GameObject trigger = Engine.Prefab("LockedTrigger");
        trigger.AddComponent<BoxCollider2D>();
        trigger.AddComponent<DoorTriggerController>();
        // Builds a locked door in a bare room root at grid x gridX, placed at local x localX and y
        // -7.
        DoorController Door(float gridX, float localX, Direction dir)
        {
            var root = new GameObject("Locked " + gridX);
            root.transform.position = new Vector3(gridX * 22, 0, 0);
            root.AddComponent<RootLevelController>().thisRoom = new MapRoom("Locked", new Vector2(gridX, 0), false, RoomSize.ROOM_SIZE_1x1);
            GameObject go = Host.Child("Door", root);
            go.transform.localPosition = new Vector3(localX, -7, 0);
            var door = go.AddComponent<DoorController>();
            door.locked = true;
            door.direction = dir;
            door.doorTriggerPrefab = trigger;
            return door;
        }
        DoorController[] doors = null;
        // The two doors face each other on one edge: 3 * 22 + 23 and 4 * 22 + 1 both give x 89.
        Engine.Build(() => doors = new[] { Door(3, 23, Direction.DIRECTION_RIGHT), Door(4, 1, Direction.DIRECTION_LEFT) });
        Engine.Frame();
        // Before the boss, both locked doors are active.
        Assert.All(doors, d => Assert.True(d.gameObject.activeSelf));

        // The tier is set to its maximum before BossBattle runs.
        Game.questManager.palier = Game.questManager.maxPalier;
        Game.questManager.BossBattle();
        Engine.Frame();

        Assert.True(Game.levelManager.unlockDoors);
        // After the boss battle starts, both door objects are inactive, yet each room still has a
        // door trigger.
        Assert.All(doors, d => Assert.False(d.gameObject.activeSelf));
        Assert.All(doors, d => Assert.NotNull(d.transform.parent.GetComponentInChildren<DoorTriggerController>()));
    }
}

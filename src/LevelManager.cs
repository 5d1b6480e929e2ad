/*
 * Streams rooms of a grid map into the game as additively loaded Unity scenes, and tracks the
 * player's room, the visited rooms and door pairs. Rooms wait in scenesToLoad. Update starts one
 * asynchronous load at a time for the head of the queue, and OnSceneLoaded places the result, pops
 * the head and allows the next load. GameStarted resets state and, through LoadScenesAdditive,
 * queues the starting room and its neighbours while time is frozen. On each room-changed event,
 * EnteredNewRoom moves the player past the door, unloads scenes that are no longer next to the new
 * room and queues the missing ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using System;

/// <summary>
/// Map progress that SaveMap filters and writes to "map.dat".
/// </summary>
[Serializable]
public class MapData
{
	public List<MapRoom> discoveredRooms = new List<MapRoom>();
    public List<WaitingDoorAndPosition> spawnedDoors = new List<WaitingDoorAndPosition>();
    public List<WaitingDoorAndPosition> waitingDoors = new List<WaitingDoorAndPosition>();
}

public class LevelManager : MonoBehaviour {

    /// <summary>
    /// Layout used for the current run; GameStarted copies startMapLayout into it.
    /// </summary>
    [NonSerialized] public MapLayout actualMapLayout;

    public MapLayout startMapLayout;
    public bool loadScenesAdditive;

    /// <summary>
    /// Distance the player is pushed past a door on a room change: x for left and right moves, y
    /// for up and down moves.
    /// </summary>
    public Vector2 roomChangeOffsetValue = new Vector2(1, 3);

    [Header("Debug")]
    [ReadOnly] public MapRoom actualPlayerRoom;

    /// <summary>
    /// SaveMap strips the rooms and door positions listed here from myMapData before writing.
    /// </summary>
    [Space]
	public List<MapRoom> forbidenRooms = new List<MapRoom>();
	public List<Vector2> forbidenDoors = new List<Vector2>();

    /// <summary>
    /// Queue of rooms waiting for a scene load. OnSceneLoaded treats every additive load as the
    /// scene of the head entry, so only the head may be loading.
    /// </summary>
    private List<MapRoom> scenesToLoad = new List<MapRoom>();
	private List<AsyncOperation> scenesNowLoading = new List<AsyncOperation>();

    /// <summary>
    /// Parallel lists: loadedRooms[i] is the room of loadedScenes[i], so every add or removal must
    /// touch both at the same index.
    /// </summary>
    private List<Scene> loadedScenes = new List<Scene>();
    private List<MapRoom> loadedRooms = new List<MapRoom>();

    [NonSerialized] public List<MapRoom> roomsVisited = new List<MapRoom>();

    [NonSerialized] public MapDrawer mapDrawer;

    /// <summary>
    /// Doors grouped by the grid coordinate of their doorway, filled by SuscribeDoor and emptied by
    /// DeleteDoor.
    /// </summary>
    [NonSerialized] private Dictionary<Vector2, List<DoorController>> doorsList = new Dictionary<Vector2, List<DoorController>>();

	/// <summary>
	/// True while a scene load is in flight; Update starts a load only when it is false, and
	/// OnSceneLoaded clears it.
	/// </summary>
	private bool isLoadingScene = false;
	/// <summary>
	/// Set by LoadScenesAdditive so that the first load of the starting room becomes
	/// actualPlayerRoom.
	/// </summary>
	private bool gameIsStarting = false;
    [NonSerialized] public bool destroyableActivated = false;
    [NonSerialized] public bool collectableActivated = false;
    [ReadOnly] public bool unlockDoors = false;

    [Header("Engine Stuff")]
    public float roomsWidth;
    public float roomsHeight;

    [Header("References")]
    //Debug purposes only
    public GetRooms debugRooms;

    /// <summary>
    /// Must be assigned before SaveMap runs; nothing in this class creates it.
    /// </summary>
    [NonSerialized] public MapData myMapData;

    // Use this for initialization
    void Start() {

		SceneManager.sceneLoaded += OnSceneLoaded;

        EventManager.StartListening(EventName.EVENT_GAME_ROOM_CHANGED, EnteredNewRoom);
        EventManager.StartListening(EventName.EVENT_BOSS_BATTLE, StartBoss);
    }

    void Update()
    {
		// The head stays in the queue until OnSceneLoaded removes it, which is what lets the
		// finished scene be matched to scenesToLoad[0].
		if (!isLoadingScene && scenesToLoad.Count > 0)
        {
			isLoadingScene = true;
			scenesNowLoading.Add(SceneManager.LoadSceneAsync("Assets/Scenes/" + scenesToLoad[0].scenePath, LoadSceneMode.Additive));            
		}

		for(int i = 0; i < scenesNowLoading.Count; i++)
        {
			if(scenesNowLoading[i].isDone)
            {
				scenesNowLoading.RemoveAt(i);
				// Step back so the element shifted into slot i is not skipped.
				i--;
			}
		}
	}
	
	public void OnSceneLoaded(Scene scene, LoadSceneMode mode) {

		// Non-additive loads pass through untouched and do not advance the queue.
		if (mode == LoadSceneMode.Additive)
        {
			foreach(GameObject go in scene.GetRootGameObjects())
            {
				// Grid to world: x times (roomsWidth - 2), and y times (roomsHeight - 2) negated
				// so that higher grid rows sit lower. Example: room (2, 1) with roomsWidth 20 and
				// roomsHeight 12 lands at (36, -10, 0).
				go.transform.position = new Vector3(scenesToLoad[0].position.x * (roomsWidth - 2), -scenesToLoad[0].position.y * (roomsHeight - 2), 0);

                RootLevelController rootController = go.GetComponent<RootLevelController>();
                if(rootController)
                    rootController.thisRoom = scenesToLoad[0];
                else
                    Debug.LogWarning("RootLevelController not set on scene: Assets/Scenes/" + scenesToLoad[0].scenePath);
			}

			// Only the initial load makes the starting room the player's room; later loads of it
			// leave actualPlayerRoom alone.
			if(scenesToLoad[0].isStartingRoom && gameIsStarting)
            {
				actualPlayerRoom = scenesToLoad[0];
				gameIsStarting = false;				
			}

			scenesToLoad.RemoveAt(0);

			// Resumes time frozen by LoadScenesAdditive once the queue drains.
			if(scenesToLoad.Count == 0)
            {
                Time.timeScale = 1;
            }

			isLoadingScene = false;
			
			loadedScenes.Add(scene);
            // Reads the room back from the first root object, so that object must carry a
            // RootLevelController.
            loadedRooms.Add(scene.GetRootGameObjects()[0].GetComponent<RootLevelController>().thisRoom);
        }
	}

	/// <summary>
	/// Resets per-run state for startMapLayout. Door lists are emptied but keep their coordinate
	/// keys. A GameObject named "MapDrawer" must exist because it is found by name, and scenes are
	/// queued only when loadScenesAdditive is set.
	/// </summary>
	public void GameStarted()
    {
        actualMapLayout = startMapLayout;

        scenesToLoad.Clear();

		loadedScenes.Clear();
        loadedRooms.Clear();

        roomsVisited.Clear();
		foreach(List<DoorController> d in doorsList.Values)
        {
            d.Clear();             
        }
        
        actualPlayerRoom = actualMapLayout.GetStartingRoom();

        mapDrawer = GameObject.Find("MapDrawer").GetComponent<MapDrawer>();
        mapDrawer.Initialize(actualMapLayout);

        if (loadScenesAdditive)
            LoadScenesAdditive();

        debugRooms.Rooms = actualMapLayout.GetAllRooms();
    }

    private void StartBoss(object[] idgaf)
    {
        // Nothing in this class clears this flag again.
        unlockDoors = true;
    }

	public void LoadScenesAdditive()
    {
		// Time stays frozen until OnSceneLoaded finds the queue empty and sets timeScale back to
		// 1.
		Time.timeScale = 0;

		MapRoom room = actualMapLayout.GetStartingRoom();
		List<MapRoom> neighbouringRooms = actualMapLayout.GetNeighbouringRooms(room);

		gameIsStarting = true;

        roomsVisited.Add(room);
        scenesToLoad.Add(room);

		for(int i = 0; i < neighbouringRooms.Count; i++)
        {
            scenesToLoad.Add(neighbouringRooms[i]);
        }
    }

    public void EnteredNewRoom(object[] parameters)
    {
        // Event parameters: index 1 is the old room, 2 the new room, 3 the Direction of travel and
        // 4 the door position. Index 0 is not read here.
        MapRoom oldRoom = (MapRoom)parameters[1];
        MapRoom newRoom = (MapRoom)parameters[2];
        Direction direction = (Direction)parameters[3];
        Vector3 doorCoordinates = (Vector3)parameters[4];

        roomsVisited.Add(newRoom);

        actualPlayerRoom = newRoom;

        Vector3 memoirePositionPourVelvazoLeCodeur = GameManager.Instance.player.transform.position;
        // Keeps the player's coordinate along the door and sets the other coordinate to the door's
        // value plus or minus the offset. Example: DIRECTION_DOWN with door y -10 and
        // roomChangeOffsetValue.y 3 gives y -7. z is forced to 0.
        switch (direction)
        {
            case Direction.DIRECTION_DOWN:
                memoirePositionPourVelvazoLeCodeur = new Vector3(memoirePositionPourVelvazoLeCodeur.x, roomChangeOffsetValue.y + doorCoordinates.y, 0);
                break;
            case Direction.DIRECTION_UP:
                memoirePositionPourVelvazoLeCodeur = new Vector3(memoirePositionPourVelvazoLeCodeur.x, -roomChangeOffsetValue.y + doorCoordinates.y, 0);
                break;
            case Direction.DIRECTION_RIGHT:
                memoirePositionPourVelvazoLeCodeur = new Vector3(-roomChangeOffsetValue.x + doorCoordinates.x, memoirePositionPourVelvazoLeCodeur.y, 0);
                break;
            case Direction.DIRECTION_LEFT:
                memoirePositionPourVelvazoLeCodeur = new Vector3(roomChangeOffsetValue.x + doorCoordinates.x, memoirePositionPourVelvazoLeCodeur.y, 0);
                break;
        }
        GameManager.Instance.player.transform.position = memoirePositionPourVelvazoLeCodeur;

        // Scenes that should stay loaded: the new room and each neighbour of it.
        List<MapRoom> visibleRoomsList = new List<MapRoom>();
        visibleRoomsList.Add(newRoom);
        foreach(MapRoom room in actualMapLayout.GetNeighbouringRooms(newRoom))
        {
            visibleRoomsList.Add(room);
        }

        int oldRoomIndex = -1;
        // Unloads every loaded scene whose room is outside that set, removing it from both
        // parallel lists and stepping i back. If the old room's scene is kept, its index is noted.
        for(int i = 0; i < loadedScenes.Count; i++)
        {
            Scene sceneLoaded = loadedScenes[i];
            RootLevelController rootController = sceneLoaded.GetRootGameObjects()[0].GetComponent<RootLevelController>();

            if (!visibleRoomsList.Contains(rootController.thisRoom))
            {
                SceneManager.UnloadSceneAsync(sceneLoaded);
                loadedScenes.RemoveAt(i);
                loadedRooms.RemoveAt(i);
                i--;
            }
            else if (rootController.thisRoom == oldRoom)
            {
                oldRoomIndex = i;
            }
        }

        List<MapRoom> addedRooms = new List<MapRoom>();
        // Queues visible rooms that are not yet loaded; Update loads them on later frames.
        foreach(MapRoom room in visibleRoomsList)
        {
            if (!loadedRooms.Contains(room))
            {
                scenesToLoad.Add(room);
                addedRooms.Add(room);
            }
        }
        
        // The old room's scene is unloaded after the queueing step, so this call does not queue it
        // again, even when it neighbours the new room.
        SceneManager.UnloadSceneAsync(loadedScenes[oldRoomIndex]);
        loadedScenes.RemoveAt(oldRoomIndex);
        loadedRooms.RemoveAt(oldRoomIndex);

        mapDrawer.AddRoom(newRoom);
    }

    /// <summary>
    /// Returns a doorway point in grid units on one edge of the room. Up and down doors sit at the
    /// middle of a column (+0.5), left and right doors at the middle of a row. For two-cell rooms,
    /// the world position is compared with the boundary between the cells to pick one. Example: 2x1
    /// room at (3, 0), roomsWidth 20, position.x 80, DOWN: boundary 4 * 18 = 72, 80 &gt; 72 so x =
    /// 4.5, y = 0 + 1 = 1.
    /// </summary>
    public Vector2 GetDoorCoordinates(MapRoom room, Vector3 position, Direction direction)
    {
        //Determines the room size
        Vector2 roomDimensions = Vector2.one;
        switch (room.size)
        {
            case RoomSize.ROOM_SIZE_1x1: { roomDimensions = new Vector2(1, 1); break; }
            case RoomSize.ROOM_SIZE_1x2: { roomDimensions = new Vector2(1, 2); break; }
            case RoomSize.ROOM_SIZE_2x1: { roomDimensions = new Vector2(2, 1);  break; }
            case RoomSize.ROOM_SIZE_2x2: { roomDimensions = new Vector2(2, 2);  break; }
        }
        Vector2 roomMax = room.position + roomDimensions;
        Vector2 coordinates = Vector2.zero;
        //Determines door coordinates
        if(direction == Direction.DIRECTION_UP || direction == Direction.DIRECTION_DOWN)
        {
            if(roomDimensions.x <= 1)
            {
                coordinates.x = room.position.x+0.5f;
            }
            else
            {
                float roomMidX = (room.position.x + 1) * (GameManager.Instance.levelManager.roomsWidth - 2);
                if (position.x <= roomMidX) coordinates.x = room.position.x + 0.5f;
                else coordinates.x = room.position.x + 1.5f;
            }
            if(direction == Direction.DIRECTION_UP) coordinates.y = room.position.y;
            else coordinates.y = roomMax.y;
        }
        else
        {
            if (roomDimensions.y <= 1)
            {
                coordinates.y = room.position.y + 0.5f;
            }
            else
            {
                // World y is negated, so a position at or above this boundary picks the first row
                // (+0.5).
                float roomMidY = -(room.position.y + 1) * (GameManager.Instance.levelManager.roomsHeight - 2);
                if (position.y >= roomMidY) coordinates.y = room.position.y + 0.5f;
                else coordinates.y = room.position.y + 1.5f;
            }
            if (direction == Direction.DIRECTION_LEFT) coordinates.x = room.position.x;
            else coordinates.x = roomMax.x;
        }
        return coordinates;
    }

    /// <summary>
    /// Once a second door registers at the same point, every door there is opened, including doors
    /// already opened by an earlier call.
    /// </summary>
    public void SuscribeDoor(DoorController door, Vector2 coordinate)
    {
        if (!doorsList.ContainsKey(coordinate))
        {
            doorsList[coordinate] = new List<DoorController>();
        }

        doorsList[coordinate].Add(door);

        if (doorsList[coordinate].Count > 1)
        {
            foreach (DoorController otherDoor in doorsList[coordinate])
            {
                otherDoor.OpenMe();
            }
        }
    }

    public void DeleteDoor(DoorController door, Vector2 coordinate)
    {
        // Unknown coordinates are ignored, and an emptied list keeps its key.
        if (doorsList.ContainsKey(coordinate))
            doorsList[coordinate].Remove(door);
    }

    public void SaveMap()
    {
        // Filters in place, so the in-memory map data loses the forbidden entries as well as the
        // file.
        myMapData.spawnedDoors.RemoveAll(x => forbidenDoors.Contains(x.position));
        myMapData.discoveredRooms.RemoveAll(x => forbidenRooms.Contains(x));
        SaveManager.SaveData("map.dat", myMapData);
    }

    private void OnDestroy()
    {
        // Mirrors the subscriptions made in Start.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_CHANGED, EnteredNewRoom);
        EventManager.StopListening(EventName.EVENT_BOSS_BATTLE, StartBoss);
    }
}

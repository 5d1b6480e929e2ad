/*
 * Draws a minimap of discovered rooms and doors as UI prefabs, keeping its lasting state in
 * myMapData on the LevelManager. Initialize clears the drawn children, redraws every discovered
 * room and spawned door from that data, then adds the map's starting room. AddRoom draws a newly
 * found room and spawns any doors that were waiting for it; AddDoor draws a door at once if its
 * room is drawn, or else queues it. One map cell is 25 UI units, with layout y drawn downward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a room with the Image taken from its spawned prefab so UpdateActualRoomColor can recolour
/// it.
/// </summary>
public class MapRoomAndPrefab
{
    public MapRoom room;
    public Image image;

    public MapRoomAndPrefab(MapRoom room, Image img)
    {
        this.room = room;
        this.image = img;
    }
}

/// <summary>
/// A door's facing, UI position and owning room, kept in myMapData as either waiting or spawned.
/// </summary>
[System.Serializable]
public class WaitingDoorAndPosition
{
    public Direction dir;
    public Vector2 position;
    public MapRoom room;

    public WaitingDoorAndPosition(Direction dir, Vector2 position, MapRoom room)
    {
        this.dir = dir;
        this.position = position;
        this.room = room;
    }
}

public class MapDrawer : MonoBehaviour {
    
    public Color actualRoomColor;
    public Color visitedRoomColor;
    public Color wantedRoomColor;
    public GameObject room1x1SpritePrefab;
    public GameObject room1x2SpritePrefab;
    public GameObject room2x1SpritePrefab;
    public GameObject room2x2SpritePrefab;
    public GameObject horizontalDoorPrefab;
    public GameObject verticalDoorPrefab;
    public Transform roomChild;
    public Transform doorChild;
    private LevelManager level;

    /// <summary>
    /// Rooms drawn by this instance; cleared and rebuilt by Initialize and matched with
    /// MapRoom.Equals.
    /// </summary>
    private List<MapRoomAndPrefab> spawnedRooms = new List<MapRoomAndPrefab>();

    /// <summary>
    /// Rooms shown in wantedRoomColor unless they are the player's current room.
    /// </summary>
    public List<MapRoom> roomsToGoTo = new List<MapRoom>();
    
    public void Initialize(MapLayout map)
    {
        // Returning here leaves level unset, and AddRoom and AddDoor read it, so a call with a
        // non-null map must come first.
        if(map == null)
        {
            return;
        }
        level = GameManager.Instance.levelManager;
        spawnedRooms.Clear();
        // Unity's Destroy is deferred to the end of the frame, so the child enumerations are not
        // disturbed while they run.
        foreach(Transform door in doorChild)
        {
            Destroy(door.gameObject);
        }
        foreach(Transform room in roomChild)
        {
            Destroy(room.gameObject);
        }
        foreach(MapRoom room in level.myMapData.discoveredRooms)
        {
            GameObject prefab = GetRoomPrefabBySize(room.size);
            GameObject go = GameObject.Instantiate(prefab, this.transform.position, Quaternion.identity, roomChild);
            // Cell to UI position: a room at (3,2) sits at (75,-50), since layout y grows downward
            // while UI y grows upward.
            go.transform.localPosition = new Vector3(room.position.x * 25, -room.position.y * 25, 0);
            // The prefab's first child must carry the Image that gets coloured.
            spawnedRooms.Add(new MapRoomAndPrefab(room, go.transform.GetChild(0).GetComponent<Image>()));
        }

        foreach(WaitingDoorAndPosition door in level.myMapData.spawnedDoors)
        {
            GameObject go = GameObject.Instantiate(((door.dir == Direction.DIRECTION_LEFT || 
            door.dir == Direction.DIRECTION_RIGHT)?(horizontalDoorPrefab):(verticalDoorPrefab)), this.transform.position, Quaternion.identity, doorChild);   
            go.transform.localPosition = door.position;
        }

        // The starting room goes through AddRoom, which skips drawing it if it is already drawn
        // but still recolours.
        AddRoom(map.GetStartingRoom());
    }

    public void AddRoom(MapRoom newRoom)
    {
        bool isNew = true;
        // Value equality through MapRoom.Equals, so a separate instance with the same position,
        // size, flag and scene counts as drawn.
        foreach(MapRoomAndPrefab room in spawnedRooms)
        {
            if(room.room.Equals(newRoom))
            {
                isNew = false;
                break;
            }
        }
        if(isNew)
        {
            GameObject prefab = GetRoomPrefabBySize(newRoom.size);
            GameObject go = GameObject.Instantiate(prefab, this.transform.position, Quaternion.identity, roomChild);
            go.transform.localPosition = new Vector3(newRoom.position.x * 25, -newRoom.position.y * 25, 0);
            spawnedRooms.Add(new MapRoomAndPrefab(newRoom, go.transform.GetChild(0).GetComponent<Image>()));
            // Recording the room in discoveredRooms lets a later Initialize redraw it.
            level.myMapData.discoveredRooms.Add(newRoom);
            // Doors queued by AddDoor before this room was drawn are spawned now and moved from
            // waitingDoors to spawnedDoors.
            for(int i = 0; i < level.myMapData.waitingDoors.Count; i++)
            {
                if(newRoom.Equals(level.myMapData.waitingDoors[i].room))
                {
                    GameObject doorGo = GameObject.Instantiate(((level.myMapData.waitingDoors[i].dir == Direction.DIRECTION_LEFT || 
                    level.myMapData.waitingDoors[i].dir == Direction.DIRECTION_RIGHT)?(horizontalDoorPrefab):(verticalDoorPrefab)), 
                    this.transform.position, Quaternion.identity, doorChild);   
                    doorGo.transform.localPosition = level.myMapData.waitingDoors[i].position;
                    level.myMapData.spawnedDoors.Add(new WaitingDoorAndPosition(level.myMapData.waitingDoors[i].dir, level.myMapData.waitingDoors[i].position, level.myMapData.waitingDoors[i].room));
                    level.myMapData.waitingDoors.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the element that slid into slot i from
                    // being skipped.
                    i--;
                }
            }
        }
        // Runs even when the room was already drawn, so re-entering a known room still moves the
        // highlight.
        UpdateActualRoomColor();
    }

    public void AddDoor(MapRoom room, Direction direction, bool isUpperOrLeftDoor)
    {
        // The door's UI position is its identity: a door already spawned at the same position is
        // not added again.
        Vector2 positions = GetDoorSpawnPosition(room, direction, isUpperOrLeftDoor);

        foreach(WaitingDoorAndPosition doors in level.myMapData.spawnedDoors)
        {
            if(doors.position == positions)
            {
                return;
            }
        }
        
        bool isTherePremadeRoom = false;
        foreach(MapRoomAndPrefab r in spawnedRooms)
        {
            if(r.room.Equals(room))
            {
                isTherePremadeRoom = true;
                break;
            }
        }

        // Only doors of drawn rooms appear; the others wait until AddRoom draws their room.
        if(isTherePremadeRoom)
        {
            GameObject go = GameObject.Instantiate(((direction == Direction.DIRECTION_LEFT || 
            direction == Direction.DIRECTION_RIGHT)?(horizontalDoorPrefab):(verticalDoorPrefab)), this.transform.position, Quaternion.identity, doorChild);   
            go.transform.localPosition = positions;
            level.myMapData.spawnedDoors.Add(new WaitingDoorAndPosition(direction, positions, room));
        }
        else
        {
            level.myMapData.waitingDoors.Add(new WaitingDoorAndPosition(direction, positions, room));
        }
    }

    /// <summary>
    /// Offsets are from the room's top-left corner in UI units: side doors sit at x -2.5 or width
    /// minus 2.5, top and bottom doors at y 2.5 or minus (height minus 2.5). Along a two-cell side,
    /// isUpperOrLeftDoor shifts the door by one 25-unit cell through ToFloat. Example: a left door
    /// on a 1x1 room at (3,2) gives (-2.5,-10) + (75,-50) = (72.5,-60).
    /// </summary>
    private Vector2 GetDoorSpawnPosition(MapRoom room, Direction direction, bool isUpperOrLeftDoor)
    {
        Vector2 pos = Vector2.zero;

        if(direction == Direction.DIRECTION_LEFT || direction == Direction.DIRECTION_RIGHT)
        {
            switch(room.size)
            {
                case RoomSize.ROOM_SIZE_1x2:
                    if(direction == Direction.DIRECTION_LEFT)
                    {
                        pos = new Vector2(-2.5f, -10f - (isUpperOrLeftDoor.ToFloat(1f, 0f)) * 25);
                    }
                    else
                    {
                        pos = new Vector2(22.5f, -10f - (isUpperOrLeftDoor.ToFloat(1f, 0f)) * 25);
                    }
                    break;
                case RoomSize.ROOM_SIZE_2x1:
                    pos = (direction == Direction.DIRECTION_LEFT)?(new Vector2(-2.5f, -10f)):(new Vector2(47.5f, -10f));
                    break;
                case RoomSize.ROOM_SIZE_2x2:
                if(direction == Direction.DIRECTION_LEFT)
                    {
                        pos = new Vector2(-2.5f, -10f - (isUpperOrLeftDoor.ToFloat(1f, 0f)) * 25);
                    }
                    else
                    {
                        pos = new Vector2(47.5f, -10f - (isUpperOrLeftDoor.ToFloat(1f, 0f)) * 25);
                    }
                    break;
                case RoomSize.ROOM_SIZE_1x1:
                default:
                    pos = (direction == Direction.DIRECTION_LEFT)?(new Vector2(-2.5f, -10f)):(new Vector2(22.5f, -10f));
                    break;
            }
        }
        else
        {
            switch(room.size)
            {
                case RoomSize.ROOM_SIZE_1x2:
                    pos = (direction == Direction.DIRECTION_UP)?(new Vector2(10f, 2.5f)):(new Vector2(10f, -47.5f));
                    break;
                case RoomSize.ROOM_SIZE_2x1:
                    if(direction == Direction.DIRECTION_UP)
                    {
                        pos = new Vector2(10f + (isUpperOrLeftDoor.ToFloat(1f, 0f)) * 25, 2.5f);
                    }
                    else
                    {
                        pos = new Vector2(10f + (isUpperOrLeftDoor.ToFloat(1f, 0f)) * 25, -22.5f);
                    }
                    break;
                case RoomSize.ROOM_SIZE_2x2:
                    if(direction == Direction.DIRECTION_UP)
                    {
                        pos = new Vector2(10f + (isUpperOrLeftDoor.ToFloat(1f, 0f)) * 25, 2.5f);
                    }
                    else
                    {
                        pos = new Vector2(10f + (isUpperOrLeftDoor.ToFloat(1f, 0f)) * 25, -47.5f);
                    }
                    break;
                case RoomSize.ROOM_SIZE_1x1:
                default:
                    pos = (direction == Direction.DIRECTION_UP)?(new Vector2(10f, 2.5f)):(new Vector2(10f, -22.5f));
                    break;
            }
        }
        return pos + new Vector2(room.position.x * 25, -room.position.y * 25);
    }

    /// <summary>
    /// Colour priority is current room first, then rooms in roomsToGoTo, then visitedRoomColor for
    /// every other drawn room.
    /// </summary>
    private void UpdateActualRoomColor()
    {
        foreach(MapRoomAndPrefab room in spawnedRooms)
        {
            if(room.room.Equals(level.actualPlayerRoom))
            {
                room.image.color = actualRoomColor;
            }
            else if(roomsToGoTo.Contains(room.room))
            {
                room.image.color = wantedRoomColor;
            }
            else
            {
                room.image.color = visitedRoomColor;
            }
        }   
    }

    public void AddRelativeMapOffset(Vector2 offset)
    {

    }

    /// <summary>
    /// Unknown sizes fall back to the 1x1 prefab, as they do for door offsets.
    /// </summary>
    private GameObject GetRoomPrefabBySize(RoomSize size)
    {
        switch(size)
        {
            case RoomSize.ROOM_SIZE_1x2:
                return room1x2SpritePrefab;
            case RoomSize.ROOM_SIZE_2x1:
                return room2x1SpritePrefab;
            case RoomSize.ROOM_SIZE_2x2:
                return room2x2SpritePrefab;
            case RoomSize.ROOM_SIZE_1x1:
            default:
                return room1x1SpritePrefab;
        }
    }
}

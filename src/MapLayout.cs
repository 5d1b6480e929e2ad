/*
 * Describes a map as a list of MapRoom cells in a ScriptableObject and answers queries on it. Each
 * room has a top-left grid position, with y growing downward, and spans one or two cells each way.
 * GetRoomAtPosition finds the room covering a cell, and GetNeighbouringRooms uses it to scan the
 * cells bordering a room on all four sides.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class MapRoom
{
    public Vector2 position;
    public RoomSize size;
    public bool isStartingRoom;
    public string scenePath;

    public MapRoom(string path, Vector2 pos, bool startingRoom, RoomSize roomSize)
    {
        scenePath = path;
        position = pos;
        isStartingRoom = startingRoom;
        size = roomSize;
    }

    public override string ToString()
    {
        return "Position: " + position + ", Scene: Assets/Scenes/" + scenePath + ", Starting room: " + isStartingRoom;
    }

    /// <summary>
    /// Value equality over all four fields; o must be non-null because GetType is called before any
    /// check, and an instance of a subclass never compares equal.
    /// </summary>
    public override bool Equals(object o)
    {
        if(o.GetType() == typeof(MapRoom))
        {
            MapRoom m = ((MapRoom)o);

            if(m.position != position)
            {
                return false;
            }
            if(m.size != size)
            {
                return false;
            }
            if(m.isStartingRoom != isStartingRoom)
            {
                return false;
            }
            if(m.scenePath != scenePath)
            {
                return false;
            }
            return true;
        }
        return false;
    }
}

public class MapLayout : ScriptableObject {
    
    public List<MapRoom> sceneNodes;
    
    /// <summary>
    /// Returns the first room flagged as starting, in list order, or null if none is.
    /// </summary>
    public MapRoom GetStartingRoom()
    {
        for(int i = 0; i < sceneNodes.Count; i++)
        {
            if(sceneNodes[i].isStartingRoom)
            {
                return sceneNodes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Scans one row above, one column left, one row below and one column right of the room's
    /// footprint, each as long as the matching side. Example: a 2x1 room at (3,2) checks (3,1) and
    /// (4,1), then (2,2), then (3,3) and (4,3), then (5,2).
    /// </summary>
    public List<MapRoom> GetNeighbouringRooms(MapRoom room)
    {
        List<MapRoom> returnedList = new List<MapRoom>();
        Vector2 doorAmount = AmountOfDoors(room);
        
        for(int i = 0; i < (int)doorAmount.x; i++)
        {
            MapRoom foundRoom = GetRoomAtPosition(new Vector2(room.position.x + i, room.position.y - 1));
            if(foundRoom != null)
            {
                returnedList.AddUnique(foundRoom);
            }
        }
        for(int i = 0; i < (int)doorAmount.y; i++)
        {
            MapRoom foundRoom = GetRoomAtPosition(new Vector2(room.position.x - 1, room.position.y + i));
            if(foundRoom != null)
            {
                returnedList.AddUnique(foundRoom);
            }
        }
        for(int i = 0; i < (int)doorAmount.x; i++)
        {
            MapRoom foundRoom = GetRoomAtPosition(new Vector2(room.position.x + i, room.position.y + doorAmount.y));
            if(foundRoom != null)
            {
                returnedList.AddUnique(foundRoom);
            }
        }
        for(int i = 0; i < (int)doorAmount.y; i++)
        {
            MapRoom foundRoom = GetRoomAtPosition(new Vector2(room.position.x + doorAmount.x, room.position.y + i));
            if(foundRoom != null)
            {
                returnedList.AddUnique(foundRoom);
            }
        }

        return returnedList;
    }
    
    public List<MapRoom> GetAllRooms()
    {
        return sceneNodes;
    }

    /// <summary>
    /// Returns the first room, in list order, whose footprint covers the cell. A 2x2 room at (3,2)
    /// covers (3,2), (4,2), (3,3) and (4,3); a query for (4,3) matches it through the (1,1) offset.
    /// </summary>
    private MapRoom GetRoomAtPosition(Vector2 position)
    {
        foreach(MapRoom room in sceneNodes)
        {
            if(room.position == position)
            {
                return room;
            }
            if((room.size == RoomSize.ROOM_SIZE_1x2 || room.size == RoomSize.ROOM_SIZE_2x2))
            {
                if(room.position == position - new Vector2(0, 1))
                {
                    return room;
                }
            }
            if((room.size == RoomSize.ROOM_SIZE_2x1 || room.size == RoomSize.ROOM_SIZE_2x2))
            {
                if(room.position == position - new Vector2(1, 0))
                {
                    return room;
                }
            }
            if(room.size == RoomSize.ROOM_SIZE_2x2)
            {
                if(room.position == position - new Vector2(1, 1))
                {
                    return room;
                }
            }
        }
        return null;
    }

    public MapRoom GetRandomRoom()
    {
        // Integer Random.Range excludes its upper bound, so the index stays in range; an empty
        // list has no valid index.
        return sceneNodes[UnityEngine.Random.Range(0, sceneNodes.Count)];
    } 

    /// <summary>
    /// Width and height in cells as x and y, e.g. 1x2 gives (1,2): one cell wide and two tall.
    /// </summary>
    private Vector2 AmountOfDoors(MapRoom room)
    {
        switch(room.size)
        {
            case RoomSize.ROOM_SIZE_1x2:
                return new Vector2(1, 2);
            case RoomSize.ROOM_SIZE_2x1:
                return new Vector2(2, 1);
            case RoomSize.ROOM_SIZE_2x2:
                return new Vector2(2, 2);
            default:
                return Vector2.one;
        }
    }
}

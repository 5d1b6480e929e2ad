/*
 * Asset that holds a list of MapRoom references, which starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetRooms : ScriptableObject
{
    public List<MapRoom> Rooms = new List<MapRoom>();
}

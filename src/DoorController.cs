/*
 * Registers a door with the level manager under grid coordinates derived from its room. OpenMe
 * turns the door into a trigger that moves the player between rooms, and CloseMe slides it back
 * shut afterwards. Unlocked doors register in Start, and so do locked ones when the level
 * manager's unlockDoors flag is set. Other locked doors wait for the boss-battle event and run the
 * same registration in Unlocked. OpenMe spawns a DoorTriggerController that points back at this
 * door, records the opening on the map drawer and hides the door. That trigger later calls
 * CloseMe.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class DoorController : MonoBehaviour
{
    /// <summary>
    /// Shown in the inspector only while canBeOpened is true.
    /// </summary>
    [ShowIf("canBeOpened", true)]
    public bool locked;
    public Direction direction;

    public GameObject doorTriggerPrefab;


    public bool canBeOpened = true;

    [ReadOnly]
    public Vector2 myCoordinate;

    [ReadOnly]
    public Vector2 myPosition;

    /// <summary>
    /// Guards OpenMe so the trigger is spawned and the map is updated once per door.
    /// </summary>
    private bool wasOpened = false;

    private MapRoom myRoom;

    /// <summary>
    /// offsetValue is how far, in world units, CloseMe shifts the door before sliding it back, and
    /// duration is that slide's length in seconds.
    /// </summary>
    private float offsetValue = 20f;
    private float duration = .5f;

    private void Start()
    {
        if (canBeOpened)
        {
            if (!locked || GameManager.Instance.levelManager.unlockDoors)
            {
                // The room comes from the root parent, so the door must sit under an object that
                // has a RootLevelController.
                myRoom = transform.GetRootParent().GetComponent<RootLevelController>().thisRoom;
                myPosition = myRoom.position;
                myCoordinate = GameManager.Instance.levelManager.GetDoorCoordinates(myRoom, transform.position, direction);

                GameManager.Instance.levelManager.SuscribeDoor(this, myCoordinate);
            }
            else
            {
                EventManager.StartListening(EventName.EVENT_BOSS_BATTLE, Unlocked);
            }
        }

    }

    /// <summary>
    /// Runs the same registration as Start, triggered by the boss-battle event. The parameter array
    /// is ignored.
    /// </summary>
    public void Unlocked(object[] idgaf)
    {
        myRoom = transform.GetRootParent().GetComponent<RootLevelController>().thisRoom;
        myPosition = myRoom.position;
        myCoordinate = GameManager.Instance.levelManager.GetDoorCoordinates(myRoom, transform.position, direction);
        GameManager.Instance.levelManager.SuscribeDoor(this, myCoordinate);

        
    }

    public void OpenMe()
    {
        
        if (!wasOpened)
        {
            wasOpened = true;

            SpawnDoorTrigger();

            // isBigger is passed to AddDoor. A left or right door in a room two cells tall sets it
            // true when the door is above the root's y minus one room height. An up or down door
            // in a room two cells wide sets it true when the door is left of the root's x plus one
            // room width.
            bool isBigger = false;

            RootLevelController myRoot = transform.GetRootParent().GetComponent<RootLevelController>();

            if (direction == Direction.DIRECTION_LEFT || direction == Direction.DIRECTION_RIGHT)
            {
                if (myRoot.thisRoom.size == RoomSize.ROOM_SIZE_1x2 || myRoot.thisRoom.size == RoomSize.ROOM_SIZE_2x2)
                {
                    isBigger = transform.position.y >
                              myRoot.transform.position.y - GameManager.Instance.levelManager.roomsHeight;
                }
            }
            else
            {
                if (myRoot.thisRoom.size == RoomSize.ROOM_SIZE_2x1 || myRoot.thisRoom.size == RoomSize.ROOM_SIZE_2x2)
                {
                    isBigger = transform.position.x <
                               myRoot.transform.position.x + GameManager.Instance.levelManager.roomsWidth;
                }
            }
            GameManager.Instance.levelManager.mapDrawer.AddDoor(myRoot.thisRoom, direction, isBigger);

            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Places the trigger on the door's side. The offset points in the door's direction and is
    /// halved when applied, so an up door's trigger sits 0.2 units above the door. The scale is
    /// halved on the two axes other than the one running along the door. For example, an up door of
    /// scale (4,2,1) gets a trigger of scale (4,1,0.5).
    /// </summary>
    public DoorTriggerController SpawnDoorTrigger()
    {
        Vector3 posOffset = Vector3.zero;
        Vector3 scaleToSet = transform.localScale;

        switch (direction)
        {
            case Direction.DIRECTION_UP:
                posOffset = new Vector3(0, .4f, 0);
                scaleToSet = (scaleToSet / 2).WithX(scaleToSet.x);
                break;

            case Direction.DIRECTION_RIGHT:
                posOffset = new Vector3(.4f, 0, 0);
                scaleToSet = (scaleToSet / 2).WithY(scaleToSet.y);
                break;

            case Direction.DIRECTION_DOWN:
                posOffset = new Vector3(0, -.4f, 0);
                scaleToSet = (scaleToSet / 2).WithX(scaleToSet.x);
                break;

            case Direction.DIRECTION_LEFT:
                posOffset = new Vector3(-.4f, 0, 0);
                scaleToSet = (scaleToSet / 2).WithY(scaleToSet.y);
                break;
        }

        // Parenting to the root level object keeps the trigger under the room instead of under
        // this door, which OpenMe deactivates.
        var doorTriggerTemp = Instantiate(doorTriggerPrefab,
            transform.position + posOffset / 2, transform.rotation, transform.GetRootParent());

        doorTriggerTemp.transform.localScale = scaleToSet;

        DoorTriggerController doorToReturn = doorTriggerTemp.GetComponent<DoorTriggerController>();

        doorToReturn.direction = direction;
        doorToReturn.myDoor = this;

        return doorToReturn;

    }

    /// <summary>
    /// Shifts the door offsetValue units sideways, makes it active, then tweens it back by the same
    /// amount over duration seconds. For example, an up door jumps 20 units along +x and slides
    /// back into place.
    /// </summary>
    public void CloseMe()
    {
        Vector3 posOffset = Vector3.zero;

        switch (direction)
        {
            case Direction.DIRECTION_UP:
                posOffset = new Vector3(1, 0, 0);
                break;

            case Direction.DIRECTION_RIGHT:
                posOffset = new Vector3(0, 1, 0);
                break;

            case Direction.DIRECTION_DOWN:
                posOffset = new Vector3(-1, 0, 0);
                break;

            case Direction.DIRECTION_LEFT:
                posOffset = new Vector3(0,1,0);
                break;
        }

        posOffset *= offsetValue;

        transform.position += posOffset;
        
        gameObject.SetActive(true);

        transform.DOBlendableMoveBy(-posOffset, duration);
    }

    /// <summary>
    /// Deregisters from the level manager only while the manager still exists, because
    /// GameManager.Instance may already be null during teardown.
    /// </summary>
    private void OnDestroy()
    {
        if (canBeOpened)
        {
            if (GameManager.Instance != null && GameManager.Instance.levelManager != null)
            {
                GameManager.Instance.levelManager.DeleteDoor(this, myCoordinate);
            }

            EventManager.StopListening(EventName.EVENT_BOSS_BATTLE, Unlocked);
        }
    }
}

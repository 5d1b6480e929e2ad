/*
 * Moves the camera by setting its own Rigidbody2D velocity to the player's once the player leaves
 * a central dead zone of the viewport. LateUpdate finds the player through GameManager and puts
 * the camera under the player's parent. It then calls FollowTarget, unless a room change is
 * running. On the room-changed event, ChangeRoom freezes the player and fades to black. It then
 * shifts the camera one room, fades back and unfreezes the player after a delay.
 * isSmoothingBetweenRooms is the state the two paths share.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement; 
using DG.Tweening;
using Sirenix.OdinInspector;

/// <summary>
/// Allow your camera to follow the target. Requires an existing GameManager.
/// Fades to black and moves the camera to the next room when the room changes.
/// </summary>
public class FollowOrLookAtTarget : MonoBehaviour
{
    #region Inspector
    public CanvasGroup blackFadeObject;
    #region References
    [ReadOnly] public Rigidbody2D target;

    /// <summary>
    /// Width of the dead zone as a fraction of the viewport, centred on 0.5. With 0.4 the camera
    /// follows horizontally only while the target's viewport x is above 0.7 or below 0.3.
    /// </summary>
    [TabGroup("Follow"), Tooltip("The offset at which the camera should start moving horizontally"),  Range(0f, 1f)]
    public float xRatioToMove;

    [TabGroup("Follow"), Tooltip("The offset at which the camera should start moving vertically"),  Range(0f, 1f)]
    public float yRatioToMove;
    #endregion
    #endregion

    #region Private & Debug
    [System.NonSerialized]
    public Camera cam;

    // Debug purpose, false in the normal scheme.
    // Used for smoothing between rooms
    [FoldoutGroup("Debug"), ReadOnly]
    public bool isSmoothingBetweenRooms = false;

    [HideInInspector]
    public Rigidbody2D rb;

    /// <summary>
    /// Seconds of unscaled time from the camera's arrival in the new room until the player unfreeze
    /// event; the fade back starts at that arrival.
    /// </summary>
    public float unfreezeDelay = 0.5f;
    #endregion

    #region Monobehaviour Callbacks
    void Awake()
    {
        cam = GetComponent<Camera>();
        rb = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        GameManager.Instance.cam = this;
        EventManager.StartListening(EventName.EVENT_GAME_ROOM_CHANGED, ChangeRoom);
    }

    void LateUpdate()
    {
        // Until a player exists, each frame returns early. Once found, the Rigidbody2D is kept and
        // not looked up again while it is alive.
        if (!target)
        {
            if (GameManager.Instance.player != null)
                target = GameManager.Instance.player.GetComponent<Rigidbody2D>();
            else return;
        }

        // When the target has lost its parent but the camera still has one, the camera is detached
        // first, then both are moved to the active scene. Unity moves only root objects between
        // scenes.
        if (transform.parent != null && target.transform.parent == null)
        {
            transform.parent = null;
            SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetActiveScene());
            SceneManager.MoveGameObjectToScene(target.gameObject, SceneManager.GetActiveScene());
        }

        transform.parent = target.transform.parent;

        // Smoothing
        if(!isSmoothingBetweenRooms)
            FollowTarget();
    }
    #endregion

    #region Main Method
    // Called every frame to make the camera follow the target
    void FollowTarget()
    {
        // Getting if the target is to the right or to the left of the screen:
        bool targetIsToTheRight = transform.position.x < target.position.x;
        // True when the camera is above the target. The final check in this method uses it that
        // way to cancel vertical motion away from the target.
        bool targetIsAbove =  transform.position.y > target.position.y;
        
        // Getting the screenPosition of the Target on screen:
        // In our case it's in ViewportCoordinates, so it goes from 0 to 1 in X and Y (0, 0 is bottom left, 1, 1 is top right)
        Vector3 screenPosition = cam.WorldToViewportPoint(target.position);
        
        // Setting the position right or left of the target to smooth the follow
        // horizontal follow
        bool TargetIsInBounds(float targetPositionValue, float ratio) => targetPositionValue > 0.5 + (ratio / 2) || targetPositionValue < 0.5 - (ratio / 2);

        // Outside the dead zone the camera copies the target's velocity on that axis, so it keeps
        // pace rather than catching up. It stops once the target is back inside.
        if (TargetIsInBounds(screenPosition.x, xRatioToMove))
            rb.SetVelocityX(target.velocity.x);
        else 
            rb.SetVelocityX(0f);

        // Vertical follow
        
        if (TargetIsInBounds(screenPosition.y, yRatioToMove))
            rb.SetVelocityY(target.velocity.y);
        else 
            rb.SetVelocityY(0f);
        
        // Setting force to stop following if looking away:
        if ((rb.velocity.x > 0 && !targetIsToTheRight) || (rb.velocity.x < 0 && targetIsToTheRight))
            rb.SetVelocityX(0f);
        
        // With the x check above, this drops copied velocity that points away from the target.
        // Example: camera above the target and target moving up gives vy > 0 with targetIsAbove
        // true, so vy becomes 0.
        if ((rb.velocity.y < 0 && !targetIsAbove) || (rb.velocity.y > 0 && targetIsAbove))
            rb.SetVelocityY(0f);

        if (GameManager.Instance.levelManager.loadScenesAdditive)
        {
            ClampToRoomSize(GameManager.Instance.levelManager.actualPlayerRoom.size);
        }
    }
    #endregion

    #region Utility
    /// <summary>
    /// A room's origin is its grid position times the room size minus 2, with y going down. The
    /// minimum is the room's centre, and each doubled axis reaches one room minus 2 further. With
    /// roomsWidth 20 and roomsHeight 12, a 2x1 room at (1, 0) has origin (18, 0), min (28, -6) and
    /// max (46, -6).
    /// </summary>
    private void ClampToRoomSize(RoomSize size)
    {
        LevelManager lvlManager = GameManager.Instance.levelManager;

        Vector3 levelOffsetFromRoom;
        Vector3 minCamBounds;
        Vector3 maxCamBounds;


        switch (size)
        {
            case RoomSize.ROOM_SIZE_1x2:
                levelOffsetFromRoom = new Vector3(
                    lvlManager.actualPlayerRoom.position.x * (lvlManager.roomsWidth - 2),
                    -lvlManager.actualPlayerRoom.position.y * (lvlManager.roomsHeight - 2), 0);
                minCamBounds = new Vector3(levelOffsetFromRoom.x + lvlManager.roomsWidth / 2, levelOffsetFromRoom.y - lvlManager.roomsHeight / 2, 0);
                maxCamBounds = new Vector3(levelOffsetFromRoom.x + lvlManager.roomsWidth / 2, levelOffsetFromRoom.y - lvlManager.roomsHeight * 1.5f + 2, 0);
                transform.position = transform.position.Clamp(minCamBounds, maxCamBounds).WithZ(transform.position.z);
                break;
            case RoomSize.ROOM_SIZE_2x1:
                levelOffsetFromRoom = new Vector3(
                    lvlManager.actualPlayerRoom.position.x * (lvlManager.roomsWidth - 2),
                    -lvlManager.actualPlayerRoom.position.y * (lvlManager.roomsHeight - 2), 0);
                minCamBounds = new Vector3(levelOffsetFromRoom.x + lvlManager.roomsWidth / 2, levelOffsetFromRoom.y - lvlManager.roomsHeight / 2, 0);
                maxCamBounds = new Vector3(levelOffsetFromRoom.x + lvlManager.roomsWidth * 1.5f - 2, levelOffsetFromRoom.y - lvlManager.roomsHeight / 2, 0);
                transform.position = transform.position.Clamp(minCamBounds, maxCamBounds).WithZ(transform.position.z);
                break;
            case RoomSize.ROOM_SIZE_2x2:
                levelOffsetFromRoom = new Vector3(
                    lvlManager.actualPlayerRoom.position.x * (lvlManager.roomsWidth - 2),
                    -lvlManager.actualPlayerRoom.position.y * (lvlManager.roomsHeight - 2), 0);
                minCamBounds = new Vector3(levelOffsetFromRoom.x + lvlManager.roomsWidth / 2, levelOffsetFromRoom.y - lvlManager.roomsHeight / 2, 0);
                maxCamBounds = new Vector3(levelOffsetFromRoom.x + lvlManager.roomsWidth * 1.5f - 2, levelOffsetFromRoom.y - lvlManager.roomsHeight * 1.5f + 2, 0);
                transform.position = transform.position.Clamp(minCamBounds, maxCamBounds).WithZ(transform.position.z);
                break;
            case RoomSize.ROOM_SIZE_1x1:
            // A 1x1 room, and any size not listed, gets min and max at the same point, the room's
            // centre.
            default:
                levelOffsetFromRoom = new Vector3(
                    lvlManager.actualPlayerRoom.position.x * (lvlManager.roomsWidth - 2),
                    -lvlManager.actualPlayerRoom.position.y * (lvlManager.roomsHeight - 2), 0);
                minCamBounds = new Vector3(levelOffsetFromRoom.x + lvlManager.roomsWidth / 2, levelOffsetFromRoom.y - lvlManager.roomsHeight / 2, 0);
                maxCamBounds = new Vector3(levelOffsetFromRoom.x + lvlManager.roomsWidth / 2, levelOffsetFromRoom.y - lvlManager.roomsHeight / 2, 0);
                break;
        }

        // The camera's own z is passed back, so its depth does not take the bounds' z of 0.
        transform.position = transform.position.Clamp(minCamBounds, maxCamBounds).WithZ(transform.position.z);
    }

    /// <summary>
    /// Expects parameters[3] to be a Direction. The offset is opposite to it (LEFT gives +1 on x,
    /// UP gives -1 on y) and is scaled by room size minus 2, so a roomsWidth of 20 moves the camera
    /// 18 units. Any other value leaves the offset zero.
    /// </summary>
    public void ChangeRoom(object[] parameters)
    {
        Vector3 offset = Vector3.zero;
        switch((Direction)parameters[3])
        {
            case Direction.DIRECTION_LEFT:
                offset = new Vector3(1, 0);
                break;
            case Direction.DIRECTION_UP:
                offset = new Vector3(0, -1);
                break;
            case Direction.DIRECTION_RIGHT:
                offset = new Vector3(-1, 0);
                break;
            case Direction.DIRECTION_DOWN:
                offset = new Vector3(0, 1);
                break;
        }

        // Keeps LateUpdate from running FollowTarget and its clamp during the transition, so only
        // the tweens move the camera. It is cleared in the last callback.
        isSmoothingBetweenRooms = true; // Smoothing

        rb.velocity = Vector3.zero;

        LevelManager lvlManager = GameManager.Instance.levelManager;

        EventManager.TriggerEvent(EventName.EVENT_PLAYER_FREEZE, gameObject, true);

        GameManager.Instance.soundManager.PlaySound("Room Change");
        blackFadeObject.DOFade(1, 0.3f).OnComplete(() => 
        {
            // SetRelative makes the move an offset from the current position. At 0.01 s it is in
            // effect a jump, made while the screen is fully black.
            transform.DOMove(new Vector3(offset.x * (lvlManager.roomsWidth - 2f), offset.y * (lvlManager.roomsHeight - 2f), 0), 0.01f)
                .SetRelative()
                .OnComplete(() =>
                {
                    blackFadeObject.DOFade(0, 0.3f);       
                    // ignoreTimeScale lets the unfreeze fire even when the time scale is 0.
                    DOVirtual.DelayedCall(unfreezeDelay, () => EventManager.TriggerEvent(EventName.EVENT_PLAYER_UNFREEZE, gameObject), ignoreTimeScale:true);
                    isSmoothingBetweenRooms = false; // Smoothing
                });
            });
    }
    #endregion

    #region Event Handling
    private void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_CHANGED, ChangeRoom);
    }
    #endregion
}

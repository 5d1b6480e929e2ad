/*
 * Turns the player's collision box touching a door trigger into a room change.
 * OnCollisionWithPlayer raises the room-changed event with the old room, this trigger's room, the
 * direction and the position. It then schedules the door to close a quarter second later, hides
 * the trigger, and spawns a door effect two units back against the door's direction.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class DoorTriggerController : MonoBehaviour
{
    public GameObject doorFx;

    public DoorController myDoor;

    /// <summary>
    /// Static, so one half-second cooldown covers every door trigger: after one fires, no trigger
    /// responds until it expires.
    /// </summary>
    public static float cooldown = 0;

    [NonSerialized]
    public Direction direction;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (cooldown > Time.time)
        {
            return;
        }
        if (collision.collider.gameObject.layer == LayerMask.NameToLayer("CollisionBox") &&
            collision.collider.gameObject.tag == "Player")
        {
            if (collision.collider.gameObject.GetComponent<PlayerCollisionBox>())
            {
                OnCollisionWithPlayer();
            }
        }
    }

    public void OnCollisionWithPlayer()
    {
        RootLevelController myRootLevel = transform.GetRootParent().GetComponent<RootLevelController>();

        // Ignores triggers not under a RootLevelController, and triggers whose room the player is
        // already in.
        if (myRootLevel == null || myRootLevel.thisRoom == GameManager.Instance.levelManager.actualPlayerRoom)
        {
            return;
        }

        cooldown = Time.time + .5f;

        // The door closes 0.25 seconds later through a DOTween delayed call, after this trigger
        // has been hidden.
        DOVirtual.DelayedCall(.25f, () => { myDoor.CloseMe(); });
        
        EventManager.TriggerEvent(EventName.EVENT_GAME_ROOM_CHANGED, gameObject,
            GameManager.Instance.levelManager.actualPlayerRoom, myRootLevel.thisRoom, direction, transform.position);

        gameObject.SetActive(false);
        Vector3 vfxOffset = Vector3.zero;
        float z = 0;
        // Effects for right and left doors are rotated 90 degrees about z.
        switch (direction)
        {
            case Direction.DIRECTION_DOWN:
                vfxOffset = new Vector3(0, 2, 0);
                z = 0;
                break;
            case Direction.DIRECTION_UP:
                vfxOffset = new Vector3(0, -2, 0);
                z = 0;
                break;
            case Direction.DIRECTION_RIGHT:
                vfxOffset = new Vector3(-2, 0, 0);
                z = 90;
                break;
            case Direction.DIRECTION_LEFT:
                vfxOffset = new Vector3(2, 0, 0);
                z = 90;
                break;
        }
        GameObject newInstance = Instantiate(doorFx, transform.position + vfxOffset, Quaternion.Euler(z * Vector3.forward));
    }
}

/*
 * Moves an object along a list of offsets from its start position using DOTween. Start records the
 * starting position, snaps the object to the first point and waits for the room-changed event.
 * When the object's own room becomes active, the listener unsubscribes and GoToNextTarget begins a
 * self-chaining tween: each completed move calls it again, and it uses UpdateTarget to pick the
 * next index. At the end of the path the target either wraps to the first point or walks the list
 * backwards, depending on reverseOnPathEnd.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class FollowPath : MonoBehaviour {

    //The path in this object is percieved relative to its initial position.
    [TabGroup("PathSettings", false, 0)]
    public List<Vector2> path = new List<Vector2>();

    [TabGroup("PathSettings", false, 0)]
    public bool reverseOnPathEnd;

    // Direction and speed
    [TabGroup("SpeedSettings", false, 0)]
    public float speed;

    [TabGroup("SpeedSettings", false, 0)]
    public bool speedRelativeToNextPointDistance;

    [TabGroup("SpeedSettings", false, 0)]
    public Ease easingType;

    [FoldoutGroup("Debug")]
    [ReadOnly]
    int targetIndex;

    [FoldoutGroup("Debug")]
    [ReadOnly]
    bool isPathingReversed;

    Vector3 startingPosition;

    RootLevelController rootController;

    // Use this for initialization
    void Start () {
        // An empty path would make path[0] fail below, so the component removes itself instead.
        if (path.Count == 0)
        {
            Debug.LogError("No path set for FollowPath on object: " + gameObject.name);
            Destroy(this);
            return;
        }
        startingPosition = transform.position;
        transform.position += path[0].WithZ(0);
        isPathingReversed = false;

        rootController = transform.GetRootParent().GetComponent<RootLevelController>();

        EventManager.StartListening(EventName.EVENT_GAME_ROOM_CHANGED, RoomChanged);
    }

    [Button("Add actual point", ButtonSizes.Small)]
    [TabGroup("PathSettings", false, 0)]
    public void AddActualPoint()
    {
        // Prepends a zero offset, which is the object's own starting position, unless the first
        // point already is zero.
        if (path[0] != Vector2.zero)
        {
            path.Insert(0,Vector3.zero);
        }
    }

    public void RoomChanged(object[] parameters)
    {
        // parameters[2] is compared with this object's room; a one-point path has nowhere to go,
        // so it keeps listening and never starts moving.
        if (parameters[2] == rootController.thisRoom && path.Count!=1)
        {
            EventManager.StopListening(EventName.EVENT_GAME_ROOM_CHANGED, RoomChanged);
            GoToNextTarget();
        }
    }

    public void GoToNextTarget()
    {
        UpdateTarget();

        // The default duration ignores distance: with speed 5, every leg takes 2 seconds.
        float timing = 10 / speed;

        if (speedRelativeToNextPointDistance)
        {
            // Duration becomes distance over speed, e.g. 4 units at speed 2 takes 2 seconds.
            timing = Vector2.Distance(transform.position.XY(), startingPosition.XY() + path[targetIndex]) / speed;
        }
        transform.DOMove(startingPosition + path[targetIndex].WithZ(0), timing)
            .SetEase(easingType)
            .OnComplete(GoToNextTarget);
    }

    public void UpdateTarget()
    {
        if (!isPathingReversed)
        {
            
            // For three points, targets run 1,2,1,0,1,... with reverseOnPathEnd and 1,2,0,1,...
            // without it.
            if (targetIndex == path.Count - 1)
            {
                if (reverseOnPathEnd)
                {
                    isPathingReversed = !isPathingReversed;
                    targetIndex--;
                }
                else
                {
                    targetIndex = 0;
                }
            }
            else
            {
                targetIndex++;
            }
        }
        else
        {
            if (targetIndex == 0)
            {
                isPathingReversed = !isPathingReversed;
                targetIndex++;
            }
            else
            {
                targetIndex--;
            }
            
        }
    }

    public void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_CHANGED, RoomChanged);
    }
}

/*
 * Teleports the player in a chosen direction. During the state, the latest stick direction with
 * magnitude at least 0.4 is kept, normalized. On exit the player moves up to OmnislashRange along
 * it, stopping at ground when the target overlaps ground or lies outside the current room. An FX
 * is then spawned along the direction and OmnislashSpecial is rotated to face it.
 */
using UnityEngine;

public class OmnislashState : StateMachineBehaviour
{
    public OmnislashBalance MyBalance;
    public LayerMask GroundLayer;
    public GameObject OmnislashFX;

    public float FXOffset = 1;

    private Vector2 _input;

    private PlayerGlobal _global;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_global == null)
        {
            _global = animator.GetComponent<PlayerGlobal>();
        }
        // Reset on each entry so that no qualifying stick input means no movement.
        _input = Vector2.zero;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Vector2 newInput = new Vector2(animator.GetFloat("Joystick X"), animator.GetFloat("Joystick Y"));

        // Weaker inputs are ignored, so a stick drifting back to centre does not overwrite the
        // chosen direction.
        if(newInput.magnitude >= 0.4)		
        {
            _input = newInput.normalized;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Tests for ground at the target point using a box half the hurtbox's world scale.
        Collider2D result = Physics2D.OverlapBox(animator.transform.position.XY() + _input * MyBalance.OmnislashRange, _global.Hurtbox.transform.lossyScale.XY() / 2, 0, GroundLayer);

        if(result != null)
        {
            // The target is blocked, so the same box is cast along the path. On a hit, the player
            // is placed one unit back from the hit point along the direction. With no hit, the
            // full move is made.
            RaycastHit2D newResult = Physics2D.BoxCast(animator.transform.position.XY(), _global.Hurtbox.transform.lossyScale.XY() / 2, 0, _input, MyBalance.OmnislashRange, GroundLayer);

            if(newResult.collider != null)
            {
                animator.transform.position = newResult.point - _input;
            }
            else
            {
                animator.transform.position += (Vector3)(_input * MyBalance.OmnislashRange);
            }
        }
        else
        {
            // A clear target inside the current room gets the full move. A clear target outside it
            // is cast toward, so ground on the way still stops the player.
            if(InRange(animator.transform.position.XY() + _input * MyBalance.OmnislashRange))
            {
                animator.transform.position += (Vector3)(_input * MyBalance.OmnislashRange);
            }
            else
            {
                RaycastHit2D newResult = Physics2D.BoxCast(animator.transform.position.XY(), _global.Hurtbox.transform.lossyScale.XY() / 2, 0, _input, MyBalance.OmnislashRange, GroundLayer);

                if(newResult.collider != null)
                {
                    animator.transform.position = newResult.point - _input;
                }
                else
                {
                    animator.transform.position += (Vector3)(_input * MyBalance.OmnislashRange);
                }
            }
        }

        // This runs after the move, so a zero direction only affects the FX and the rotation,
        // which then use facing.
        if(_input == Vector2.zero)
        {
            _input = animator.transform.right;
        }

        if(OmnislashFX != null)
        {
            // The FX sits FXOffset units along the direction, rotated from the right axis onto it,
            // and is parented to the Model child.
            GameObject newFX = Instantiate(OmnislashFX, animator.transform.position + FXOffset * (Vector3)_input, Quaternion.FromToRotation(Vector3.right, (Vector3)_input));
            newFX.transform.parent = animator.transform.GetChildWithName("Model");
            
            newFX.GetComponent<FXScript>().CanBeCanceled = true;
        }

        _global.OmnislashSpecial.rotation = Quaternion.FromToRotation(Vector3.right, (Vector3) _input);
    }

    /// <summary>
    /// Tells whether a point lies inside the current player room. Each room cell spans roomsWidth-2
    /// by roomsHeight-2 units. The room's grid position gives its top-left corner, shifted by
    /// (1,-1), and the room extends right and down by its size in cells. Example: widths 20 and
    /// heights 12 with a 2x1 room at (1,2) give cells of (18,10), top corner (19,-21) and bottom
    /// corner (55,-31).
    /// </summary>
    private bool InRange(Vector2 point)
    {
        // An unlisted room size keeps this 1x1 default.
        Vector2 actualRoomSize = Vector2.one;
        switch (GameManager.Instance.levelManager.actualPlayerRoom.size)
        {
            case RoomSize.ROOM_SIZE_1x1:
                actualRoomSize = new Vector2(1, 1);
                break;

            case RoomSize.ROOM_SIZE_1x2:
                actualRoomSize = new Vector2(1, 2);
                break;

            case RoomSize.ROOM_SIZE_2x1:
                actualRoomSize = new Vector2(2, 1);
                break;

            case RoomSize.ROOM_SIZE_2x2:
                actualRoomSize = new Vector2(2, 2);
                break;
        }

        Vector2 usingRoomSize = new Vector2(GameManager.Instance.levelManager.roomsWidth - 2, GameManager.Instance.levelManager.roomsHeight - 2);

        Vector2 topCorner = new Vector2(GameManager.Instance.levelManager.actualPlayerRoom.position.x * usingRoomSize.x, -GameManager.Instance.levelManager.actualPlayerRoom.position.y * usingRoomSize.y) + new Vector2(1,-1);
        Vector2 bottomCorner = topCorner + new Vector2(usingRoomSize.x * actualRoomSize.x, usingRoomSize.y * actualRoomSize.y * -1);

        if(point.x >= topCorner.x && point.y <= topCorner.y && point.x <= bottomCorner.x && point.y >= bottomCorner.y)
        {
            return true;
        }
        return false;
    }
}

/*
 * Moves the player each update along DiveAngle at DiveSpeed, mirrored horizontally by facing. The
 * angle is normalized on entry, and exit leaves the velocity unchanged.
 */
using UnityEngine;

public class DiveState : StateMachineBehaviour
{
    public Vector2 DiveAngle;
    public float DiveSpeed;

    private Vector2 _myAngle;
    private Rigidbody2D _rgbd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_rgbd == null)
        {
            _rgbd = animator.GetComponent<Rigidbody2D>();
        }

        // A zero DiveAngle normalizes to zero, which holds the player still for the whole state.
        _myAngle = DiveAngle.normalized;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _rgbd.velocity = new Vector2(_myAngle.x * animator.transform.right.x, _myAngle.y) * DiveSpeed;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}

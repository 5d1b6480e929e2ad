/*
 * On entry, locks movement and sets horizontal velocity to MyBalance.HorizontalSpeed in the facing
 * direction, optionally zeroing vertical speed. Exit restores movement.
 */
using UnityEngine;

public class MoveDuringState : StateMachineBehaviour
{
    public Balancing MyBalance;

    private Rigidbody2D _rgbd;
    private Transform _door;

    private Vector3 _newVelocity;

    private ContactFilter2D _filter;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_rgbd == null)
        {
            _rgbd = animator.GetComponent<Rigidbody2D>();
            _filter.SetLayerMask(LayerMask.NameToLayer("CollisionBox"));
            _filter.useTriggers = true;
        }

        animator.SetBool("CanMove", false);

        // Current velocity is read first, so vertical speed carries over unless EraseYVelocity is
        // set.
        _newVelocity = _rgbd.velocity;
        _newVelocity.x = MyBalance.HorizontalSpeed * animator.transform.right.x;
        if(MyBalance.EraseYVelocity)
        {
            _newVelocity.y = 0;
        }
        _rgbd.velocity = _newVelocity;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        animator.SetBool("CanMove", true);
    }
}

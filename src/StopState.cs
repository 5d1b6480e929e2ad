/*
 * Caches the Rigidbody2D on entry. On every update in the state, it disables movement and zeroes
 * velocity.
 */
using UnityEngine;

public class StopState : StateMachineBehaviour
{

    private Rigidbody2D _rgbd;

    public override void OnStateEnter(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
            if (_rgbd == null)
            {
                _rgbd = animator.GetComponent<Rigidbody2D>();
            }
         

    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reasserted every frame, so anything that sets CanMove or velocity in between is
        // overridden while the state lasts.
        animator.SetBool("CanMove", false);
        _rgbd.velocity = Vector2.zero;
    }

}

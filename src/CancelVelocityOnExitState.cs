using UnityEngine;

/// <summary>
/// Stops the player's Rigidbody2D when the state ends. The body is fetched on first entry, so exit
/// relies on entry having run before it.
/// </summary>
public class CancelVelocityOnExitState : StateMachineBehaviour
{
    private Rigidbody2D _rgbd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_rgbd == null)
        {
            _rgbd = animator.GetComponent<Rigidbody2D>();
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _rgbd.velocity = Vector2.zero;
    }
}

using UnityEngine;

/// <summary>
/// Sets the player's vertical velocity to JumpForce on entering the state.
/// </summary>
public class JumpBonusState : StateMachineBehaviour
{
    public float JumpForce = 20;
    private Rigidbody2D _rgbd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_rgbd == null)
        {
            _rgbd = animator.gameObject.GetComponent<Rigidbody2D>();
        }

        _rgbd.SetVelocityY(JumpForce);
    }
}

using UnityEngine;

/// <summary>
/// Launches the player toward the orb. The direction to OrbReal is fixed and normalized on entry,
/// and each update reapplies it times Force. The player keeps the same line even if the orb moves.
/// </summary>
public class OrbAttackState : StateMachineBehaviour
{
    private Rigidbody2D _rgbd;
    private PlayerGlobal _global;

    public float Force = 30;

    private Vector2 _direction;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_rgbd == null)
        {
            _rgbd = animator.GetComponent<Rigidbody2D>();
            _global = animator.GetComponent<PlayerGlobal>();
        }

        _direction = _global.OrbReal.transform.position.XY() - animator.transform.position.XY();
        _direction.Normalize();
    }


    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _rgbd.velocity = _direction * Force;
    }
}

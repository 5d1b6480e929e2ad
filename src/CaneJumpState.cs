/*
 * On entry, sets vertical velocity from the height dropped since CaneAttackState recorded
 * FallPointY. The drop is multiplied by JumpIncreaserUnit, then raised to at least MinimumJump in
 * Flat mode or increased by MinimumJump in Additive mode.
 */
using UnityEngine;

public class CaneJumpState : StateMachineBehaviour
{
    private Rigidbody2D _rgbd;
    private PlayerGlobal _global;

    public enum CalculationMethod {Flat, Additive}
    public CalculationMethod Type;

    public float MinimumJump = 10;
    public float JumpIncreaserUnit = 1;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_rgbd == null)
        {
            _rgbd = animator.GetComponent<Rigidbody2D>();
            _global = animator.GetComponent<PlayerGlobal>();
        }

        // Example: a fall from 10 to 4 with unit 1 gives 6. Flat with minimum 10 yields 10, while
        // Additive yields 16.
        float jumpVelocity = (_global.FallPointY - animator.transform.position.y) * JumpIncreaserUnit;
        if(Type == CalculationMethod.Flat && jumpVelocity < MinimumJump)
        {
            jumpVelocity = MinimumJump;
        }
        else if(Type == CalculationMethod.Additive)
        {
            jumpVelocity += MinimumJump;
        }
        
        _rgbd.SetVelocityY(jumpVelocity);
    }
}

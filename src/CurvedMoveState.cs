/*
 * Gives the player a ballistic arc. Entry sets velocity from Impulse, with the horizontal sign
 * taken from facing and, if allowed, the stick. Each update adds Gravity times frame time
 * downward, and can clamp fall speed at CapGravityValue.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class CurvedMoveState : StateMachineBehaviour
{
    public bool canChooseDirection = true;

    public Vector2 Impulse;
    public float Gravity;

    public bool CapGravity;
    [ShowIf("CapGravity", true)]
    public float CapGravityValue = 50;

    private Rigidbody2D _rgbd;

    private int _dir;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_rgbd == null)
        {
            _rgbd = animator.GetComponent<Rigidbody2D>();
        }

        // Facing contributes 0.1, so a stick pushed less than 0.1 the other way keeps the facing
        // direction. Without choice, facing alone decides.
        float horizontalDirection = canChooseDirection ? animator.transform.right.x * 0.1f + animator.GetFloat("Joystick X") : animator.transform.right.x; 

        _dir = horizontalDirection >= 0 ? 1 : -1;

        _rgbd.velocity = new Vector2(_dir * Impulse.x, Impulse.y);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _rgbd.velocity += Vector2.down * Gravity * Time.deltaTime;
        if(CapGravity)
        {
            // For example, with CapGravityValue 50, a vertical speed of -53 after an update is set
            // back to -50.
            if(_rgbd.velocity.y <= -CapGravityValue)
            {
                _rgbd.velocity = _rgbd.velocity.WithY(-CapGravityValue);
            }
        }
    }
}

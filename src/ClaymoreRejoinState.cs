/*
 * Pulls the player toward the claymore's Landmark at the constant speed RejoinVelocity,
 * recomputing the direction every update. ConditionTrigger fires once the player reaches the
 * landmark's height. Exit hides the claymore and stops the player.
 */
using UnityEngine;

public class ClaymoreRejoinState : StateMachineBehaviour
{
    private PlayerClaymore _claymore;
    private Rigidbody2D _rgbd;

    public float RejoinVelocity = 10;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_claymore == null)
        {
            _claymore = animator.GetComponent<PlayerGlobal>().ClaymoreSpecial;
        }
        if(_rgbd == null)
        {
            _rgbd = animator.GetComponent<Rigidbody2D>();
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Normalizing each frame keeps the speed fixed regardless of distance.
        Vector2 directionToGo = _claymore.Landmark.position.XY() - animator.transform.position.XY();
        directionToGo.Normalize();

        _rgbd.velocity = directionToGo * RejoinVelocity;

        // Only height is compared, so the trigger fires even with a horizontal gap left, and it
        // fires on every update until the state changes.
        if(animator.transform.position.y >= _claymore.Landmark.position.y)
        {
            animator.SetTrigger("ConditionTrigger");
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _claymore.gameObject.SetActive(false);
        _rgbd.velocity = Vector2.zero;
    }
}

/*
 * Launches PlayerGlobal's claymore upward. Entry activates the claymore and its collider, sets its
 * vertical velocity and assigns its hitbox data. Exit disables only the collider and stops its
 * motion, leaving the object active.
 */
using UnityEngine;

public class ClaymoreLaunchState : StateMachineBehaviour
{
    public HitboxStruct MyHitbox;

    private PlayerClaymore _claymore;

    public float VerticalVelocity = 10;

    /// <summary>
    /// The local position is captured on first entry and restored on each later entry, so every
    /// launch starts from the same spot.
    /// </summary>
    Vector3 claymorePosition = Vector3.zero;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_claymore == null)
        {
            _claymore = animator.GetComponent<PlayerGlobal>().ClaymoreSpecial;
            claymorePosition = _claymore.transform.localPosition;
        }
        else
        {
            _claymore.transform.localPosition = claymorePosition;
        }

        _claymore.gameObject.SetActive(true);
        _claymore.MyCollider.SetActive(true);

        _claymore.MyRigidbody.velocity = new Vector2(0, VerticalVelocity);

        _claymore.MyHitbox.HitboxProperty = MyHitbox;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _claymore.MyCollider.SetActive(false);
        _claymore.MyRigidbody.velocity = Vector2.zero;
    }

}

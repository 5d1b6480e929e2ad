using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Spawns MyFX on entering the state at an offset mirrored by facing, with the player's rotation.
/// Relative FX either follow the player through FXScript when isTurning is off, or are parented to
/// the Model child so they turn with it. Cancelable FX are flagged so FX-cancel events can remove
/// them. Non-relative FX stay where they spawned.
/// </summary>
public class PlayFXState : StateMachineBehaviour
{
    public GameObject MyFX;
    public Vector3 Offset;

    public bool IsCancelable;

    public bool isRelative = true;
    [ShowIf("isRelative", true)]
    public bool isTurning = true;

    private GameObject _fx;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(MyFX != null)
        {
            // Only the X of Offset is mirrored, so Y and Z stay fixed.
            _fx = Instantiate(MyFX, animator.transform.position + Offset.WithX(Offset.x * animator.transform.right.x), animator.transform.rotation);

            if(isRelative)
            {
                if(!isTurning)
                {
                    FXScript tempScript = _fx.GetComponent<FXScript>();
                    tempScript.followPlayer = true;
                    tempScript.objectToFollow = animator.gameObject.transform;
                }
                else
                {
                _fx.transform.parent = animator.transform.GetChildWithName("Model");
                }
                
            }
            
            if(IsCancelable)
            {
                _fx.GetComponent<FXScript>().CanBeCanceled = true;
            }
        }
        
    }
}

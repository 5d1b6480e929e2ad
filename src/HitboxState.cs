/*
 * Copies each configured hitbox struct onto the player's hitbox at the same index. Entries are
 * tagged PRIMARY for X input, SECONDARY for Y or B input, and OTHERS otherwise. COMBO-tagged
 * entries keep their tag.
 */
using UnityEngine;

public class HitboxState : StateMachineBehaviour
{
    public HitboxStruct[] Hitboxes = new HitboxStruct[1];

    private PlayerHitbox[] _hitboxes;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_hitboxes == null)
        {
            _hitboxes = animator.GetComponent<PlayerGlobal>().Hitboxes;
        }

        AttackFlag att;

        if(animator.GetBool("XAttackInput"))
        {
            att = AttackFlag.PRIMARY;
        }
        else if(animator.GetBool("YAttackInput"))
        {
            att = AttackFlag.SECONDARY;
        }
        else if(animator.GetBool("BAttackInput"))
        {
            att = AttackFlag.SECONDARY;
        }
        else
        {
            att = AttackFlag.OTHERS;
        }

        // Each index must exist in PlayerGlobal.Hitboxes. The tag is written into this behaviour's
        // own array, so it carries over to later entries.
        for (int i = 0; i < Hitboxes.Length; i++)
        {
            if(Hitboxes[i].MyAttack != AttackFlag.COMBO)
            {
                Hitboxes[i].MyAttack = att;
            }
            _hitboxes[i].HitboxProperty = Hitboxes[i];
        }

    }
}

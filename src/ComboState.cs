/*
 * Opens a combo window as an animator state behaviour. On entry it spawns an optional effect under
 * the Model child, sets Combo and sets an end time from the balance combo time plus the upgrade
 * bonus. Each update closes the window once that time passes, and exit removes the effect and
 * stops the combo sound.
 */
using UnityEngine;

public class ComboState : StateMachineBehaviour
{
    public GameObject ComboFX;

    private GlobalBalance MyBalance;
    private RunUpgrades _upgrades;

    private float _comboTime;

    private GameObject _fx;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Balance and upgrades are fetched once per behaviour instance and reused on later
        // entries.
        if (MyBalance == null)
        {
            MyBalance = animator.GetComponent<PlayerGlobal>().PlayerBalance;
            _upgrades = animator.GetComponent<PlayerGlobal>().playerUpgrades;
        }
        
        if(ComboFX != null)
        {
            _fx = Instantiate(ComboFX, animator.transform.position, animator.transform.rotation);
            _fx.transform.parent = animator.transform.GetChildWithName("Model");
        }

        animator.SetBool("Combo", true);
        _comboTime = Time.time + MyBalance.ComboTime + _upgrades.comboBonusTime;
        GameManager.Instance.soundManager.ComboStart();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // While ComboWeapon is Boomerang, the window stays open past its end time.
        if (Time.time >= _comboTime && animator.GetInteger("ComboWeapon") != (int)WeaponAttacks.Boomerang)
        {
            animator.SetInteger("CurrentAttackButton", -1);
            animator.SetBool("Combo", false);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_fx != null)
        {
            Destroy(_fx);
        }

        GameManager.Instance.soundManager.ComboStop();
    }
}

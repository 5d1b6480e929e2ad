/*
 * Throws a bomb when the state ends, with a strength that depends on how long the attack button
 * was held. Entry picks the button from the input flags. Each update adds frame time while Input
 * reports that button down. Exit works out direction and impulse from MyBalance, spawns the Bomb
 * prefab beside the player and initializes it with gravity, impulse, direction, cooldown and
 * button ID.
 */
using UnityEngine;

public class BombLaunchState : StateMachineBehaviour
{
    public BombBalance MyBalance;

    public GameObject Bomb;
    public Vector2 SpawnPoint = new Vector2(2, 0);

    public HitboxStruct BombHitbox;

    /// <summary>
    /// If no attack input flag is set on entry, _ID and _button keep their values from the previous
    /// pass.
    /// </summary>
    private int _dir;
    private int _ID;
    private string _button;

    private float _holdTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _holdTime = 0;

        if(animator.GetBool("XAttackInput"))
        {
            _ID = 0;
            _button = "X Attack";
        }
        else if(animator.GetBool("YAttackInput"))
        {
            _ID = 1;
            _button = "Y Attack";
        }
        else if(animator.GetBool("BAttackInput"))
        {
            _ID = 2;
            _button = "B Attack";
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(Input.GetButton(_button))
        {
            _holdTime += Time.deltaTime;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Facing adds 0.1, so with the stick centred the facing decides, and the stick must pass
        // 0.1 the other way to turn the throw. For example, facing right (1) with stick -0.5 gives
        // -0.4, so the direction is -1.
        _dir = (animator.transform.right.x * 0.1f + animator.GetFloat("Joystick X")) >= 0 ? 1 : -1;

        Vector2 imp = Vector2.zero;
        if (MyBalance.AxisType == AxisRead.NUMERIC)
        {
                // Scans from the last tier down and takes the first whose TimeRequired the hold
                // meets. If no tier is reached, the impulse stays zero.
                for (int i = MyBalance.MyBombNumerics.Length - 1; i >= 0; i--)
                {
                    if(_holdTime >= MyBalance.MyBombNumerics[i].TimeRequired)
                    {
                        imp = MyBalance.MyBombNumerics[i].ImpulseVector.normalized * MyBalance.MyBombNumerics[i].ImpulseForce;
                        break;
                    }
                }
        }
        else if (MyBalance.AxisType == AxisRead.ANALOG)
        {
            // Hold time is clamped to BombMaxHold, so the impulse grows linearly only up to that
            // cap. For example, a hold of 0.5 with an increase of (4,2) adds (2,1) to the base.
            if(_holdTime > MyBalance.BombMaxHold)
            {
                _holdTime = MyBalance.BombMaxHold;
            }

            imp = MyBalance.BombBaseImpulse + _holdTime * MyBalance.BombImpulseIncrease;

        }

        // The spawn X offset mirrors with facing; the Y offset does not.
        GameObject newBomb = Instantiate(Bomb, 
            animator.transform.position + new Vector3(SpawnPoint.x * animator.transform.right.x, SpawnPoint.y, 0), Quaternion.identity);

        PlayerBomb bombScript = newBomb.GetComponent<PlayerBomb>();
        bombScript.Initialize(MyBalance.BombGravity, imp, _dir, MyBalance.BombCooldown, _ID);

        bombScript.MyHitbox.HitboxProperty = BombHitbox;

        
    }
}

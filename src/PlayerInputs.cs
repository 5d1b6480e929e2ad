/*
 * Reads the player's buttons and axes each frame and turns them into the animator's parameters and
 * the player's actions: move and turn, jump or drop through a platform, dash, the X / Y / B attacks,
 * weapon swap at a pickup, talk, pause and the quest window. PlayerPossibilities sets the _can
 * flags; between EVENT_PLAYER_FREEZE and EVENT_PLAYER_UNFREEZE the input does nothing.
 */
using System;
using UnityEngine;

public class PlayerInputs : MonoBehaviour
{
    /// <summary>
    /// NonSerialized keeps these out of Unity's serialization, so each instance starts from these
    /// true initializers. They are a second gate on top of the animator's Can* booleans: a false
    /// flag blocks its input even when the animator allows it.
    /// </summary>
    [NonSerialized] public bool _canPause = true;
    [NonSerialized] public bool _canJump = true;
    [NonSerialized] public bool _canDash = true;
    [NonSerialized] public bool _canSwap = true;
    [NonSerialized] public bool _canXAttack = true;
    [NonSerialized] public bool _canYAttack = true;

    /// <summary>
    /// This class only reads it. While it is non-null, each press of the Talk button calls its
    /// OnButton.
    /// </summary>
    [NonSerialized] public Character TalkTarget;

    private Animator _animator;
    private PlayerGlobal _global;
    private PlayerInventory _inventory;
    /// <summary>
    /// _frozen follows the freeze events, and _paused flips on each Start press.
    /// </summary>
    private bool _frozen;
    private bool _paused;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _global = GetComponent<PlayerGlobal>();
        _inventory = GetComponent<PlayerInventory>();
    }

    void Start()
    {
        EventManager.StartListening(EventName.EVENT_PLAYER_FREEZE, Freeze);
        EventManager.StartListening(EventName.EVENT_PLAYER_UNFREEZE, Unfreeze);
        // Seeds FacingRight from the rotation the player spawns with, because otherwise the
        // animator is only told on a turn.
        _animator.SetBool("FacingRight", transform.right.x > 0);
    }

    void Update()
    {
        // The joystick floats are zeroed on each frozen frame so the animator doesn't keep the
        // last held direction. Returning here also skips the pause button.
        if (_frozen)
        {
            _animator.SetFloat("Joystick X", 0f);
            _animator.SetFloat("Joystick Y", 0f);
            return;
        }

        if (_canPause && Input.GetButtonDown("Start"))
        {
            // Only the unpause path touches Time.timeScale here, setting it back to 1 before it
            // raises EVENT_GAME_UNPAUSED; the pause path only raises its event.
            _paused = !_paused;
            if (_paused)
            {
                EventManager.TriggerEvent(EventName.EVENT_GAME_PAUSED, gameObject, PauseType.PAUSE_MENU);
            }
            else
            {
                Time.timeScale = 1;
                EventManager.TriggerEvent(EventName.EVENT_GAME_UNPAUSED, gameObject);
            }
        }
        // The Start button is read above this return, so it can still unpause.
        if (_paused)
            return;

        float x = Input.GetAxis("Horizontal");
        float y = Input.GetAxis("Vertical");
        _animator.SetFloat("Joystick X", x);
        _animator.SetFloat("Joystick Y", y);

        // Everything reads the facing from transform.right.x, so turning flips the player around Y.
        if (_animator.GetBool("CanTurn") && x != 0 && Mathf.Sign(x) != Mathf.Sign(transform.right.x))
        {
            // Example: x = -0.4 while right.x = 1 gives different signs, so the player turns to
            // 180 and FacingRight becomes false. x == 0 is excluded because Mathf.Sign(0) is 1 and
            // would turn a left-facing player right.
            transform.rotation = Quaternion.Euler(0, x > 0 ? 0 : 180, 0);
            _animator.SetBool("FacingRight", x > 0);
            EventManager.TriggerEvent(EventName.EVENT_PLAYER_TURNED, gameObject);
        }

        if (Input.GetButtonDown("Jump"))
        {
            // Holding down at least halfway over a platform drops through it instead of jumping,
            // and this path ignores _canJump.
            if (y <= -0.5f && OverPlateform())
            {
                _global.FallFromPlateform();
            }
            else if (_canJump && _animator.GetBool("CanJump"))
            {
                _animator.SetBool("JumpInput", true);
            }
        }

        if (Input.GetButtonDown("Dash") && _canDash && _animator.GetBool("CanDash"))
        {
            _animator.SetBool("DashInput", true);
        }

        // The else-if chain lets only one attack start per frame, with X checked first; B has no
        // _can flag.
        if (Input.GetButtonDown("X Attack") && _canXAttack && CanAttackWith(0, "XReload"))
        {
            SetAttackInput("XAttackInput");
        }
        else if (Input.GetButtonDown("Y Attack") && _canYAttack && CanAttackWith(1, "YReload"))
        {
            SetAttackInput("YAttackInput");
        }
        else if (Input.GetButtonDown("B Attack") && CanAttackWith(2, "BReload"))
        {
            SetAttackInput("BAttackInput");
        }

        if (_canSwap && _inventory._collision.currentPickup != null)
        {
            if (Input.GetButtonDown("Swap"))
                _inventory.PickupWeapon(false);
            else if (Input.GetButtonDown("Swap Right"))
                _inventory.PickupWeapon(true);
        }

        if (TalkTarget != null && Input.GetButtonDown("Talk"))
        {
            TalkTarget.OnButton();
        }

        if (Input.GetButtonDown("Quests"))
        {
            EventManager.TriggerEvent(EventName.EVENT_PLAYER_OPEN_QUESTS, gameObject);
        }
        else if (Input.GetButtonUp("Quests"))
        {
            EventManager.TriggerEvent(EventName.EVENT_PLAYER_CLOSE_QUESTS, gameObject);
        }
    }

    private bool CanAttackWith(int slot, string reload)
    {
        // Slots 0, 1 and 2 back the X, Y and B attacks. The Length check keeps a short inventory
        // from being indexed out of range, and a slot holding Open or a nonzero reload counter
        // refuses the attack.
        return _animator.GetBool("CanAttack") && _animator.GetInteger(reload) == 0
            && _inventory.Inventory.Length > slot && _inventory.Inventory[slot] != WeaponsName.Open;
    }

    private void SetAttackInput(string input)
    {
        // All three are written, so the chosen input is true and the other two are cleared.
        _animator.SetBool("XAttackInput", input == "XAttackInput");
        _animator.SetBool("YAttackInput", input == "YAttackInput");
        _animator.SetBool("BAttackInput", input == "BAttackInput");
    }

    private bool OverPlateform()
    {
        // The box sits on Groundcheck with its world scale but a height of 2, so a lossyScale of
        // (1, 1, 1) gives a 1 by 2 box. Any one overlapping collider tagged Plateform is enough.
        foreach (Collider2D coll in Physics2D.OverlapBoxAll(_global.Groundcheck.position, _global.Groundcheck.lossyScale.WithY(2f), 0))
        {
            if (coll.tag == "Plateform")
                return true;
        }
        return false;
    }

    private void Freeze(object[] idgaf)
    {
        _frozen = true;
    }

    private void Unfreeze(object[] idgaf)
    {
        _frozen = false;
    }

    void OnDestroy()
    {
        // Removes the same two handlers that Start added.
        EventManager.StopListening(EventName.EVENT_PLAYER_FREEZE, Freeze);
        EventManager.StopListening(EventName.EVENT_PLAYER_UNFREEZE, Unfreeze);
    }
}

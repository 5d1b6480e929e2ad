/*
 * Waits idle until activated, then rises to a height set from the player's position and afterwards
 * steers toward the player. The phase field holds the state: 0 idle, 1 rising, 2 chasing. Activate
 * moves it from 0 to 1 only once. MovementUpdate, run each physics step unless frozen or canMove
 * is off, handles the later phases.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class StupidBird : Enemy
{
    #region Movement
    [TabGroup("Movement")]
    public float moveSpeed;
    [TabGroup("Movement")]
    public float riseOffset;
    [TabGroup("Movement")]
    public float riseSpeed;
    
    public LayerMask obstacleLayer;
    public int phase;
    #endregion

    Rigidbody2D rb;
    AudioSource _audio;
    [SerializeField, ReadOnly] float riseToAchieve;

    #region Unity Loop
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        _audio = GetComponent<AudioSource>();
    }

    protected override void Start()
    {
        base.Start();
        transform.localRotation = Quaternion.Euler(0, 90, 0);
        phase = 0;
    }

    public override void Activate()
    {
        if (phase < 1)
        {
            phase = 1;
            transform.Rotate(new Vector3(-90,0,0));
            // The target height is captured once, so later player movement does not change where
            // the rise stops.
            riseToAchieve = GameManager.Instance.player.transform.position.y + riseOffset;
            GameManager.Instance.soundManager.PlaySound("Bird Activation",0);
            if (_audio != null) _audio.Play();
        }
        
    }
    
    void FixedUpdate()
    {
        if (isFrozen) return;

        MovementUpdate();
    }
    #endregion

    #region Movement
    [TabGroup("Movement")]
    public float movementDamping = 0.99f;

    [TabGroup("Movement")]
    public bool canMove = true;

    void MovementUpdate()
    {
        if (!canMove) return;
        if (phase == 0) return;
        
        if (phase == 1) // phase montée
        {
            if (transform.position.y > riseToAchieve)
                phase = 2;
            else
            {
                transform.SetRelativePosY(riseSpeed * Time.deltaTime);
            }
        }
        
        // Not an else branch, so the step that finishes the rise also starts chasing.
        if (phase == 2)   // phase chasse
        {
            transform.LookAt(GameManager.Instance.player.transform);
            // Damping plus a fixed push each step caps speed near the push divided by 0.01, i.e.
            // 100 times moveSpeed times the step time at the default 0.99.
            rb.velocity *= movementDamping;
            rb.velocity += transform.forward.XY().normalized * moveSpeed * Time.deltaTime;
        }
        
    }


    #endregion

    
    
}

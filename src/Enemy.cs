using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Enemy class responsible for managing the enemy's health, invincibility, attraction, knockback, freeze and death.
/// </summary>
public class Enemy : MonoBehaviour
{
    #region Inspector
    public EnemyID enemyID;

    [TabGroup("HP")]
    public float maxHP;

    [TabGroup("Invincibility")]
    public float invincibilityCooldown;
    
    [FoldoutGroup("Debug"), ReadOnly]
    private float actualHP;

    [FoldoutGroup("Debug"), ReadOnly]
    private bool isInvincible;

    [FoldoutGroup("Debug"), ReadOnly]
    private float actualInvincibilityCooldown;
    #endregion

    #region Debug Param
    [FoldoutGroup("Debug"), ReadOnly]
    public bool isFrozen;

    private RootLevelController rootController;

    public bool isProjectile;
    #endregion

    public bool canBeAttracted = true;

    #region Monobehaviour Callbacks
    protected virtual void Start()
    {
        actualHP = maxHP;

        // Only enemies that are not invincible and not projectiles count towards the room's enemy count
        if (!isInvincible && !isProjectile)
        {
            rootController = transform.GetRootParent().GetComponent<RootLevelController>();
            if (rootController.enemyCount == 0 && rootController.thisRoom == GameManager.Instance.levelManager.actualPlayerRoom)
            {
                EventManager.TriggerEvent(EventName.EVENT_GAME_ROOM_OCCUPIED, gameObject);
            }
            rootController.enemyCount++;
        }

        EventManager.StartListening(EventName.EVENT_MONSTER_UNFREEZE, UnFreeze);
    }


    // Update is called once per frame
    void Update()
    {
        if(actualInvincibilityCooldown > 0)
        {
            actualInvincibilityCooldown = Mathf.Max(0, actualInvincibilityCooldown - Time.deltaTime);
            if (actualInvincibilityCooldown <= 0)
            {
                isInvincible = false;
            }
        }
    }

    #region Activation
    public virtual void Activate()
    {

    }

    public virtual void Deactivate()
    {

    }
    #endregion
    #endregion

    #region Enemy Status Methods
    /// <summary>
    /// Take damage
    /// </summary>
    /// <param name="dmgAmount">The amount of damage taken</param>
    /// <returns>The amount of damage effectively taken</returns>
    public float TakeDamage(float dmgAmount, WeaponsName weap, AttackFlag attack, bool forceDamage = false)
    {
        // Ignore if invincible or negative dmg input.
        if(isInvincible || dmgAmount < 0)
        {
            if(!forceDamage)
            {
                return 0;
            }
        }
        float previousHP = actualHP;
        actualHP -= Mathf.Max(0, dmgAmount);

        if(actualHP <= 0)
        {
            isInvincible = true;
            OnDeath(weap, attack);
        }
        else
        {
            isInvincible = true;
            actualInvincibilityCooldown = invincibilityCooldown;
        }

        return previousHP - actualHP;
    }

    /// <summary>
    /// Be attracted
    /// </summary>
    /// <param name="targetPosition">The position to be attracted to</param>
    /// <param name="attractForce">The force of the attraction</param>
    public void BeAttracted(Transform targetPosition, float attractForce)
    {
        if (canBeAttracted)
            transform.position += (targetPosition.position - transform.position).normalized * 5 * attractForce * Time.deltaTime;
    }

    /// <summary>
    /// Be knocked back
    /// </summary>
    /// <param name="knockForce">The force of the knockback</param>
    /// <param name="direction">The direction of the knockback</param>
    public void BeKnockedBack(float knockForce, Vector2 direction)
    {
        if (canBeAttracted)
            transform.position += new Vector3(direction.x, direction.y).normalized * 5 * knockForce * Time.deltaTime;
    }

    /// <summary>
    /// Freeze in place.
    /// IDLE
    /// </summary>
    public void Freeze()
    {
        EventManager.TriggerEvent(EventName.EVENT_MONSTER_FREEZE, gameObject, this);
        isFrozen = true;
    }

    public void UnFreeze(object[] idgaf)
    {
        isFrozen = false;
    }
    #endregion

    #region Death
    private void OnDeath(WeaponsName weap, AttackFlag attack)
    {
        if (!isProjectile)
        {
            EventManager.TriggerEvent(EventName.EVENT_MONSTER_DIED, gameObject, enemyID, weap, attack);

        }
        else
        {
            EventManager.TriggerEvent(EventName.EVENT_PROJECTILE_DESTROYED, gameObject, enemyID, weap, attack);
        }

        if (!rootController)
        {
            rootController = transform.GetRootParent().GetComponent<RootLevelController>();
        }

        if (!isProjectile && !GameManager.isQuitting)
        {
            rootController.enemyCount--;
            if (rootController.enemyCount <= 0)
            {
                rootController.enemyCount = 0;
                EventManager.TriggerEvent(EventName.EVENT_GAME_ROOM_CLEARED, gameObject, rootController.thisRoom);
            }
        }

        if (enemyID == EnemyID.ENEMY_DESTROYABLE)
        {
            EventManager.TriggerEvent(EventName.EVENT_QUEST_DESTROYABLE_TAKEN, gameObject);
        }

        

        Destroy(gameObject);
    }
    #endregion

    #region EventHandling
    private void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_MONSTER_UNFREEZE, UnFreeze);
    }
    #endregion
}

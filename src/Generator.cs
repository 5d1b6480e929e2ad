/*
 * Controls a boss generator that stays dormant until ActivateMe makes it attackable. A hit then
 * runs DestroyMe, which marks the generator dead permanently and raises EVENT_BOSS_HIT for
 * BossMaster.
 */
using System;
using UnityEngine;

/// <summary>
/// Gère un générateur durant le combat de boss
/// </summary>
public class Generator : MonoBehaviour
{
    private bool isActive = false;
    [NonSerialized] public bool partAlive = true;
    private Animator _animator;


    private void Start()
    {
        _animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Rend le générateur attaquable
    /// </summary>
    public void ActivateMe()
    {
        // partAlive stops a destroyed generator from reactivating, and isActive keeps repeat calls
        // from raising the activation event again.
        if (!isActive && partAlive)
        {
            isActive = true;
            _animator.SetBool("Activated", true);
            EventManager.TriggerEvent(EventName.EVENT_GENERATOR_ACTIVATED, this.gameObject);
        }
    }

    /// <summary>
    /// Détruit le générateur
    /// </summary>
    public void DestroyMe(WeaponsName weap, AttackFlag attack)
    {
        // Hits on a dormant generator are ignored, so it can only be destroyed after activation
        // and only once.
        if (isActive)
        {
            isActive = false;
            partAlive = false;
            _animator.SetBool("Activated", false);
            EventManager.TriggerEvent(EventName.EVENT_BOSS_HIT, this.gameObject);
        }
    }
}

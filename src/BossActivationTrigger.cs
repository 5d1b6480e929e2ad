/*
 * Sets the boss animator's Activation trigger each time an object tagged Player enters. The
 * animator is read from BossMaster, which assigns it in Awake.
 */
using UnityEngine;

/// <summary>
/// Déclare un trigger d'animation a commencer
/// </summary>
public class BossActivationTrigger : MonoBehaviour
{
    public BossMaster _master;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            _master._animator.SetTrigger("Activation");
        }
    }
}

/*
 * A trigger zone that calls Activate on each listed enemy when the player's collision box enters
 * it, and Deactivate when that box leaves.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Détecte quand le joueur rentre dans sa box collider
/// </summary>

public class DetectionBox : MonoBehaviour
{
    /// <summary>
    /// Boss a activer quand player rentre dans la zone
    /// </summary>
    public List<Enemy> enemiesToActivate;

    private void Awake()
    {

    }



    
    private void Start()
    {

    }


    // detecte quand le joueur entre dans la zone, et active les ennemis dedans
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Only a collider that is both on the CollisionBox layer and tagged Player counts. The
        // component check below also requires a PlayerCollisionBox on that same object.
        if (collider.gameObject.layer == LayerMask.NameToLayer("CollisionBox") && collider.gameObject.tag == "Player")
        {
            if (collider.gameObject.GetComponent<PlayerCollisionBox>())
            {
                foreach(Enemy e in enemiesToActivate)
                {
                    // Unity's null check skips destroyed or unassigned entries instead of
                    // throwing.
                    if (e)
                    {
                        e.Activate();
                    }
                }
            }
        }
    }

    // quand le joueur sort, désactive les ennemis
    private void OnTriggerExit2D(Collider2D collider)
    {
        // Exit uses the same filter as entry, so the deactivation always comes from the same
        // collider that caused the activation.
        if (collider.gameObject.layer == LayerMask.NameToLayer("CollisionBox") && collider.gameObject.tag == "Player")
        {
            if (collider.gameObject.GetComponent<PlayerCollisionBox>())
            {
                foreach (Enemy e in enemiesToActivate)
                {
                    if (e)
                    {
                        e.Deactivate();
                    }
                }
            }
        }
    }
}

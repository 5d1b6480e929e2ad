/*
 * Marks a fired projectile; when a boomerang projectile is destroyed, it raises the boomerang-back
 * event with its object and _ID.
 */
using UnityEngine;

public class PlayerProjectile : MonoBehaviour
{
    [System.NonSerialized] public int _ID;
    [System.NonSerialized] public bool isBoomerang;

    public PlayerHitbox MyHitbox;

    private void OnDestroy()
    {
        if (isBoomerang)
        {
            EventManager.TriggerEvent(EventName.EVENT_WEAPON_BOOMERANG_BACK, gameObject, _ID );
        }
    }
}

/*
 * Lets the player drop through a platform. SetMeOff turns its box collider into a trigger. When
 * the player's collision box leaves that trigger, the collider becomes solid again and the
 * player's root object is unparented.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlateformScript : MonoBehaviour
{
    public bool IsOff;

    BoxCollider2D _myCollider;

    // Use this for initialization
    void Start ()
    {
        // SetMeOff relies on this collider, so it must not be called before Start has run.
        _myCollider = GetComponent<BoxCollider2D>();
    }

    public void SetMeOff()
    {
        _myCollider.isTrigger = true;
        IsOff = true;
    }

    void OnTriggerExit2D(Collider2D collider)
    {

        if (collider.tag == "Player" && collider.gameObject.layer == LayerMask.NameToLayer("CollisionBox"))
        {
            _myCollider.isTrigger = false;
            PlayerCollisionBox theScript = collider.gameObject.GetComponent<PlayerCollisionBox>();
            if (theScript)
            {
                theScript.MyPlayerGlobal.transform.SetParent(null);
            }
            IsOff = false;
        }
        
    }
    
}

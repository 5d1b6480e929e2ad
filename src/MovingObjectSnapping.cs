/*
 * Makes non-weapon objects that land on top of this object children of its parent, so they move
 * with it. They are unparented when contact ends.
 */
using UnityEngine;

public class MovingObjectSnapping : MonoBehaviour
{
    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag != "Weapon")
        {
            // "On top" means the other object's pivot is above this object's upper edge, taken as
            // half its world y scale above its centre.
            if (collision.transform.position.y > transform.position.y + transform.lossyScale.y / 2f)
            {
                collision.gameObject.transform.SetParent(transform.parent);
            }
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.collider.tag != "Weapon")
        {
            collision.gameObject.transform.SetParent(null);
        }
    }


   
}

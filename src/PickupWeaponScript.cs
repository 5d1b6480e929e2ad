/*
 * Holds inspector data for a weapon pickup and destroys the pickup's object when PickedUp is
 * called.
 */
using UnityEngine;


public class PickupWeaponScript : MonoBehaviour
{
    public bool BeginningWeapon;
    public WeaponsName Weapon;
    public GameObject[] RemplacementPickups;
    public bool locked;

    // Use this for initialization
    void Start()
    {

    }

    

    public void PickedUp()
    {
        Destroy(this.gameObject);
    }

}

/*
 * Adds shooting to the inherited walker movement. Starting half a second after Start and then
 * every fireCooldown seconds, Shoot fires one projectile from each canon, pushed along that
 * canon's up direction with an impulse of fireForce.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;


public class ThreeWay : MarioKoopa
{
    #region Attack
    [TabGroup("Attack")]
    [Tooltip("The cooldown between two shots (in seconds)")]
    public float fireCooldown;
    [TabGroup("Attack")]
    [Tooltip("The initial velocity of the projectiles")]
    public float fireForce;
    #endregion
    public GameObject bonePrefab;
    public List<GameObject> canons = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("Shoot", 0.5f, fireCooldown);
    }
    public void Shoot()
    {
        foreach(GameObject canon in canons)
        {
            // Projectiles are parented under the game manager's dynamicObjects container.
            var bone = Instantiate(bonePrefab, canon.transform.position, Quaternion.identity, GameManager.Instance.dynamicObjects);
            bone.GetComponent<Rigidbody2D>().AddForce(canon.transform.up * fireForce,ForceMode2D.Impulse);
        }
    }
}

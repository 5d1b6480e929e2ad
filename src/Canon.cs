/*
 * Fires a projectile along its own right direction every cadence seconds, giving the projectile's
 * Rigidbody2D that unit direction times moveSpeed.
 */
using UnityEngine;

/// <summary>
/// Un cannon qui tire un projectile dans sa direction en continu
/// </summary>
public class Canon : MonoBehaviour
{
    public GameObject projectile;
    [Space]
    /// <summary>
    /// Vitesse de déplacement du projectile
    /// </summary>
    public float moveSpeed;

    /// <summary>
    /// DElai entre deux tirs
    /// </summary>
    public float cadence;
    /// <summary>
    /// Starts at 0, so the first shot fires on the first Update. A cadence of 0 fires every frame.
    /// </summary>
    float _time;


    private void Update()
    {
        if (Time.time >= _time)
        {
            GameObject proj = Instantiate(projectile, transform.position, transform.rotation);
            proj.GetComponent<Rigidbody2D>().velocity = transform.right.XY().normalized * moveSpeed;
            _time = Time.time + cadence;
        }
    }
}

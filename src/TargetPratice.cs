/*
 * Keeps one target instance alive at this spawner. When the current one is destroyed, a
 * replacement appears SpawnCooldown seconds later at the same position and rotation.
 */
using UnityEngine;

public class TargetPratice : MonoBehaviour
{
    public GameObject MyTargetPratice;
    private GameObject CurrentTargetPractice;

    private bool _spawn;
    private float _time;

    public float SpawnCooldown = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        CurrentTargetPractice = Instantiate(MyTargetPratice, transform.position, transform.rotation);
    }

    // Update is called once per frame
    void Update()
    {
        if (_spawn)
        {
            if (Time.time >= _time)
            {
                CurrentTargetPractice = Instantiate(MyTargetPratice, transform.position, transform.rotation);
                _spawn = false;
            }
            
        }
        else if (CurrentTargetPractice == null)
        {
            // Set once per loss, e.g. destroyed at 10 s with cooldown 1 gives a new target on the
            // first frame at or after 11 s.
            _time = Time.time + SpawnCooldown;
            _spawn = true;
        }
    }
}

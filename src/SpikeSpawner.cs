/*
 * Fills this object's width with spike children one world unit apart, centred on its position,
 * using the x scale as the spike count.
 */
using UnityEngine;

public class SpikeSpawner : MonoBehaviour
{
    public GameObject spikePrefab;

    // Start is called before the first frame update
    void Start()
    {
        // An even count puts spikes at half-unit offsets: scale 4 gives ±0.5 and ±1.5.
        if (Mathf.Floor(transform.localScale.x) % 2 == 0)
        {
            for (int i = 0; i < transform.localScale.x / 2; i++)
            {
                var first = Instantiate(spikePrefab, transform.position + new Vector3(i + 0.5f, 0, 0), Quaternion.identity, transform);
                // Inverts the parent's x scale so each spike keeps a world width of one unit.
                first.transform.localScale = new Vector3(1/transform.localScale.x, 1, 1);
                var second = Instantiate(spikePrefab, transform.position + new Vector3(-i -0.5f, 0, 0), Quaternion.identity, transform);
                second.transform.localScale = new Vector3(1/transform.localScale.x, 1, 1);

            }
        }
        else
        {
           // An odd count puts one spike in the centre, then pairs at whole offsets: scale 5 gives
           // 0, ±1 and ±2.
           var center = Instantiate(spikePrefab, transform.position, Quaternion.identity, transform);
           center.transform.localScale = new Vector3(1 / transform.localScale.x, 1, 1);
            for (int i = 1; i < transform.localScale.x / 2; i++)
            {
                var first = Instantiate(spikePrefab, transform.position + new Vector3(i, 0, 0), Quaternion.identity, transform);
                first.transform.localScale = new Vector3(1 / transform.localScale.x, 1, 1);
                var second = Instantiate(spikePrefab, transform.position + new Vector3(-i, 0, 0), Quaternion.identity, transform);
                second.transform.localScale = new Vector3(1 / transform.localScale.x, 1, 1);

            }
        }
    }
}

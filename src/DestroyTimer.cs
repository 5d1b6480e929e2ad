using UnityEngine;

public class DestroyTimer : MonoBehaviour
{
    public float timerUntilDestruction;
    // Update is called once per frame
    void Update()
    {
        timerUntilDestruction -= Time.deltaTime;
        if (timerUntilDestruction <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}

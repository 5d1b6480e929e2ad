using UnityEngine;
using Sirenix.OdinInspector;

public class ProjectileController : MonoBehaviour
{
    [FoldoutGroup("Debug")]
    float actualLifeTime;
    public float lifeTime = 5;

    // Awake is called when the object is instantiated in the scene
    void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        actualLifeTime = lifeTime;
    }

    // Update is called once per frame
    void Update()
    {
        actualLifeTime = actualLifeTime - Time.deltaTime;

        if (actualLifeTime <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Ground") && collider.gameObject.tag != "Plateform" && collider.gameObject.tag != "ProjectileIntangible")
        {
            Destroy(gameObject);
        }
    }
}

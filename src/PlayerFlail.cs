/*
 * Spins a set of flail objects around the player. Update turns this object about Z each frame, and
 * LateUpdate then snaps it onto the player's position so it follows after the player has moved.
 * Upgrade raises an accumulated level that picks which of the four flail children are shown.
 */
using UnityEngine;

public class PlayerFlail : MonoBehaviour
{
    public float rotationSpeed;
    public GameObject[] myFlails;
    private int level;

    private Transform player;

    // Start is called before the first frame update
    void Start()
    {
        player = GameManager.Instance.player.transform;
        if (level == 0)
        {
            myFlails[0].SetActive(false);
            myFlails[1].SetActive(false);
            myFlails[2].SetActive(false);
            myFlails[3].SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        transform.SetRelativeLocalRotationZ(rotationSpeed * Time.deltaTime);
    }

    private void LateUpdate()
    {
        transform.position = player.position;
    }
    
    /// <summary>
    /// Adds lvl to the running level, then shows flails by the total. A total of 0 or below matches
    /// no branch and leaves visibility as it was.
    /// </summary>
    public void Upgrade(int lvl)
    {
        level += lvl;
        if (level == 1)
        {
            myFlails[0].SetActive(true);
            myFlails[1].SetActive(false);
            myFlails[2].SetActive(false);
            myFlails[3].SetActive(false);
        }
        else if(level == 2)
        {
            myFlails[0].SetActive(true);
            myFlails[1].SetActive(true);
            myFlails[2].SetActive(false);
            myFlails[3].SetActive(false);
        }
        else if(level >= 3)
        {
            myFlails[0].SetActive(true);
            myFlails[1].SetActive(false);
            myFlails[2].SetActive(true);
            myFlails[3].SetActive(true);
        }
    }
}

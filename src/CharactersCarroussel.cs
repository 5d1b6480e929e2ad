/*
 * Runs a five-slot horizontal strip of character objects cloned from myCharacters, with the
 * current choice always in slot 2 and _currentItem holding its index in myCharacters. Horizontal
 * input shifts the strip by one slot. The object leaving one edge is destroyed and a new one is
 * cloned for the other edge. Setup then re-tweens every slot to its position and reapplies the
 * lock visuals. Submit stores the centred character in GameManager and opens the difficulty
 * screen, unless the centre is locked. Cancel returns to the main menu.
 */
using DG.Tweening;
using UnityEngine;

public class CharactersCarroussel : MonoBehaviour
{
    /// <summary>
    /// Prefabs in carousel order; each must carry a CharacterItem, and Start needs at least one
    /// entry.
    /// </summary>
    public GameObject[] myCharacters;
    public Vector3 Offset;
    public float swipeCooldown;
    public MainMenuUI myMainMenu;

    public Transform characterFolder;

    /// <summary>
    /// Index into myCharacters of the character shown in slot 2; kept in step with every shift of
    /// _drawnItems.
    /// </summary>
    private int _currentItem;
    /// <summary>
    /// Five slots from far left (0) to far right (4); empty slots stay null.
    /// </summary>
    private GameObject[] _drawnItems;
    /// <summary>
    /// Seconds left before held input may shift the strip again.
    /// </summary>
    private float time;
    /// <summary>
    /// True when the centre slot's unlock condition failed in the last Setup; it blocks Submit.
    /// </summary>
    private bool locked;

    void Start()
    {
        // Fills slots as [len-2], [len-1], [0], [1], [2], leaving side slots empty when there are
        // too few characters so that none is shown twice. For example, 4 characters give null,
        // [3], [0], [1], [2], and 3 characters give null, null, [0], [1], [2].
        _drawnItems = new [] 
        {
            myCharacters.Length >= 5 ? Instantiate(myCharacters[myCharacters.Length - 2]) : null,
            myCharacters.Length >= 4 ? Instantiate(myCharacters[myCharacters.Length - 1]) : null,
            Instantiate(myCharacters[0]),
            myCharacters.Length >= 2 ? Instantiate(myCharacters[1]) : null,
            myCharacters.Length >= 3 ? Instantiate(myCharacters[2]) : null
        };
        Setup();
        // Only the centre gets selectedMaterial at start; the other clones keep whatever material
        // their prefab has.
        CharacterItem item = _drawnItems[2].GetComponent<CharacterItem>();
        item.myRenderer.material = item.selectedMaterial;
    }

    /// <summary>
    /// Parents and tweens every non-null slot to its offset position over swipeCooldown seconds,
    /// and shows the locked visuals for any character whose condition fails.
    /// </summary>
    private void Setup()
    {
        // Cleared first so that only the current centre slot decides the flag.
        locked = false;
        for(int i = 0; i < 5; i++)
        {
            if(_drawnItems[i] != null)
            {
                //Offset
                Vector3 newPos = Vector3.zero;
                // Slot 2 has no case and keeps Vector3.zero, the centre; the left slots mirror
                // Offset on x, and the far slots double it.
                switch(i)
                {
                    case 0:
                        newPos = new Vector3(-Offset.x, Offset.y, Offset.z) * 2;
                        break;
                    case 1:
                        newPos = new Vector3(-Offset.x, Offset.y, Offset.z);
                        break;
                    case 3:
                        newPos = Offset;
                        break;
                    case 4:
                        newPos = Offset * 2;
                        break;
                }
                // Parenting comes before the tween so that DOLocalMove targets are relative to
                // characterFolder.
                _drawnItems[i].transform.SetParent(characterFolder);
                _drawnItems[i].transform.DOLocalMove(newPos, swipeCooldown);
                
                //Lock
                CharacterItem item = _drawnItems[i].GetComponent<CharacterItem>();
                // A failing condition swaps in the locked visual; on the centre slot it also sets
                // locked.
                if(!item.condition.CheckCondition())
                {
                    item.unlocked.SetActive(false);
                    item.locked.SetActive(true);
                    if(i == 2)
                        locked = true;
                }
                
            }
        }
    }

	void Update ()
    {
        // Swipe runs before the Submit check, so a shift and a confirm in the same frame confirm
        // the new centre.
        Swipe();

        if(Input.GetButtonDown("Submit"))
        {
            if(!locked)
            {
                GameManager.Instance.soundManager.PlaySound("Button Submit");
                // Reads the prefab at _currentItem, not the drawn clone; that character must be a
                // key of myMainMenu.charDic, or the dictionary indexer throws.
                PlayerCharacter character = myCharacters[_currentItem].GetComponent<CharacterItem>().myCharacter;
                GameManager.Instance.scoringManager._currentCharacter = character;
                GameManager.Instance.playerToInstantiate = myMainMenu.charDic[character];
                myMainMenu.OpenDifficulty();
            } else {
                GameManager.Instance.soundManager.PlaySound("Button Cancel");
            }
        }

        if(Input.GetButtonDown("Cancel"))
        {
            myMainMenu.OpenMain();
            GameManager.Instance.soundManager.PlaySound("Button Cancel");
        }
	}

    /// <summary>
    /// A horizontal axis within the ±0.2 dead zone resets the timer, so a fresh push moves at once.
    /// Holding the stick repeats the move every swipeCooldown seconds while time counts down by
    /// deltaTime.
    /// </summary>
    private void Swipe()
    {
        if(Input.GetAxis("Horizontal") <= 0.2f && Input.GetAxis("Horizontal") > -0.2f)
        {
            time = 0;
        } else if(time <= 0) {
            if(Input.GetAxis("Horizontal") >= 0.2f)
            {
                //On Swipe vers/la droite
                if(_drawnItems[3] != null)
                {
                    //Repositionnement des objects
                    if(_drawnItems[0] != null)
                        Destroy(_drawnItems[0]);
                    // Each slot takes its right neighbour's object; slot 4 is refilled below.
                    _drawnItems[0] = _drawnItems[1];
                    _drawnItems[1] = _drawnItems[2];
                    _drawnItems[2] = _drawnItems[3];
                    _drawnItems[3] = _drawnItems[4];

                    //Actualisation de l'index
                    _currentItem++;
                    // Wraps the index back to 0 after the last character.
                    if(_currentItem >= myCharacters.Length)
                    {
                        _currentItem = 0;
                    }

                    //Actualisation des couleurs
                    CharacterItem item = _drawnItems[1].GetComponent<CharacterItem>();
                    item.myRenderer.material = item.unSelectedMaterial;
                    item = _drawnItems[2].GetComponent<CharacterItem>();
                    item.myRenderer.material = item.selectedMaterial;

                    //Instantiate nouveau perso
                    if(myCharacters.Length >= 5) 
                    {
                        // With five or more characters, the new slot 4 holds index _currentItem+2
                        // wrapped by subtracting the count. For example, with 6 characters and
                        // _currentItem 5, it clones index 7-6=1.
                        if(_currentItem +2 < myCharacters.Length)
                        {
                            _drawnItems[4] = Instantiate(myCharacters[_currentItem+2]);
                            _drawnItems[4].transform.localPosition = new Vector3(-Offset.x, Offset.y, Offset.z) * 2;
                        } else
                        {
                            _drawnItems[4] = Instantiate(myCharacters[(_currentItem+2)-myCharacters.Length]);
                            _drawnItems[4].transform.localPosition = new Vector3(-Offset.x, Offset.y, Offset.z) * 2;
                        }
                    } else 
                    {
                        // With fewer than five characters the strip does not wrap. Only lastIndex
                        // below 3 is cloned; otherwise slot 4 stays empty. For example, with 3
                        // characters and _currentItem 1, lastIndex is 3, slot 4 becomes null, and
                        // the next right push is refused because slot 3 is empty.
                        int lastIndex = (_currentItem + 2 >= 5 ? _currentItem + 2 - 5 : _currentItem + 2);
                        if(lastIndex < 3)
                        {
                            _drawnItems[4] = Instantiate(myCharacters[lastIndex]);
                            _drawnItems[4].transform.localPosition = new Vector3(-Offset.x, Offset.y, Offset.z) * 2;
                        } else
                        {
                            _drawnItems[4] = null;
                        }
                    }

                    //Setup
                    Setup();
                    GameManager.Instance.soundManager.PlaySound("Button Change");
                    time = swipeCooldown;
                }
            } else
            {
                //OnSwipe vers/la gauche
                if(_drawnItems[1] != null)
                {
                    //Repositionnement des objets
                    if(_drawnItems[4] != null)
                        Destroy(_drawnItems[4]);
                    _drawnItems[4] = _drawnItems[3];
                    _drawnItems[3] = _drawnItems[2];
                    _drawnItems[2] = _drawnItems[1];
                    _drawnItems[1] = _drawnItems[0];

                    //Actualisation de l'index
                    _currentItem--;
                    // Wraps below 0 to the last character.
                    if(_currentItem < 0)
                    {
                        _currentItem = myCharacters.Length-1;
                    }


                    //Actualisation des couleurs
                    CharacterItem item = _drawnItems[3].GetComponent<CharacterItem>();
                    item.myRenderer.material = item.unSelectedMaterial;
                    item = _drawnItems[2].GetComponent<CharacterItem>();
                    item.myRenderer.material = item.selectedMaterial;

                    //Instantiate nouveau perso 
                    if(myCharacters.Length >= 5) 
                    {
                        // The new slot 0 holds index _currentItem-2 wrapped by adding the count.
                        // For example, with 6 characters and _currentItem 1, it clones index
                        // -1+6=5.
                        if(_currentItem - 2 >= 0)
                        {
                            _drawnItems[0] = Instantiate(myCharacters[_currentItem - 2]);
                            _drawnItems[0].transform.localPosition = Offset * 2;
                        } else
                        {
                            _drawnItems[0] = Instantiate(myCharacters[(_currentItem - 2) + myCharacters.Length]);
                            _drawnItems[0].transform.localPosition = Offset * 2;
                        }
                    } else 
                    {
                        // Only lastIndex above 2 is cloned. For example, with 4 characters a left
                        // push from _currentItem 0 gives 3, so lastIndex is 1, slot 0 stays empty
                        // and the next left push is refused.
                        int lastIndex = (_currentItem - 2 < 0 ? _currentItem - 2 + myCharacters.Length : _currentItem - 2);
                        if(lastIndex > 2)
                        {
                            _drawnItems[0] = Instantiate(myCharacters[lastIndex]);
                            _drawnItems[0].transform.localPosition = Offset * 2;
                        } else
                        {
                            _drawnItems[0] = null;
                        }
                    }

                    //Setup
                    Setup();
                    GameManager.Instance.soundManager.PlaySound("Button Change");
                    time = swipeCooldown;
                }
            }
        } else
        {
            // The countdown runs only while input is held and a repeat is pending.
            time -= Time.deltaTime;
        }        
    }
}

/*
 * Decides at Start which difficulty buttons are available. A button is available if it has no
 * condition, or if its condition is completed by the current character, or by any character when
 * disregardCharacter is set. Unavailable buttons play their lockedAnimations. The last available
 * button is selected first. Vertical input cycles through the available ones, tweening selectBar
 * to the chosen button's height. Submit clicks the button, and Cancel returns to character select.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DifficultyScreen : MonoBehaviour
{
    public float swipeCooldown;
    public float selectSpeed;

    [Header("Objects")]
    public DifficultyButton[] difficultyButtons; 
    public Transform selectBar;

    [Header("References")]
    public MainMenuUI myMainMenu;

    //Utils
    private bool ready;
    private int currentSelect;

    private float _time;
    private float fuckingConstant = 440f;
    /// <summary>
    /// Only the available buttons, in inspector order; all navigation indexes this list instead of
    /// difficultyButtons.
    /// </summary>
    private List<DifficultyButton> _usedButtons = new List<DifficultyButton>();

    private void OnEnable()
    {
        ready = false;
    }

    private void Start()
    {
        foreach(DifficultyButton button in difficultyButtons)
        {
            if(button.hasCondition)
            {
                bool completion = false;
                if(!button.disregardCharacter)
                {
                    completion = GameManager.Instance.scoringManager.score.GetCompletion(GameManager.Instance.scoringManager._currentCharacter, button.difficultyCondition);
                } else
                {
                    // Walks every PlayerCharacter value and stops at the first character that has
                    // completed the condition.
                    foreach(int c in System.Enum.GetValues(typeof(PlayerCharacter)))
                    {
                        if(GameManager.Instance.scoringManager.score.GetCompletion((PlayerCharacter)c, button.difficultyCondition))
                        {
                            completion = true;
                            break;
                        }
                    }
                }
                
                if(completion)
                {
                    _usedButtons.Add(button);
                } else {
                    foreach (MenuAnimation item in button.lockedAnimations)
                    {
                        item.Activate();
                    }
                }
            } else 
            {
                _usedButtons.Add(button);
            }
        }

        // Requires at least one available button; the selection starts at the last one in the
        // list.
        _usedButtons[_usedButtons.Count-1].Select(true);
        currentSelect = _usedButtons.Count-1;
        // The bar is placed 0.05 s later, using the same y offset that Swipe uses when tweening
        // it.
        Invoke("SelectBarFuckUp", 0.05f);
    }

    private void SelectBarFuckUp()
    {
        // Sets selectBar's local y to the last available button's local y plus fuckingConstant,
        // matching the start selection.
        selectBar.SetLocalPosY(_usedButtons[_usedButtons.Count-1].transform.localPosition.y + fuckingConstant);
    }

    public void StartUp()
    {
        ready = true;
    }

    void Update ()
    {
		if(ready)
        {
            Swipe();

            if(Input.GetButtonDown("Submit"))
            {
                _usedButtons[currentSelect].Click();
            }
        }

        // Cancel is read even before StartUp has set ready.
        if(Input.GetButtonDown("Cancel"))
        {
            myMainMenu.OpenCharacterSelect();
            GameManager.Instance.soundManager.PlaySound("Button Cancel");
        }
	}

    private void Swipe()
    {
        // Uses the same dead zone and hold-to-repeat scheme as the other menus, wrapping over
        // _usedButtons.
        if(Input.GetAxis("Vertical") <= 0.2f && Input.GetAxis("Vertical") > -0.2f)
        {
            _time = 0;
        } else if(_time <= 0) {
            _usedButtons[currentSelect].UnSelect();
            if(Input.GetAxis("Vertical") <= -0.2f)
            {
                currentSelect = currentSelect < _usedButtons.Count -1 ? currentSelect + 1 : 0;
            } else {
                currentSelect = currentSelect > 0 ? currentSelect - 1 : _usedButtons.Count -1;
            }
            _usedButtons[currentSelect].Select(true);
            _time = swipeCooldown;
            // The bar tweens over selectSpeed seconds to the new button's y plus the same
            // constant.
            selectBar.DOLocalMoveY(_usedButtons[currentSelect].transform.localPosition.y + fuckingConstant, selectSpeed);
        } else
        {
            _time -= Time.deltaTime;
        }        
    }
}

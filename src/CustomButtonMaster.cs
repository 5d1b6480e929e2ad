/*
 * Drives keyboard or gamepad navigation over a vertical list of CustomButtons. OnEnable disables
 * input until StartUp is called. StartUp takes the first button already marked selected as the
 * start point. Vertical input then moves the selection with wrap-around, and Submit clicks the
 * current button.
 */
using UnityEngine;

public class CustomButtonMaster : MonoBehaviour
{
    public float swipeCooldown;

    [Space]
    public CustomButtons[] mainsButtons; 

    //Utils
    private bool ready;
    private int currentSelect;

    private float _time;

    /// <summary>
    /// Each time the object is enabled, input stays off until StartUp is called again.
    /// </summary>
    private void OnEnable()
    {
        ready = false;
    }

    public void StartUp()
    {
        ready = true;
        // If no button is marked selected, currentSelect keeps its previous value, which is 0 on
        // first use.
        for(int i = 0; i < mainsButtons.Length; i++)
        {
            if(mainsButtons[i].selected)
            {
                currentSelect = i;
                break;
            }
        }
    }
    
    void Update ()
    {
		if(ready)
        {
            Swipe();

            if(Input.GetButtonDown("Submit"))
            {
                mainsButtons[currentSelect].Click();
            }
        }
	}

    /// <summary>
    /// Uses the same ±0.2 dead zone and hold-to-repeat timer as the carousel. Down moves to the
    /// next index and wraps from the last to 0; up wraps from 0 to the last.
    /// </summary>
    private void Swipe()
    {
        if(Input.GetAxis("Vertical") <= 0.2f && Input.GetAxis("Vertical") > -0.2f)
        {
            _time = 0;
        } else if(_time <= 0) {
            mainsButtons[currentSelect].UnSelect();
            if(Input.GetAxis("Vertical") <= -0.2f)
            {
                currentSelect = currentSelect < mainsButtons.Length - 1 ? currentSelect + 1 : 0;
            } else {
                currentSelect = currentSelect > 0 ? currentSelect - 1 : mainsButtons.Length - 1;
            }
            mainsButtons[currentSelect].Select(true);
            _time = swipeCooldown;
        } else
        {
            _time -= Time.deltaTime;
        }        
    }
}

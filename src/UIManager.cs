/*
 * Turns global game events into UI state: Start subscribes one handler per event and OnDestroy
 * removes the same eight. Player death plays the defeat music, records the end time from the event
 * and shows the game-over screen. Pausing freezes time and shows the pause menu only for a menu
 * pause. Cutscenes hide and restore a list of objects, inventory events toggle the inventory, and
 * a boss start hides the quest panel.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public GameObject GameOver;
    public GameObject PauseMenu;
    public GameObject[] ToDeactivateForCutscene;
    public GameObject Inventory;
    public GameObject quest;

    void Start()
    {
        EventManager.StartListening(EventName.EVENT_PLAYER_DIED, ActivateGameOver);
        EventManager.StartListening(EventName.EVENT_GAME_PAUSED, GamePaused);
        EventManager.StartListening(EventName.EVENT_GAME_UNPAUSED, GameUnpaused);
        EventManager.StartListening(EventName.EVENT_GAME_CUTSCENE_ON, CutsceneOn);
        EventManager.StartListening(EventName.EVENT_GAME_CUTSCENE_OFF, CutsceneOff);
        EventManager.StartListening(EventName.EVENT_PLAYER_INVENTORY_ON, InventoryOn);
        EventManager.StartListening(EventName.EVENT_PLAYER_INVENTORY_OFF, InventoryOff);
        EventManager.StartListening(EventName.EVENT_BOSS_STARTED, DeactivateQuest);
    }

    void ActivateGameOver(object[] parameters)
    {
        GameManager.Instance.soundManager.PlaySound("Defeat Music", 0);
        // parameters[1] must be a boxed float, or the cast throws.
        GameManager.Instance.gameEndTime = (float)parameters[1];
        GameManager.Instance.menuState = StartMainState.GAMEOVER;
        GameOver.SetActive(true);
    }

    void GamePaused(object[] parameters)
    {
        // Every pause type freezes time, but only PAUSE_MENU shows the menu.
        Time.timeScale = 0;
        PauseType type = (PauseType)parameters[1];
        if (type == PauseType.PAUSE_MENU)
        {
            PauseMenu.SetActive(true);
        }
    }

    void GameUnpaused(object[] idgaf)
    {
        PauseMenu.SetActive(false);
    }

    void CutsceneOn(object[] idgaf)
    {
        // CutsceneOn and CutsceneOff walk the same list, so what one hides the other shows again.
        foreach(GameObject g in ToDeactivateForCutscene)
        {
            g.SetActive(false);
        }
    }
    void CutsceneOff(object[] idgaf)
    {
        foreach (GameObject g in ToDeactivateForCutscene)
        {
            g.SetActive(true);
        }
    }

    void InventoryOn(object[] idgaf)
    {
        Inventory.SetActive(true);
    }

    void InventoryOff(object[] idgaf)
    {
        Inventory.SetActive(false);
    }

    void DeactivateQuest(object[] idgaf)
    {
        // quest may be left unset; the handler then does nothing.
        if (quest != null)
        {
            quest.SetActive(false);
        }
    }

    void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_PLAYER_DIED, ActivateGameOver);
        EventManager.StopListening(EventName.EVENT_GAME_PAUSED, GamePaused);
        EventManager.StopListening(EventName.EVENT_GAME_UNPAUSED, GameUnpaused);
        EventManager.StopListening(EventName.EVENT_GAME_CUTSCENE_ON, CutsceneOn);
        EventManager.StopListening(EventName.EVENT_GAME_CUTSCENE_OFF, CutsceneOff);
        EventManager.StopListening(EventName.EVENT_PLAYER_INVENTORY_ON, InventoryOn);
        EventManager.StopListening(EventName.EVENT_PLAYER_INVENTORY_OFF, InventoryOff);
        EventManager.StopListening(EventName.EVENT_BOSS_STARTED, DeactivateQuest);
    }
}

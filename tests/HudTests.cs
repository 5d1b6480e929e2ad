/*
 * Walks the HUD through its states on a started run: pausing and resuming with Start, hiding the
 * inventory and quest panels during a cutscene, toggling the inventory through the player's
 * possibilities, and hiding the quest panel once the boss battle begins.
 */
using UnityEngine;
using Xunit;

public class HudTests : TestWorld
{
    [Fact]
    public void Hud_PausesHidesForCutscenesTogglesTheInventoryAndHidesQuestsWhenTheBossStarts()
    {
        StartRun();
        UIManager ui = Object.FindObjectOfType<UIManager>();

        Press("Start");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ui.PauseMenu.activeSelf);
        Engine.Frame();
        Press("Start");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ui.PauseMenu.activeSelf);

        EventManager.TriggerEvent(EventName.EVENT_GAME_CUTSCENE_ON, Player);
        Assert.False(ui.Inventory.activeSelf || ui.quest.activeSelf);
        EventManager.TriggerEvent(EventName.EVENT_GAME_CUTSCENE_OFF, Player);
        Assert.True(ui.Inventory.activeSelf && ui.quest.activeSelf);

        var possibilities = Player.GetComponent<PlayerPossibilities>();
        PossibilitiesStruct hidden = possibilities.Possibilities;
        hidden.HideInventory = true;
        possibilities.UpdatePossibilities(hidden);
        Assert.False(ui.Inventory.activeSelf);
        hidden.HideInventory = false;
        possibilities.UpdatePossibilities(hidden);
        Assert.True(ui.Inventory.activeSelf);

        // Putting palier past maxPalier places the quest manager at the boss stage before
        // BossBattle is called.
        Game.questManager.palier = Game.questManager.maxPalier + 1;
        Game.questManager.BossBattle();
        Assert.False(ui.quest.activeSelf);
    }
}

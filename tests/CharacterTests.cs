/*
 * Builds talking characters in a running game and checks the dialogue flow. A trigger touched by
 * the player plays its lines with the HUD panels hidden, Submit steps through them, and the exit
 * action moves on to the next trigger or launches a run. Choices, tutorial zones and the
 * possibilities a zone applies to the player's inputs and inventory are checked the same way. Tap
 * presses a button and runs one frame, so each step sees the result of one input.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterTests : TestWorld
{
    /// <summary>
    /// Every dialogue made here plays Punch, which the first test reads back from the character's
    /// Animator.
    /// </summary>
    static Character.TriggerStruct Talk(DialogueType type, string[] lines, params DialogueActionOnExit[] actions) =>
        new Character.TriggerStruct { Type = type, Dialogues = lines, Animations = new[] { AnimationToPlay.Punch }, ActionsOnExit = actions };

    static void Tap(string button)
    {
        Press(button);
        Engine.Frame();
    }

    // A character with its dialogue text, help popup and a trigger box per interaction, all at one place.
    static Character Npc(Vector3 at, params Character.TriggerStruct[] triggers)
    {
        Character npc = null;
        Engine.Build(() =>
        {
            var go = new GameObject("Npc");
            go.transform.position = at;
            go.AddComponent<Animator>();
            npc = go.AddComponent<Character>();
            npc.MyHelpPopup = Host.Child("Help", go);
            Cinematique talk = npc.MyCinematique = go.AddComponent<Cinematique>();
            (talk.MyCharacter, talk.MyText) = (npc, Host.Child("Dialogue", go).AddComponent<Text>());
            // Each interaction gets its own trigger box tagged Character; its TriggerStruct points
            // at the new CharacterTrigger, which points back at the character.
            for (int i = 0; i < triggers.Length; i++)
            {
                GameObject box = Host.Child("Trigger" + i, go);
                (box.tag, box.AddComponent<BoxCollider2D>().isTrigger) = ("Character", true);
                (triggers[i].Trigger = box.AddComponent<CharacterTrigger>()).MyCharacter = npc;
            }
            npc.MyTriggers = triggers;
        });
        // Hidden before the first frame, so seeing it shown later means the ON_BUTTON trigger
        // turned it on.
        npc.MyHelpPopup.SetActive(false);
        Engine.Frame();
        return npc;
    }

    [Fact]
    public void Character_TouchedByThePlayerPlaysItsDialogueWithTheHudHiddenThenMovesToItsNextTrigger()
    {
        StartRun();
        Character npc = Npc(new Vector3(5, -8, 0),
            Talk(DialogueType.ON_TRIGGER, new[] { "Hello", "Bye" }, DialogueActionOnExit.NEXT_INTERACTION),
            Talk(DialogueType.ON_BUTTON, new[] { "Need help?" }));
        Text text = npc.MyCinematique.MyText;
        UIManager hud = Object.FindObjectOfType<UIManager>();
        // Only the first trigger box is active at the start.
        Assert.False(npc.MyTriggers[1].Trigger.gameObject.activeSelf);

        // Standing on the character plays its ON_TRIGGER dialogue within two frames, with the
        // inventory and quest panels hidden.
        Player.transform.position = npc.transform.position;
        Engine.Frames(2);
        Assert.Equal("Hello", text.text);
        Assert.True(npc.GetComponent<Animator>().GetBool("Punch"));
        Assert.False(hud.Inventory.activeSelf || hud.quest.activeSelf);
        Tap("Submit");
        Assert.Equal("Bye", text.text);
        // Submit past the last line empties the text and brings both panels back; NEXT_INTERACTION
        // has moved on to the second trigger.
        Tap("Submit");
        Assert.Equal("", text.text);
        Assert.True(hud.Inventory.activeSelf && hud.quest.activeSelf);

        // The next trigger waits for Talk and shows its help popup.
        Assert.Equal(DialogueType.ON_BUTTON, npc.MyTriggers[1].Trigger.MyType);
        Engine.Frames(2);
        Assert.True(npc.MyHelpPopup.activeSelf);
        Tap("Talk");
        Assert.Equal("Need help?", text.text);
    }

    [Fact]
    public void Cinematique_LaunchGameStartsARunWithThePlayerPlaced()
    {
        BootMenu();
        Game.playerToInstantiate = Host.PlayerPrefab;
        Character npc = Npc(Vector3.zero, Talk(DialogueType.ON_TRIGGER, new[] { "Ready?" }, DialogueActionOnExit.LAUNCH_GAME));
        // No player exists at the menu, so the trigger is entered directly.
        npc.EnterTrigger();
        Tap("Submit");
        Engine.Frames(20);

        Assert.NotNull(Player);
        // LAUNCH_GAME has started a run, placing the player at x RoomsWidth / 2 and y -RoomsHeight
        // + 6 in the Rooms/Start room.
        Assert.Equal(new Vector3(Host.RoomsWidth / 2, -Host.RoomsHeight + 6, 0), Player.transform.position);
        Assert.Equal("Rooms/Start", Game.levelManager.actualPlayerRoom.scenePath);
    }

    [Fact]
    public void Dialogue_Choices_TutorialZones_AndPossibilities()
    {
        StartRun();
        Cinematique talk = Npc(new Vector3(5, -30, 0)).MyCinematique;
        string[] lines = { "Q", "Yes", "Yes 2", "End" };
        // Sets up the four lines with a choice line and a jump target, then returns the text shown
        // first and after each tapped button, joined by bars; a trailing empty entry is the closed
        // dialogue.
        string Play(int choice, int change, params string[] buttons)
        {
            talk.Setup(lines, new AnimationToPlay[0], choice, change, new DialogueActionOnExit[0]);
            return string.Join("|", new[] { talk.MyText.text }.Concat(buttons.Select(b => { Tap(b); return talk.MyText.text; })));
        }
        // A choice at line 0: Submit carries on, Cancel jumps to line 3; Cancel elsewhere, or with no choice, does nothing.
        Assert.Equal("Q|Yes|Yes 2|End|", Play(0, 3, "Submit", "Submit", "Submit", "Submit"));
        Assert.Equal("Q|End|", Play(0, 3, "Cancel", "Submit"));
        Assert.Equal("Q|Yes|Yes", Play(0, 3, "Submit", "Cancel"));
        Assert.Equal("Q|Yes|Yes", Play(1, 0, "Submit", "Cancel"));

        // A zone shows its panel and applies its possibilities; a tutorial trigger moves on.
        GameObject panel = null;
        Animator tutorial = null;
        Engine.Build(() =>
        {
            var zone = new GameObject("Zone");
            zone.transform.position = new Vector3(5, -8, 0);
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            var activate = zone.AddComponent<ActivateOnTrigger>();
            (activate.ToActive, activate.IsPossibilities) = (panel = Host.Child("Panel", zone), true);
            // The zone allows only jumping and swaps the inventory for Spear and Open, while
            // hiding the HUD inventory.
            activate.Possibilities = new PossibilitiesStruct { CanJump = true, HideInventory = true, OverrideInventory = true, Inventory = new[] { WeaponsName.Spear, WeaponsName.Open } };
            var next = new GameObject("Next room");
            next.transform.position = new Vector3(18, -8, 0);
            next.AddComponent<BoxCollider2D>().isTrigger = true;
            next.AddComponent<TutorialTrigger>().myAnimator = tutorial = next.AddComponent<Animator>();
        });
        panel.SetActive(false);
        UIManager hud = Object.FindObjectOfType<UIManager>();
        var inputs = Player.GetComponent<PlayerInputs>();
        Player.transform.position = new Vector3(5, -8, 0);
        Engine.Frames(2);
        Assert.True(panel.activeSelf);
        // Flags the struct leaves out come out false, so dash and the X attack are locked.
        Assert.Equal((true, false, false), (inputs._canJump, inputs._canDash, inputs._canXAttack));
        Assert.Equal(new[] { WeaponsName.Spear, WeaponsName.Open }, Player.GetComponent<PlayerInventory>().Inventory);
        Assert.False(hud.Inventory.activeSelf);

        // Leaving the zone hides its panel; the tutorial trigger in the next room sets nextRoom on
        // its animator.
        Player.transform.position = new Vector3(18, -8, 0);
        Engine.Frames(2);
        Assert.False(panel.activeSelf);
        Assert.True(tutorial.GetBool("nextRoom"));
        // The balance's possibilities bring dash and the HUD inventory back.
        Player.GetComponent<PlayerPossibilities>().UpdatePossibilities(Host.Balance.Possibilities);
        Assert.True(hud.Inventory.activeSelf && inputs._canDash);
    }
}

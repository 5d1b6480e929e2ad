/*
 * Drives the front-end menus from boot to the end screens: the main menu's typed-out buttons, the
 * character carousel, difficulty selection, game over and victory, and the chained menu animations
 * they use. Input goes in as simulated axes, buttons and keys; results come back from UI texts,
 * selection flags, the sounds recorded on the sound manager and the scores stored in score.dat.
 * Many checks wait simulated seconds first, because buttons ignore input until their text is
 * written and animations start after delays.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests : TestWorld
{
    const PlayerCharacter Basic = PlayerCharacter.basicCharacter_;
    static MainMenuUI Menu => Object.FindObjectOfType<MainMenuUI>();
    /// <summary>
    /// Names of all effect clips played so far, in order; Heard counts one name in this list.
    /// </summary>
    static string[] Fx => Game.soundManager.FXSource.Played.Select(c => c.name).ToArray();
    static string Music => Game.soundManager.BGMSource.Played.Last().name;
    /// <summary>
    /// Reads score.dat anew on each access, so checks see what has been saved rather than the
    /// scoring manager's data in memory.
    /// </summary>
    static ScoreData Saved => SaveManager.LoadData("score.dat", new ScoreData());
    static int Heard(string sound) => Fx.Count(s => s == sound);
    /// <summary>
    /// Transform.Find with a plain name looks only at direct children, so child must sit right
    /// under the screen.
    /// </summary>
    static string TextOf(GameObject screen, string child) => screen.transform.Find(child).GetComponent<Text>().text;

    // Holds an axis for some frames, then lets it go.
    static void Axis(string axis, float value, int frames)
    {
        Engine.SetAxis(axis, value);
        Engine.Frames(frames);
        Engine.SetAxis(axis, 0);
        // The extra frame after release lets the menu see the axis at rest, so a following Axis
        // call starts from a released axis.
        Engine.Frame();
    }

    // Boots, lets the main buttons write themselves and submits PLAY.
    MainMenuUI OpenCharacterSelect(bool useSave = false)
    {
        BootMenu(useSave);
        // Half a second lets the main buttons finish writing, as input before that is ignored.
        Seconds(0.5f);
        Press("Submit");
        Engine.Frame();
        return Menu;
    }

    /// <summary>
    /// The item at local origin is the one in the centre; Single throws if none or several sit
    /// there.
    /// </summary>
    static CharacterItem Centre(MainMenuUI menu) => menu.CharacterSelect.GetComponentsInChildren<CharacterItem>()
        .Single(i => i.transform.localPosition == Vector3.zero);

    /// <summary>
    /// Advances one frame before each read and returns one value per frame.
    /// </summary>
    static float[] Sample(int frames, System.Func<float> read) => Enumerable.Range(0, frames).Select(_ => { Engine.Frame(); return read(); }).ToArray();

    /// <summary>
    /// Minimal UI object: a RectTransform and a Text holding text, then the tested component on the
    /// same object.
    /// </summary>
    static T Ui<T>(string name, string text = "") where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.AddComponent<Text>().text = text;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Adds a 0.1 s colour animation toward color on the target's object, used below as a selected,
    /// unselected or locked effect.
    /// </summary>
    static ChangeColorAnimation Tint(Component target, Color color)
    {
        var tint = target.gameObject.AddComponent<ChangeColorAnimation>();
        tint.color = color;
        tint.duration = 0.1f;
        return tint;
    }

    // ---- job 2 ----

    [Fact]
    public void MainMenu_WritesTheButtonsThenSubmitOpensCharacterSelectAndEscapeQuits()
    {
        BootMenu();
        MainMenuUI menu = Menu;
        Assert.Equal("Menu Music", Music);
        Assert.True(menu.Main.activeSelf);
        Assert.False(menu.CharacterSelect.activeSelf || menu.GameOver.activeSelf || menu.Victory.activeSelf);
        string written = TextOf(menu.Main, "PLAY");
        // Right after boot the PLAY label is only partly written: a non-empty prefix of "> PLAY"
        // shorter than its six characters.
        Assert.True(written.Length is > 0 and < 6 && "> PLAY".StartsWith(written), written);
        Seconds(0.5f);
        Assert.Equal("> PLAY", TextOf(menu.Main, "PLAY"));
        Assert.Equal("QUIT", TextOf(menu.Main, "QUIT"));

        // Setting the selection on the event system is expected to play the change sound once.
        EventSystem.current.SetSelectedGameObject(menu.Main);
        Engine.Frame();
        Assert.Equal(1, Heard("Button Change"));

        Press("Submit");
        Assert.Equal(1, Heard("Button Submit"));
        Assert.False(menu.Main.activeSelf);
        Assert.True(menu.CharacterSelect.activeSelf);

        // Escape on the character select is expected to quit the application.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void MainButtons_WaitForTheWritingThenWrapWithACooldownAndSubmitTheSelected()
    {
        BootMenu();
        MainMenuUI menu = Menu;
        // Input during the writing is ignored, so no change sound plays.
        Axis("Vertical", -1, 2);
        Assert.Equal(0, Heard("Button Change"));
        Seconds(0.5f);

        // Holding down for ten frames moves once, from PLAY to QUIT, and the "> " cursor moves
        // with it.
        Engine.SetAxis("Vertical", -1);
        Engine.Frames(10);
        Assert.Equal("> QUIT", TextOf(menu.Main, "QUIT"));
        Assert.Equal("PLAY", TextOf(menu.Main, "PLAY"));
        Assert.Equal(1, Heard("Button Change"));
        // With the axis still held, 15 more frames bring exactly one more change, wrapping from
        // QUIT back to PLAY, so held input repeats only after a cooldown.
        Axis("Vertical", -1, 15);
        Assert.Equal("> PLAY", TextOf(menu.Main, "PLAY"));
        Assert.Equal(2, Heard("Button Change"));

        // One frame of up wraps from PLAY to QUIT, and Submit there quits.
        Axis("Vertical", 1, 1);
        Assert.Equal("> QUIT", TextOf(menu.Main, "QUIT"));
        Press("Submit");
        Assert.True(Engine.QuitRequested);
    }

    // ---- job 3 ----

    [Fact]
    public void MenuAnimations_StartAfterTheirDelayThenRunTheirChainToTheEnd()
    {
        MoveToAnimation move = null;
        ChangeColorAnimation tint = null;
        RectSizeAnimation size = null;
        DottedLineAnimation line = null;
        PhasingText phase = null;
        int finished = 0;
        Engine.Build(() =>
        {
            move = Ui<MoveToAnimation>("Move");
            move.transform.localPosition = new Vector3(1, 1, 0);
            // After its 0.5 s delay the move goes 10 units right over 0.5 s, from (1, 1) to (11,
            // 1), then starts the four chained animations.
            move.moveTo = new Vector2(10, 0);
            move.duration = 0.5f;
            move.startOnPlay = true;
            move.playDelay = 0.5f;
            tint = Tint(Ui<Text>("Tint"), new Color(1, 0, 0));
            size = Ui<RectSizeAnimation>("Size");
            // Width grows from 0 to 100 over 0.25 s while the height stays 10.
            size.startValue = new Vector2(0, 10);
            size.endValue = new Vector2(100, 10);
            size.duration = 0.25f;
            line = Ui<DottedLineAnimation>("Line");
            // The line steps from 20 to 50 by 10 every 0.05 s: 20, 30, 40, 50.
            line.startValue = 20;
            line.endValue = 50;
            line.tickSpeed = 0.05f;
            line.tickAddition = 10;
            // The phasing text has no settings here and is expected to pulse its alpha between
            // near 0 and near 1.
            phase = Ui<PhasingText>("Phase");
            move.NextAnimations = new MenuAnimation[] { tint, size, line, phase };
            // Counts how often the line reports it is done; the chain must finish it exactly once.
            line.onFinished.AddListener(() => finished++);
        });
        Text phaseText = phase.GetComponent<Text>();

        // At 0.4 s the 0.5 s delay has not run out, so nothing in the chain has changed yet.
        Seconds(0.4f);
        Assert.Equal(new Vector3(1, 1, 0), move.transform.localPosition);
        Assert.Equal(new Vector2(0, 10), size.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(0, phaseText.color.a);
        Assert.Equal(new Color(1, 1, 1), tint.GetComponent<Text>().color);

        // Over these 72 frames the delay ends, the move finishes and the chained animations reach
        // their ends.
        float[] lineHeights = Sample(72, () => line.GetComponent<RectTransform>().sizeDelta.y);
        Assert.Equal(20, lineHeights.Min()); // the line grows from its start value
        Assert.Equal(50, lineHeights.Last());
        Assert.Equal(1, finished);
        Assert.Equal(new Vector3(11, 1, 0), move.transform.localPosition);
        Assert.Equal(new Color(1, 0, 0), tint.GetComponent<Text>().color);
        Assert.Equal(new Vector2(100, 10), size.GetComponent<RectTransform>().sizeDelta);

        // Sixty further frames must see the phasing alpha both below 0.1 and above 0.9.
        float[] alphas = Sample(60, () => phaseText.color.a);
        Assert.True(alphas.Min() < 0.1f && alphas.Max() > 0.9f);
    }

    [Fact]
    public void MenuAnimations_CountToNumbersAndTimesRestartWrittenTextsAndChainDifficultyButtons()
    {
        BootMenu();
        TweenToNumberAnimation number = null, time = null;
        Engine.Build(() =>
        {
            number = Ui<TweenToNumberAnimation>("Number", "1234");
            time = Ui<TweenToNumberAnimation>("Time", "3725.25");
            // At 1000 a second, 1234 is reached after about 1.23 s, so at 0.5 s the text reads
            // about 500.
            number.speed = 1000;
            time.speed = 3000;
            // The time counter reads its target 3725.25 as seconds: 3600 + 120 + 5.25 is 1 h, 2
            // min, 5.25 s, shown as 01:02:05.250.
            number.startOnPlay = time.startOnPlay = time.isTime = true;
        });
        Seconds(0.5f);
        Assert.InRange(int.Parse(number.GetComponent<Text>().text), 400, 600);
        Seconds(1);
        Assert.Equal("1234", number.GetComponent<Text>().text);
        Assert.Equal("01:02:05.250", time.GetComponent<Text>().text);

        // Selected / unselected chains, and a cursor written again from scratch on each selection.
        MainMenuUI menu = Menu;
        DifficultyButton[] buttons = menu.DifficultyScreen.GetComponent<DifficultyScreen>().difficultyButtons;
        WriteGradually cursor = null;
        // The cursor is parented to the third difficulty button and joins only that button's
        // selected chain.
        Engine.Build(() => (cursor = Ui<WriteGradually>("Cursor", "<--")).transform.SetParent(buttons[2].transform));
        // At 0.3 s a character, the three-character cursor takes about 0.9 s to write.
        cursor.charDelay = 0.3f;
        foreach (DifficultyButton b in buttons)
        {
            b.selectedAnimations = new MenuAnimation[] { Tint(b, new Color(1, 1, 0)) };
            b.unselectedAnimations = new MenuAnimation[] { Tint(b, new Color(0.5f, 0.5f, 0.5f)) };
        }
        buttons[2].selectedAnimations = buttons[2].selectedAnimations.Append(cursor).ToArray();
        // Submit on the main menu, then on the character select, opens the difficulty screen,
        // whose title starts writing from its first letter.
        Press("Submit");
        Engine.Frame();
        Press("Submit");
        Text title = menu.DifficultyScreen.transform.Find("Title").GetComponent<Text>();
        Assert.Equal("C", title.text);
        Seconds(0.4f);
        Assert.Equal("CHOOSE A DIFFICULTY", title.text);

        Axis("Vertical", -1, 1); // away from EASY and back while its cursor is still being written
        Axis("Vertical", 1, 1);
        // After 1.2 s the cursor, restarted on reselection, is whole; the third button ends
        // yellow, the first grey after being left, and the untouched second stays white.
        Seconds(1.2f);
        Assert.Equal("<--", cursor.GetComponent<Text>().text);
        Assert.Equal(new Color(1, 1, 0), buttons[2].GetComponent<Text>().color);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), buttons[0].GetComponent<Text>().color);
        Assert.Equal(new Color(1, 1, 1), buttons[1].GetComponent<Text>().color);

        // Cancel then Submit reopens the screen, and the title is written again from "C".
        Press("Cancel");
        Press("Submit");
        Assert.Equal("C", title.text);
        Press("Cancel"); // closed while writing: the whole title comes back and is written whole again
        Assert.Equal("CHOOSE A DIFFICULTY", title.text);
        Press("Submit");
        Seconds(0.5f);
        Assert.Equal("CHOOSE A DIFFICULTY", title.text);
    }

    // ---- job 4 ----

    [Fact]
    public void CharacterSelect_SwipesToTheThirdCharacterAndSubmitPicksItThenOpensDifficulty()
    {
        MainMenuUI menu = OpenCharacterSelect();
        Assert.Equal(Basic, Centre(menu).myCharacter);
        Assert.All(menu.CharacterSelect.GetComponentsInChildren<CharacterItem>(), i => Assert.False(i.locked.activeSelf));

        // Holding right for 25 frames, then half a second to settle, brings the quick character to
        // the centre with its selected material.
        Axis("Horizontal", 1, 25);
        Seconds(0.5f);
        CharacterItem quick = Centre(menu);
        Assert.Equal(PlayerCharacter.quickCharacter_, quick.myCharacter);
        Assert.Same(quick.selectedMaterial, quick.myRenderer.material);
        // Items sit three units apart, so the jumping character now lies one slot left of centre.
        Assert.Equal(new Vector3(-3, 0, 0), menu.CharacterSelect.GetComponentsInChildren<CharacterItem>()
            .Single(i => i.myCharacter == PlayerCharacter.jumpingCharacter_).transform.localPosition);

        // Submitting stores the character in the scoring manager, sets the player prefab to spawn
        // and moves on to the difficulty screen.
        Press("Submit");
        Assert.Equal(PlayerCharacter.quickCharacter_, Game.scoringManager._currentCharacter);
        Assert.Same(Host.PlayerPrefab, Game.playerToInstantiate);
        Assert.False(menu.CharacterSelect.activeSelf);
        Assert.True(menu.DifficultyScreen.activeSelf);
    }

    [Fact]
    public void CharacterSelect_WithSixCharactersShowsTheLastLeftOfTheFirstAndSubmitPicksIt()
    {
        BootMenu();
        var carousel = Menu.CharacterSelect.GetComponent<CharactersCarroussel>();
        // Doubling the three characters gives six, and the carousel wraps: one step left from the
        // first shows the sixth, a copy of the quick character.
        carousel.myCharacters = carousel.myCharacters.Concat(carousel.myCharacters).ToArray();
        Seconds(0.5f);
        Press("Submit");
        Axis("Horizontal", -1, 1);
        Seconds(0.5f);
        Assert.Equal(PlayerCharacter.quickCharacter_, Centre(Menu).myCharacter);
        Press("Submit");
        Assert.Equal(PlayerCharacter.quickCharacter_, Game.scoringManager._currentCharacter);
    }

    [Fact]
    public void CharacterSelect_StopsAtBothEndsWithThreeCharactersAndCancelGoesBack()
    {
        MainMenuUI menu = OpenCharacterSelect();
        // With three characters there is no wrap, so pushing left from the first plays no change
        // sound.
        Axis("Horizontal", -1, 30);
        Assert.Equal(0, Heard("Button Change"));
        // Sixty frames of right move two steps before stopping at the end, and sixty of left move
        // two back, so four change sounds in all.
        Axis("Horizontal", 1, 60);
        Assert.Equal(2, Heard("Button Change"));
        Seconds(0.5f);
        Assert.Equal(PlayerCharacter.quickCharacter_, Centre(menu).myCharacter);
        Axis("Horizontal", -1, 60);
        Assert.Equal(4, Heard("Button Change"));
        Seconds(0.5f);
        Assert.Equal(Basic, Centre(menu).myCharacter);
        Assert.Equal(3, menu.CharacterSelect.GetComponentsInChildren<CharacterItem>().Length);

        Press("Cancel");
        Assert.Equal(1, Heard("Button Cancel"));
        Assert.True(menu.Main.activeSelf);
        Assert.False(menu.CharacterSelect.activeSelf);
    }

    [Fact]
    public void CharacterSelect_LocksACharacterUntilItsFlaggedScoreIsReached()
    {
        MainMenuUI menu = OpenCharacterSelect(useSave: true);
        CharacterItem[] items = menu.CharacterSelect.GetComponentsInChildren<CharacterItem>();
        // With the saved scores loaded, the second and third characters start locked.
        Assert.Equal(new[] { false, true, true }, items.Select(i => i.locked.activeSelf));

        // Submitting on a locked character plays the cancel sound, stays on the screen and keeps
        // the basic character.
        Axis("Horizontal", 1, 1);
        Press("Submit");
        Assert.Equal(1, Heard("Button Cancel"));
        Assert.True(menu.CharacterSelect.activeSelf);
        Assert.Equal(Basic, Game.scoringManager._currentCharacter);

        // Each item's unlock condition: a jumping score of 5000 on medium does not open the
        // second, a basic score of 1000 on easy does, and the third stays shut.
        ScoreCondition[] conditions = menu.CharacterSelect.GetComponent<CharactersCarroussel>().myCharacters
            .Select(c => c.GetComponent<CharacterItem>().condition).ToArray();
        ScoreData score = Game.scoringManager.score;
        score.AddScore(PlayerCharacter.jumpingCharacter_, Difficulty.MEDIUM, 5000, 60);
        Assert.False(conditions[1].CheckCondition());
        score.AddScore(Basic, Difficulty.EASY, 1000, 60);
        Assert.True(conditions[0].CheckCondition() && conditions[1].CheckCondition());
        Assert.False(conditions[2].CheckCondition());
    }

    // ---- job 5 ----

    [Fact]
    public void DifficultySelect_SelectsTheLastMovesTheBarAndSubmitStartsTheRun()
    {
        MainMenuUI menu = OpenCharacterSelect();
        Press("Submit");
        Seconds(0.5f);
        var screen = menu.DifficultyScreen.GetComponent<DifficultyScreen>();
        // The screen opens on the third button with the select bar at y 240.
        Assert.True(screen.difficultyButtons[2].selected);
        Assert.Equal(240, screen.selectBar.localPosition.y, 3);

        // Down from the last button wraps to the first, whose bar position is 440.
        Axis("Vertical", -1, 1);
        Seconds(0.5f);
        Assert.True(screen.difficultyButtons[0].selected);
        Assert.Equal(440, screen.selectBar.localPosition.y, 3);

        // The first button is HARD; submitting it sets the difficulty and three quest tiers, keeps
        // doors locked, switches music and loads mainStructure with a player.
        Press("Submit");
        Engine.Frames(20);
        Assert.Equal(Difficulty.HARD, Game.scoringManager._currentDifficulty);
        Assert.Equal((int)Difficulty.HARD, Game.actualDifficulty);
        Assert.Equal(3, Game.questManager.maxPalier);
        Assert.False(Game.levelManager.unlockDoors);
        Assert.Equal("Game Music", Music);
        Assert.Contains("mainStructure", Engine.LoadedScenes().Select(s => s.name));
        Assert.NotNull(Player);
    }

    [Fact]
    public void DifficultySelect_TutorialDefaultsToItsDifficultyAndBossUnlocksTheDoors()
    {
        BootMenu();
        Game.playerToInstantiate = Host.PlayerPrefab;
        // Tutorial starts a run directly at its own difficulty with one quest tier; the player
        // prefab is set first because no character was picked.
        Menu.Tutorial("none");
        Engine.Frames(20);
        Assert.Equal(Difficulty.TUTORIAL, Game.scoringManager._currentDifficulty);
        Assert.Equal(1, Game.questManager.maxPalier);
        Assert.False(Game.levelManager.unlockDoors);
        Assert.Equal("Game Music", Music);

        Game.BackToMainMenu();
        Engine.Frames(2);
        // The boss entry starts a run with the doors unlocked.
        Menu.Boss();
        Engine.Frames(20);
        Assert.True(Game.levelManager.unlockDoors);
    }

    [Fact]
    public void DifficultySelect_UnlocksByTheCurrentCharactersCompletionOrAnyWithDisregardCharacter()
    {
        MainMenuUI menu = OpenCharacterSelect(useSave: true);
        // The current character is basic and has cleared nothing, while jumping has cleared easy
        // and medium; only the first button ignores which character cleared them.
        Game.scoringManager.score.SetCompletion(PlayerCharacter.jumpingCharacter_, Difficulty.EASY);
        Game.scoringManager.score.SetCompletion(PlayerCharacter.jumpingCharacter_, Difficulty.MEDIUM);
        DifficultyButton[] buttons = menu.DifficultyScreen.GetComponent<DifficultyScreen>().difficultyButtons;
        buttons[0].disregardCharacter = true;
        foreach (DifficultyButton b in buttons)
            b.lockedAnimations = new MenuAnimation[] { Tint(b, new Color(0.5f, 0.5f, 0.5f)) };

        Press("Submit");
        Seconds(0.5f);
        // Red 0.5 means the grey locked tint ran, so only the middle button is locked.
        Assert.Equal(new[] { 1f, 0.5f, 1f }, buttons.Select(b => b.GetComponent<Text>().color.r));
        Assert.True(buttons[2].selected);
        // Navigation skips the locked middle button both ways and wraps at the ends.
        Axis("Vertical", -1, 1);
        Assert.True(buttons[0].selected);
        Axis("Vertical", -1, 1);
        Assert.True(buttons[2].selected);
        Axis("Vertical", 1, 1);
        Assert.True(buttons[0].selected);
        Assert.False(buttons[1].selected);

        Press("Cancel");
        Assert.True(menu.CharacterSelect.activeSelf);
        Assert.Equal(1, Heard("Button Cancel"));
    }

    // ---- job 6 ----

    [Fact]
    public void GameOver_DeathShowsItThenTheMenuStoresTheRunAndSubmitReturnsToMain()
    {
        StartRun(useSave: true);
        // Three hurt events are enough to end the run and open the game over.
        for (int i = 0; i < 3; i++)
            EventManager.TriggerEvent(EventName.EVENT_PLAYER_HURT, Player);
        Assert.True(Object.FindObjectOfType<UIManager>().GameOver.activeSelf);
        Assert.Equal(StartMainState.GAMEOVER, Game.menuState);
        Assert.Equal("Defeat Music", Music);
        // The run's end time is under a second of game time and later appears as the Time text.
        float runTime = Game.gameEndTime;
        Assert.InRange(runTime, 0.1f, 1f);

        Seconds(0.5f);
        Press("Submit");  // the game over's button, once written
        Engine.Frames(2);
        MainMenuUI menu = Menu;
        Assert.True(menu.GameOver.activeSelf);
        Assert.False(menu.Main.activeSelf);
        Assert.Equal(StartMainState.MAIN, Game.menuState);
        // The menu shows a score of 1000, the exact run time and no quests, and the save holds
        // 1000 for basic on easy without a completion.
        Assert.Equal("1000", TextOf(menu.GameOver, "Score"));
        Assert.Equal(runTime.ToString(), TextOf(menu.GameOver, "Time"));
        Assert.Equal("0", TextOf(menu.GameOver, "Quest"));
        Assert.Equal(1000, Saved.GetScore(Basic, Difficulty.EASY));
        Assert.False(Saved.GetCompletion(Basic, Difficulty.EASY));
        Assert.NotEmpty(SaveManager.LoadData("map.dat", new MapData()).discoveredRooms);

        // Submit right after the screen opens is ignored until its button is written; half a
        // second later it returns to the main menu with the cancel sound.
        Press("Submit");
        Assert.True(menu.GameOver.activeSelf);
        Seconds(0.5f);
        Press("Submit");
        Assert.False(menu.GameOver.activeSelf);
        Assert.True(menu.Main.activeSelf);
        Assert.Equal("Menu Music", Music);
        Assert.Equal(1, Heard("Button Cancel"));
    }

    [Fact]
    public void Victory_BossDeathOpensTheVictoryScreenWithTheRunStats()
    {
        StartRun("MEDIUM", useSave: true);
        // One kill and one hurt before the boss dies give Enemies and Damage counts of 1.
        EventManager.TriggerEvent(EventName.EVENT_MONSTER_DIED, Player, EnemyID.ENEMY_KOOPA, WeaponsName.Sword, AttackFlag.PRIMARY);
        EventManager.TriggerEvent(EventName.EVENT_PLAYER_HURT, Player);
        BossMaster boss = null;
        Engine.Build(() =>
        {
            var go = new GameObject("Boss");
            go.AddComponent<Animator>();
            boss = go.AddComponent<BossMaster>();
            boss.myGenerators = new[] { new BossMaster.GenStruct { myGens = new Generator[0] } };
        });
        boss.BossDeath();
        Engine.Frames(2);

        MainMenuUI menu = Menu;
        Assert.True(menu.Victory.activeSelf);
        Assert.False(menu.Main.activeSelf || menu.GameOver.activeSelf);
        Assert.Equal("Victory Music", Music);
        Assert.Equal("4100", TextOf(menu.Victory, "Score")); // kill 50 x 2 + boss 1500 x 2 + rank S 1000
        Assert.Equal("1", TextOf(menu.Victory, "Enemies"));
        Assert.Equal("1", TextOf(menu.Victory, "Damage"));
        // The label starts with a single backslash; the C# literal escapes it as two.
        Assert.Equal("\\MEDIUM", TextOf(menu.Victory, "Difficulty"));
        Assert.Equal("S(+1000)", TextOf(menu.Victory, "Rank"));
        Assert.True(Saved.GetCompletion(Basic, Difficulty.MEDIUM));
    }

    [Fact]
    public void EndScreens_RankTheRunTimeKeepTheBetterScoreAndShowStoredOrBestScores()
    {
        BootMenu(useSave: true);
        Game.playerToInstantiate = Host.PlayerPrefab;
        // Plays one run at a difficulty, ends it through the player-died event with the given
        // time, and returns the score shown on the game over screen.
        string Run(string difficulty, float time)
        {
            Menu.Play(difficulty);
            Engine.Frames(20);
            EventManager.TriggerEvent(EventName.EVENT_PLAYER_DIED, Player, time);
            Game.BackToMainMenu();
            Engine.Frames(2);
            return TextOf(Menu.GameOver, "Score");
        }

        Assert.Equal("500", Run("EASY", 700));   // rank A
        // The first stored run keeps its time, 700.
        Assert.Equal(700, Saved.GetTime(Basic, Difficulty.EASY));
        Assert.Equal("1000", Run("EASY", 300));  // rank S: a better score replaces score and time
        Assert.Equal("1000", Run("EASY", 600));  // S up to its limit; an equal score keeps the shorter time
        Assert.Equal("0", Run("EASY", 1300));    // rank B: a lower score is not stored
        Assert.Equal(1000, Saved.GetScore(Basic, Difficulty.EASY));
        Assert.Equal(300, Saved.GetTime(Basic, Difficulty.EASY));

        // Medium keeps a score of its own, while the character's best and the overall best stay at
        // easy's 1000.
        Assert.Equal("500", Run("MEDIUM", 700));
        Assert.Equal(500, Saved.GetScore(Basic, Difficulty.MEDIUM));
        Assert.Equal(1000, Saved.GetBestScore(Basic));
        Assert.Equal(1000, Saved.BestScore);

        GetScoreText stored = null, best = null;
        Engine.Build(() =>
        {
            // One text shows the current character's medium score, the other the best score in the
            // save.
            stored = Ui<GetScoreText>("Stored");
            stored.useCurrentCharacter = true;
            stored.myDifficulty = Difficulty.MEDIUM;
            best = Ui<GetScoreText>("Best");
            best.bestScore = true;
        });
        // One frame lets both texts fill in.
        Engine.Frame();
        Assert.Equal("500", stored.GetComponent<Text>().text);
        Assert.Equal("1000", best.GetComponent<Text>().text);
    }
}

// The start example's host part: what the engine and the editor would give the game. It creates
// the assets the scenes point at, registers the code that builds each scene the game loads, and
// the object that lives across scenes; then the game's own classes take over. Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Room size in world units, passed to LevelManager and used by BuildRoom to place doors: with
    /// 24 by 14, a right door sits at x = 23, y = -7.
    /// </summary>
    public const float RoomsWidth = 24f, RoomsHeight = 14f;

    /// <summary>
    /// These are static so the scene builders, which run later when their scene loads, can reach
    /// what CreateAssets made. Boot fills them before it registers any scene.
    /// </summary>
    public static MapLayout Layout;
    public static GlobalBalance Balance;
    public static QuestTree Quests;
    public static GameObject PlayerPrefab;
    public static GameManager Game;

    /// <summary>
    /// CharacterItemPrefab turns each position in this array into an unlock score: 0, 1000 and
    /// 2000.
    /// </summary>
    static readonly PlayerCharacter[] Characters = { PlayerCharacter.basicCharacter_, PlayerCharacter.jumpingCharacter_, PlayerCharacter.quickCharacter_ };

    /// <summary>Creates the assets, registers the scenes, makes the GameManager and loads the main menu.</summary>
    public static GameManager Boot(string saveFolder, bool useSave = true)
    {
        // Set first so that everything built after it sees the given save folder.
        Engine.PersistentDataPath = saveFolder;
        // Must run before the registrations, because the loop reads Layout.sceneNodes and the
        // builders use PlayerPrefab, Balance and Quests.
        CreateAssets();
        Engine.RegisterScene("mainMenu", BuildMainMenu);
        Engine.RegisterScene("mainStructure", BuildMainStructure);
        foreach (MapRoom room in Layout.sceneNodes)
        {
            // Each lambda gets its own room through this local copy, so every registered path
            // builds its own room.
            MapRoom r = room;
            Engine.RegisterScene(room.scenePath, () => BuildRoom(r));
        }
        // Game is assigned inside the callback, and Boot returns it after the main menu load
        // below.
        Engine.Build(() => Game = BuildGameManager(useSave));
        UnityEngine.SceneManagement.SceneManager.LoadScene("mainMenu");
        return Game;
    }

    // ---- assets --------------------------------------------------------------------------

    static void CreateAssets()
    {
        Layout = ScriptableObject.CreateInstance<MapLayout>();
        // Grid positions have x growing right and y growing down, as BuildRoom reads them. Start
        // at (0, 0) has East to its right and South one row below, so it gets two doors, while
        // East and South get one each.
        Layout.sceneNodes = new List<MapRoom>
        {
            new MapRoom("Rooms/Start", new Vector2(0, 0), true, RoomSize.ROOM_SIZE_1x1),
            new MapRoom("Rooms/East", new Vector2(1, 0), false, RoomSize.ROOM_SIZE_1x1),
            new MapRoom("Rooms/South", new Vector2(0, 1), false, RoomSize.ROOM_SIZE_1x1),
        };

        var dummy = ScriptableObject.CreateInstance<DummyUpgrade>();
        dummy.name = "Nothing";
        var life = ScriptableObject.CreateInstance<AddLifeUpgrade>();
        life.name = "Extra life";
        Quests = ScriptableObject.CreateInstance<QuestTree>();
        var kill = ScriptableObject.CreateInstance<KillQuest>();
        kill.name = "Hunter";
        kill.text = "Kill 3 enemies";
        kill.amount = 3;
        // ~0 sets every bit of the flag value, so the kill quest counts any attack flag.
        kill.attackType = (AttackFlag)~0;
        var clear = ScriptableObject.CreateInstance<JanitorQuest>();
        clear.name = "Janitor";
        clear.text = "Clear 2 rooms";
        clear.amount = 2;
        var armory = ScriptableObject.CreateInstance<ArmoryQuest>();
        armory.name = "Collector";
        armory.text = "Pick up a weapon";
        armory.amount = 1;
        // All three quests share the same reward array and default reward objects, and each can be
        // repeated.
        foreach (Quest q in new Quest[] { kill, clear, armory })
        {
            q.possibleRewards = new UpgradeObject[] { life };
            q.defaultReward = dummy;
            q.canBeRepeated = true;
        }
        Quests.fillerQuests = new Quest[] { kill, clear, armory };
        // An empty levels array leaves only the filler quests.
        Quests.levels = new QuestLevel[0];

        Balance = ScriptableObject.CreateInstance<GlobalBalance>();
        Balance.Health = 3;
        // Slot 0 holds the sword and the others hold Open, so at the start PlayerInputs accepts
        // the X attack and refuses Y and B.
        Balance.Inventory = new[] { WeaponsName.Sword, WeaponsName.Open, WeaponsName.Open };
        Balance.MyQuests = Quests;
        Balance.multiplier = 1;
        Balance.Possibilities = new PossibilitiesStruct
        {
            CanPause = true, CanJump = true, CanDash = true, CanSwap = true, CanXAttack = true, CanYAttack = true,
            Inventory = new WeaponsName[0]
        };

        // Built last, because the prefab takes the Balance made just above.
        PlayerPrefab = BuildPlayerPrefab();
    }

    static GameObject BuildPlayerPrefab()
    {
        GameObject player = Engine.Prefab("Player");
        player.tag = "Player";
        var global = player.AddComponent<PlayerGlobal>();
        var inventory = player.AddComponent<PlayerInventory>();
        player.AddComponent<PlayerInputs>();
        player.AddComponent<PlayerPossibilities>();
        var animator = player.AddComponent<Animator>();
        var body = player.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        // Seeds the animator booleans that PlayerInputs checks before turning, jumping, dashing
        // and attacking.
        foreach (string p in new[] { "CanMove", "CanTurn", "CanJump", "CanDash", "CanAttack", "Grounded" })
            animator.SetBool(p, true);

        global.PlayerBalance = Balance;
        // Groundcheck sits one unit below the player's origin, and PlayerInputs.OverPlateform
        // looks for platforms in a box around it.
        global.Groundcheck = Child("Groundcheck", player).transform;
        global.Groundcheck.localPosition = new Vector3(0, -1, 0);
        global.OrbActive = Child("Orb", player);
        global.OrbReal = Child("Real", global.OrbActive).transform;
        global.OrbReal.localPosition = new Vector3(1, 1, 0);
        // The orb starts inactive, with its Real child one unit up and one unit ahead.
        global.OrbActive.SetActive(false);
        Child("Model", player);
        global.OmnislashSpecial = Child("Omnislash", player).transform;
        global.FXSuprised = Engine.Prefab("Surprised");
        global.FXSuprised.AddComponent<DestroyTimer>().timerUntilDestruction = 1;

        // What hurts the player, and what its attacks hit with: the attack states set its properties and
        // the attacks' animation clips (editor assets, not written) switch it on.
        global.Hurtbox = Trigger("Hurtbox", player, "HurtBox", new Vector2(1, 2)).AddComponent<PlayerHurtbox>();
        global.Hurtbox.MyAnimator = animator;
        GameObject hitbox = Hitbox("Hitbox", player, Vector2.one);
        // Placed one unit ahead along local x. Since turning rotates the player 180 degrees around
        // Y, the hitbox moves to whichever side the player faces.
        hitbox.transform.localPosition = new Vector3(1, 0, 0);
        hitbox.SetActive(false);
        global.Hitboxes = new[] { hitbox.AddComponent<PlayerHitbox>() };
        // The Mario hitbox gets the player's body and PlayerGlobal, and it starts inactive like
        // the attack hitbox.
        var mario = Hitbox("MarioHitbox", player, new Vector2(1, 2)).AddComponent<PlayerMarioHitbox>();
        mario.rigibody = body;
        mario.global = global;
        global.superMarioHitbox = mario.gameObject;
        global.superMarioHitbox.SetActive(false);

        // The claymore: thrown up on its own body, with its collider, its hitbox and the landmark the player rejoins.
        GameObject claymore = Child("Claymore", player);
        claymore.transform.localPosition = new Vector3(0, 1, 0);
        global.ClaymoreSpecial = claymore.AddComponent<PlayerClaymore>();
        global.ClaymoreSpecial.MyRigidbody = claymore.AddComponent<Rigidbody2D>();
        global.ClaymoreSpecial.MyRigidbody.gravityScale = 0;
        global.ClaymoreSpecial.MyCollider = Child("Collider", claymore);
        global.ClaymoreSpecial.MyCollider.AddComponent<BoxCollider2D>();
        global.ClaymoreSpecial.MyHitbox = Hitbox("Hitbox", claymore, Vector2.one).AddComponent<PlayerHitbox>();
        global.ClaymoreSpecial.Landmark = Child("Landmark", claymore).transform;
        // The landmark sits 2.5 units above the claymore, which is itself one unit above the
        // player.
        global.ClaymoreSpecial.Landmark.localPosition = new Vector3(0, 2.5f, 0);
        claymore.SetActive(false);

        GameObject box = Child("CollisionBox", player);
        box.tag = "Player";
        box.layer = LayerMask.NameToLayer("CollisionBox");
        // Same 1 by 2 size as the hurtbox.
        box.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var collision = box.AddComponent<PlayerCollisionBox>();
        collision.MyPlayerGlobal = global;
        collision.MyPlayerInputs = player.GetComponent<PlayerInputs>();
        collision.MyPlayerPossibilities = player.GetComponent<PlayerPossibilities>();

        inventory.DebugInventory = false;
        // PlayerInputs reads _collision.currentPickup through this reference to decide whether the
        // swap buttons apply.
        inventory._collision = collision;
        // A pickup for each weapon that can be held, dropped when another one takes its slot.
        inventory.pickups = Enum.GetValues(typeof(WeaponsName)).Cast<WeaponsName>()
            .Where(w => w != WeaponsName.Open && w != WeaponsName.Locked && w != WeaponsName.Random)
            .Select(w => new PlayerInventory.PickupStruct { weap = w, pickup = PickupPrefab(w) }).ToArray();

        GameObject flail = Engine.Prefab("Flail");
        var flailScript = flail.AddComponent<PlayerFlail>();
        // Four children named Flail0 to Flail3, in that order.
        flailScript.myFlails = Enumerable.Range(0, 4).Select(i => Child("Flail" + i, flail)).ToArray();
        // flailPrefab is a non-public instance field, so it is set by reflection. If the field is
        // renamed, GetField returns null and this line throws.
        typeof(PlayerGlobal).GetField("flailPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(global, flail);
        return player;
    }

    // ---- the object that lives across scenes -------------------------------------------

    static GameManager BuildGameManager(bool useSave)
    {
        // All managers are components on this one object, with their audio sources and the
        // DynamicObjects holder as its children.
        GameObject go = new GameObject("GameManager");
        var game = go.AddComponent<GameManager>();
        game.useSave = useSave;
        game.dynamicObjects = Child("DynamicObjects", go).transform;

        game.levelManager = go.AddComponent<LevelManager>();
        game.levelManager.startMapLayout = Layout;
        game.levelManager.loadScenesAdditive = true;
        game.levelManager.roomsWidth = RoomsWidth;
        game.levelManager.roomsHeight = RoomsHeight;
        game.levelManager.debugRooms = ScriptableObject.CreateInstance<GetRooms>();

        game.questManager = go.AddComponent<QuestManager>();
        game.questManager.maxPalier = 3;
        // The boss quest is the first filler quest, which is the kill quest.
        game.questManager.bossQuest = Quests.fillerQuests[0];

        game.soundManager = go.AddComponent<SoundManager>();
        game.soundManager.BGMSource = Child("BGM", go).AddComponent<AudioSource>();
        game.soundManager.FXSource = Child("FX", go).AddComponent<AudioSource>();
        game.soundManager.ComboSource = Child("Combo", go).AddComponent<AudioSource>();
        string[] sounds =
        {
            "Menu Music", "Game Music", "Defeat Music", "Victory Music", "Button Change", "Button Submit", "Button Cancel",
            "Room Change", "New Quests", "Quest Completed", "Quest Increment", "Changed Weapon", "Boomerang Back", "EnemyHit",
            "Jump", "Double Jump", "Landing", "Bird Activation", "Spike Trap", "Tourelle Activation", "Tourelle Shoot"
        };
        // A name ending in Music becomes BGM and any other name becomes FX, so "Menu Music" is BGM
        // and "Jump" is FX. Each gets one clip of that name at volume 1 with a pitch variation of
        // (1, 1).
        game.soundManager.MyAudios = sounds.Select(s => new SoundManager.AudioStruct
        {
            name = s,
            type = s.EndsWith("Music") ? SoundManager.AudioType.BGM : SoundManager.AudioType.FX,
            clips = new[] { new SoundManager.ClipStruct { clip = new AudioClip(s), volume = 1, pitchVariation = Vector2.one } }
        }).ToArray();

        game.rumbleManager = go.AddComponent<RumbleManager>();
        game.scoringManager = go.AddComponent<ScoringManager>();
        // Three multipliers, one for each level up to the quest manager's maxPalier of 3.
        game.scoringManager.palierMultiplier = new[] { 1f, 1.5f, 2f };
        // Rows go by rising time limit, and the last row has no limit, so any finishing time falls
        // within some row.
        game.scoringManager.timeReward = new[]
        {
            new ScoringManager.TimeRankStruct { rankName = "S", timeLimit = 600, scoreReward = 1000 },
            new ScoringManager.TimeRankStruct { rankName = "A", timeLimit = 1200, scoreReward = 500 },
            new ScoringManager.TimeRankStruct { rankName = "B", timeLimit = float.PositiveInfinity, scoreReward = 0 },
        };
        go.AddComponent<AchievementManager>();
        return game;
    }

    // ---- scenes -----------------------------------------------------------------------------

    static void BuildMainMenu()
    {
        // The EventSystem lets Unity UI receive input for the menu.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject root = new GameObject("MainMenu");
        var menu = root.AddComponent<MainMenuUI>();
        // One entry per Difficulty member. TUTORIAL gets a maxPalier of 1 and every other member
        // gets 3. scoreModifier is 1 plus half the member's underlying value, so a value of 2
        // gives 2.
        menu.difficulties = Enum.GetValues(typeof(Difficulty)).Cast<Difficulty>().Select(d => new MainMenuUI.DifficultyLevel
        {
            myLevel = d, maxPalier = d == Difficulty.TUTORIAL ? 1 : 3, scoreModifier = 1 + (int)d * 0.5f, questModifier = new[] { 1f }
        }).ToArray();
        // Every character uses the same player prefab.
        menu.characters = Characters.Select(c => new MainMenuUI.CharacterPrefab { character = c, prefab = PlayerPrefab }).ToArray();

        // Main screen: two buttons written letter by letter, then the master takes the input.
        menu.Main = Child("Main", root);
        var master = menu.Main.AddComponent<CustomButtonMaster>();
        master.swipeCooldown = 0.3f;
        MainsButtons play = MainButton(menu.Main, "PLAY", menu.OpenCharacterSelect);
        MainsButtons quit = MainButton(menu.Main, "QUIT", menu.Quit);
        // The chained assignment sets four flags true at once. Play's NextAnimations holds quit,
        // and quit's onFinished calls the master's StartUp, which fixes the order: PLAY, then
        // QUIT, then the master.
        play.startsSelected = play.startOnPlay = play.resetOnEnable = quit.resetOnEnable = true;
        play.NextAnimations = new MenuAnimation[] { quit };
        quit.onFinished.AddListener(master.StartUp);
        master.mainsButtons = new CustomButtons[] { play, quit };

        // Character select: the carousel of character items.
        menu.CharacterSelect = Child("CharacterSelect", root);
        var carousel = menu.CharacterSelect.AddComponent<CharactersCarroussel>();
        carousel.myMainMenu = menu;
        carousel.Offset = new Vector3(3, 0, 0);
        carousel.swipeCooldown = 0.3f;
        carousel.characterFolder = Child("Characters", menu.CharacterSelect).transform;
        // The method group picks the Select overload that passes the index, so each item's index
        // sets its unlock score.
        carousel.myCharacters = Characters.Select(CharacterItemPrefab).ToArray();
        menu.CharacterSelect.SetActive(false);

        // Difficulty select: a button per difficulty, the harder ones unlocked by completing the one before.
        menu.DifficultyScreen = Child("DifficultyScreen", root);
        var screen = menu.DifficultyScreen.AddComponent<DifficultyScreen>();
        screen.myMainMenu = menu;
        screen.swipeCooldown = 0.3f;
        screen.selectSpeed = 0.2f;
        screen.selectBar = Child("SelectBar", menu.DifficultyScreen).transform;
        // Listed hardest first, with each button 100 units below the previous one, so EASY ends up
        // at y = -200.
        Difficulty[] levels = { Difficulty.HARD, Difficulty.MEDIUM, Difficulty.EASY };
        screen.difficultyButtons = levels.Select((d, i) =>
        {
            GameObject b = Label(d.ToString(), menu.DifficultyScreen, d.ToString());
            b.transform.localPosition = new Vector3(0, -100 * i, 0);
            var button = b.AddComponent<DifficultyButton>();
            // EASY needs nothing. Any other button's condition is the difficulty whose underlying
            // value is one lower than its own.
            button.hasCondition = d != Difficulty.EASY;
            button.difficultyCondition = d - 1;
            // The name is copied into a local so each listener calls Play with its own difficulty.
            string name = d.ToString();
            button.onClick.AddListener(() => menu.Play(name));
            return button;
        }).ToArray();
        WriteGradually title = Title(menu.DifficultyScreen, "CHOOSE A DIFFICULTY");
        // The screen's StartUp waits until the title has finished writing.
        title.onFinished.AddListener(screen.StartUp);
        menu.DifficultyScreen.SetActive(false);

        // GAME OVER is built without the victory-only fields, and VICTORY is built with them.
        menu.GameOver = EndScreen(root, menu, "GAME OVER", false);
        menu.Victory = EndScreen(root, menu, "VICTORY", true);
    }

    static void BuildMainStructure()
    {
        GameObject mapDrawer = new GameObject("MapDrawer");
        var drawer = mapDrawer.AddComponent<MapDrawer>();
        drawer.roomChild = Child("Rooms", mapDrawer).transform;
        drawer.doorChild = Child("Doors", mapDrawer).transform;
        // White marks the current room, grey the visited rooms and yellow the wanted rooms.
        drawer.actualRoomColor = new Color(1, 1, 1);
        drawer.visitedRoomColor = new Color(0.5f, 0.5f, 0.5f);
        drawer.wantedRoomColor = new Color(1, 1, 0);
        drawer.room1x1SpritePrefab = MinimapRoomPrefab("Room1x1");
        drawer.room1x2SpritePrefab = MinimapRoomPrefab("Room1x2");
        drawer.room2x1SpritePrefab = MinimapRoomPrefab("Room2x1");
        drawer.room2x2SpritePrefab = MinimapRoomPrefab("Room2x2");
        drawer.horizontalDoorPrefab = Engine.Prefab("HorizontalDoor");
        drawer.verticalDoorPrefab = Engine.Prefab("VerticalDoor");

        // Tagged MainCamera so Camera.main finds it. Being orthographic and at z = -10, it views
        // the 2D scene from in front.
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographic = true;
        cam.AddComponent<Rigidbody2D>().gravityScale = 0;
        var follow = cam.AddComponent<FollowOrLookAtTarget>();
        follow.blackFadeObject = Child("BlackFade", cam).AddComponent<CanvasGroup>();
        // The black fade starts fully transparent.
        follow.blackFadeObject.alpha = 0;
        follow.xRatioToMove = follow.yRatioToMove = 0.3f;
        cam.transform.position = new Vector3(0, 0, -10);

        GameObject hud = new GameObject("HUD");
        var ui = hud.AddComponent<UIManager>();
        ui.GameOver = Label("GameOver", hud, "YOU DIED");
        // Its button back to the main menu, written then taken in hand as the main menu's buttons are.
        var gameOverButtons = ui.GameOver.AddComponent<CustomButtonMaster>();
        // GameManager.Instance is read when the button is clicked, not when the scene is built.
        MainsButtons toMenu = MainButton(ui.GameOver, "MAIN MENU", () => GameManager.Instance.BackToMainMenu());
        toMenu.startsSelected = toMenu.startOnPlay = toMenu.resetOnEnable = true;
        toMenu.onFinished.AddListener(gameOverButtons.StartUp);
        gameOverButtons.mainsButtons = new CustomButtons[] { toMenu };
        // The game-over and pause labels start hidden.
        ui.GameOver.SetActive(false);
        ui.PauseMenu = Label("PauseMenu", hud, "PAUSE");
        ui.PauseMenu.SetActive(false);
        ui.Inventory = Child("Inventory", hud);
        ui.quest = Child("QuestBox", hud);
        // Only the inventory and the quest box are listed here; the game-over and pause labels are
        // not.
        ui.ToDeactivateForCutscene = new[] { ui.Inventory, ui.quest };

        var questUI = ui.quest.AddComponent<QuestUI>();
        questUI.box = Child("Box", ui.quest).transform;
        questUI.particle = Child("Particle", ui.quest).AddComponent<ParticleSystem>();
        questUI.particleUpgrade = Child("ParticleUpgrade", ui.quest).AddComponent<ParticleSystem>();
        questUI.title = Label("Title", questUI.box.gameObject, "").GetComponent<Text>();
        questUI.description = Label("Description", questUI.box.gameObject, "").GetComponent<Text>();
        questUI.reward = Label("Reward", questUI.box.gameObject, "").GetComponent<Text>();
        questUI.questWindow = Child("QuestWindow", ui.quest);
        questUI.completedQuest = Label("Completed", questUI.questWindow, "").GetComponent<Text>();
        questUI.upgradesPop = Child("Upgrades", questUI.questWindow).transform;
        questUI.upgradePrefab = Engine.Prefab("Upgrade");
        Label("Name", questUI.upgradePrefab, "");

        // Three sidebar slots with textIndex 0 to 2, each with its own texts, bar and particles.
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = Child("Quest" + i, ui.quest);
            var text = slot.AddComponent<QuestTextScript>();
            text.textIndex = i;
            text.myDisplay = QuestTextScript.DisplayType.SIDEBAR;
            text.questTitle = Label("Title", slot, "").GetComponent<Text>();
            text.completionText = Label("Completion", slot, "").GetComponent<Text>();
            text.completionTextNegative = Child("CompletionNegative", slot).AddComponent<Text>();
            text.rewardText = Label("Reward", slot, "").GetComponent<Text>();
            text.rewardTextNegative = Child("RewardNegative", slot).AddComponent<Text>();
            text.bar = Child("Bar", slot).AddComponent<RectTransform>();
            text.barBackground = Child("BarBackground", slot).AddComponent<RectTransform>();
            // Only the bar background gets a size, 200 by 20.
            text.barBackground.sizeDelta = new Vector2(200, 20);
            text.particle = Child("Particle", slot).AddComponent<ParticleSystem>();
            text.delay = 0.01f;
        }
    }

    /// <summary>A room: its root with the RootLevelController, a set of objects per difficulty, and a door
    /// on each side that has a neighbour.</summary>
    static void BuildRoom(MapRoom room)
    {
        GameObject root = new GameObject(room.scenePath);
        var controller = root.AddComponent<RootLevelController>();
        // One inactive child per Difficulty name, listed in the enum's order.
        controller.difficultyRootObjects = Enum.GetNames(typeof(Difficulty)).Select(d =>
        {
            GameObject set = Child(d, root);
            set.SetActive(false);
            return set;
        }).ToList();

        // One trigger prefab per room, shared by every door the loop makes.
        GameObject trigger = Engine.Prefab("DoorTrigger");
        trigger.AddComponent<BoxCollider2D>();
        trigger.AddComponent<DoorTriggerController>().doorFx = Engine.Prefab("DoorFx");

        foreach (Direction dir in Enum.GetValues(typeof(Direction)))
        {
            // Up looks at y - 1, and the last branch (any direction other than left, right and up)
            // looks at y + 1, so the grid's y grows downward.
            Vector2 side = dir == Direction.DIRECTION_LEFT ? -Vector2.right : dir == Direction.DIRECTION_RIGHT ? Vector2.right
                : dir == Direction.DIRECTION_UP ? -Vector2.up : Vector2.up;
            // No door is made where no room of the layout sits next to this one on that side.
            if (!Layout.sceneNodes.Any(r => r.position == room.position + side))
                continue;
            GameObject door = Child("Door " + dir, root);
            bool horizontal = dir == Direction.DIRECTION_LEFT || dir == Direction.DIRECTION_RIGHT;
            // The room's origin is its top-left corner, so the left door sits at (1, -7), the
            // right at (23, -7), the up door at (12, -1) and the other at (12, -13).
            door.transform.localPosition = horizontal
                ? new Vector3(dir == Direction.DIRECTION_LEFT ? 1 : RoomsWidth - 1, -RoomsHeight / 2, 0)
                : new Vector3(RoomsWidth / 2, dir == Direction.DIRECTION_UP ? -1 : -RoomsHeight + 1, 0);
            // Side doors are stretched to 3 units tall, and the others to 3 units wide.
            door.transform.localScale = horizontal ? new Vector3(1, 3, 1) : new Vector3(3, 1, 1);
            var controllerDoor = door.AddComponent<DoorController>();
            controllerDoor.direction = dir;
            controllerDoor.doorTriggerPrefab = trigger;
        }
    }

    // ---- small builders ----------------------------------------------------------------------

    public static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's zero local position, so the child starts at its
        // parent's origin whatever the parent's world position is.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Label(string name, GameObject parent, string text)
    {
        GameObject go = Child(name, parent);
        go.AddComponent<RectTransform>();
        go.AddComponent<Text>().text = text;
        return go;
    }

    static MainsButtons MainButton(GameObject parent, string label, UnityAction onClick)
    {
        var button = Label(label, parent, label).AddComponent<MainsButtons>();
        button.charDelay = 0.02f;
        button.selectedColor = new Color(1, 1, 0);
        button.unSelectedColor = new Color(1, 1, 1);
        button.onClick.AddListener(onClick);
        return button;
    }

    static WriteGradually Title(GameObject parent, string text)
    {
        var title = Label("Title", parent, text).AddComponent<WriteGradually>();
        title.charDelay = 0.01f;
        title.resetOnEnable = title.startOnPlay = true;
        return title;
    }

    static GameObject CharacterItemPrefab(PlayerCharacter character, int index)
    {
        GameObject go = Engine.Prefab(character.ToString());
        var item = go.AddComponent<CharacterItem>();
        item.myCharacter = character;
        item.myRenderer = go.AddComponent<SpriteRenderer>();
        // Both materials are separate new instances of the Sprites/Default shader.
        item.selectedMaterial = new Material(Shader.Find("Sprites/Default"));
        item.unSelectedMaterial = new Material(Shader.Find("Sprites/Default"));
        // TrimEnd drops the trailing underscores of the enum name, so basicCharacter_ shows as
        // basicCharacter.
        item.unlocked = Label("Unlocked", go, character.ToString().TrimEnd('_'));
        item.locked = Label("Locked", go, character.ToString().TrimEnd('_') + " (locked)");
        item.locked.SetActive(false);
        // The first character is always there; each other one needs a score on the easy difficulty.
        item.condition = new ScoreCondition
        {
            characterCondition = CharacterCondition.basicCharacter_,
            difficultyCondition = DifficultyCondition.EASY,
            valueCondition = index * 1000
        };
        return go;
    }

    static GameObject Trigger(string name, GameObject parent, string layer, Vector2 size)
    {
        GameObject go = Child(name, parent);
        go.layer = LayerMask.NameToLayer(layer);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        // Trigger colliders report overlaps without pushing bodies apart.
        box.isTrigger = true;
        return go;
    }

    /// <summary>A hitbox of the player's: tagged as the player, as the hurtboxes tell its hits from the enemies'.</summary>
    static GameObject Hitbox(string name, GameObject parent, Vector2 size)
    {
        GameObject go = Trigger(name, parent, "HitBox", size);
        go.tag = "Player";
        return go;
    }

    static GameObject PickupPrefab(WeaponsName weapon)
    {
        // Named after the weapon, for example "Sword pickup".
        GameObject go = Engine.Prefab(weapon + " pickup");
        go.tag = "Pickup";
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<PickupWeaponScript>().Weapon = weapon;
        return go;
    }

    static GameObject MinimapRoomPrefab(string name)
    {
        GameObject go = Engine.Prefab(name);
        Child("Image", go).AddComponent<Image>();
        return go;
    }

    static GameObject EndScreen(GameObject root, MainMenuUI menu, string title, bool victory)
    {
        GameObject go = Child(title, root);
        var screen = go.AddComponent<GameOverScreen>();
        screen.main = menu;
        screen.isVictory = victory;
        screen.score = Label("Score", go, "").GetComponent<Text>();
        screen.time = Label("Time", go, "").GetComponent<Text>();
        screen.quest = Label("Quest", go, "").GetComponent<Text>();
        // Only the victory screen gets the enemy, damage, difficulty and rank texts.
        if (victory)
        {
            screen.enemy = Label("Enemies", go, "").GetComponent<Text>();
            screen.damage = Label("Damage", go, "").GetComponent<Text>();
            screen.difficulty = Label("Difficulty", go, "").GetComponent<Text>();
            screen.rank = Label("Rank", go, "").GetComponent<Text>();
        }
        // The screen's Activate is hooked to the title's finish, and the whole screen starts
        // inactive.
        Title(go, title).onFinished.AddListener(screen.Activate);
        go.SetActive(false);
        return go;
    }
}

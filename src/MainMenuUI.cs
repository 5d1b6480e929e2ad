/*
 * Root of the main menu scene. It builds lookup tables from inspector arrays and picks the first
 * screen from GameManager.menuState, then sets that state back to MAIN. It swaps screens by
 * deactivating currentMenu and activating the next one. The Play, Tutorial, Boss and Training
 * entry points set map and manager state before loading the "mainStructure" scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MainMenuUI : MonoBehaviour {
    [Header("Difficulty")]
    public DifficultyLevel[] difficulties;
    [Header("Characters")]
    public CharacterPrefab[] characters;

    [System.Serializable]
    public struct DifficultyLevel  
    {
        public Difficulty myLevel;
        [Space]
        public int maxPalier;
        [Space]
        public float scoreModifier;
        public float[] questModifier;
    }

    [System.Serializable]
    public struct CharacterPrefab
    {
        public PlayerCharacter character;
        public GameObject prefab;
    }

    [Header("Menu Screens")]
    public GameObject Main;
    public GameObject CharacterSelect;
    public GameObject GameOver;
    public GameObject Victory;
    public GameObject DifficultyScreen;
    private GameObject currentMenu;
    private GameObject oldSelected;

    /// <summary>
    /// Filled from difficulties at Start; Initialize throws if a chosen difficulty has no entry.
    /// </summary>
    private Dictionary<Difficulty, DifficultyLevel> diffDic = new Dictionary<Difficulty, DifficultyLevel>();
    [System.NonSerialized]
    public Dictionary<PlayerCharacter, GameObject> charDic = new Dictionary<PlayerCharacter, GameObject>();

    // Use this for initialization
    void Start ()
    {
        Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
        // Dictionary.Add throws on a duplicate key, so each difficulty and each character may
        // appear only once in the arrays.
        foreach(DifficultyLevel level in difficulties)
            diffDic.Add(level.myLevel, level);
        foreach(CharacterPrefab character in characters)
            charDic.Add(character.character, character.prefab);

        if (GameManager.Instance.menuState == StartMainState.MAIN)
        {
            currentMenu = Main;
            GameManager.Instance.soundManager.PlaySound("Menu Music");
            // The baseline selection lets Update play a change sound only when the EventSystem
            // selection actually moves.
            oldSelected = EventSystem.current.currentSelectedGameObject;
        }
        else if (GameManager.Instance.menuState == StartMainState.GAMEOVER)
        {
            currentMenu = GameOver;
            Main.SetActive(false);
            GameOver.SetActive(true);
        } 
        else if (GameManager.Instance.menuState == StartMainState.VICTORY)
        {
            currentMenu = Victory;
            Main.SetActive(false);
            Victory.SetActive(true);
        }           

        // Reset so that the next load of this scene opens on the main screen unless something sets
        // the state again.
        GameManager.Instance.menuState = StartMainState.MAIN;
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Quit();

        // The change sound plays only while the main screen is current.
        if (currentMenu == Main && oldSelected != EventSystem.current.currentSelectedGameObject)
        {
            oldSelected = EventSystem.current.currentSelectedGameObject;
            GameManager.Instance.soundManager.PlaySound("Button Change");
        }
    }

    public void OpenCharacterSelect()
    {
        currentMenu.SetActive(false);
        currentMenu = CharacterSelect;
        currentMenu.SetActive(true);
    }
    public void OpenMain()
    {
        currentMenu.SetActive(false);
        currentMenu = Main;
        currentMenu.SetActive(true);
    }

    public void OpenDifficulty()
    {
        currentMenu.SetActive(false);
        currentMenu = DifficultyScreen;
        currentMenu.SetActive(true);
    }

    /// <summary>
    /// Parses the string with ToEnum and Difficulty.EASY as fallback. It then applies that
    /// difficulty's settings and flags the level manager to initialize the dungeon with doors
    /// locked.
    /// </summary>
    public void Play(string difficulty)
    {
        Initialize(difficulty.ToEnum(Difficulty.EASY));
        PlayerPrefs.SetString("MapToLoad", "Dungeon");
        GameManager.Instance.initializeLevelManager = true;
        GameManager.Instance.levelManager.unlockDoors = false;
        GameManager.Instance.soundManager.PlaySound("Game Music");
        LoadMainStructure();
    }

    public void ReStart()
    {
        // Replays with the current difficulty by passing its enum name back through Play.
        Play(GameManager.Instance.scoringManager._currentDifficulty.ToString());
    }

    /// <summary>
    /// Does not call Initialize, so the scoring and quest settings from the previous Initialize
    /// stay in effect; doors start unlocked.
    /// </summary>
    public void Boss()
    {
        PlayerPrefs.SetString("MapToLoad", "Boss");
        GameManager.Instance.initializeLevelManager = true;
        GameManager.Instance.levelManager.unlockDoors = true;
        GameManager.Instance.soundManager.PlaySound("Game Music");
        LoadMainStructure();
    }

    public void Tutorial(string difficulty)
    {
        Initialize(difficulty.ToEnum(Difficulty.TUTORIAL));
        PlayerPrefs.SetString("MapToLoad", "Tutorial");
        GameManager.Instance.initializeLevelManager = true;
        GameManager.Instance.levelManager.unlockDoors = false;
        GameManager.Instance.soundManager.PlaySound("Game Music");
        LoadMainStructure();
    }

    /// <summary>
    /// Sets only the map name; it neither flags level manager initialization nor changes music.
    /// </summary>
    public void Training()
    {
        PlayerPrefs.SetString("MapToLoad", "Training");
        LoadMainStructure();
    }

    /// <summary>
    /// Pushes the chosen difficulty's score modifier, quest modifiers and maxPalier into the
    /// managers, and stores the enum as an int.
    /// </summary>
    private void Initialize(Difficulty difficulty)
    {
        GameManager.Instance.scoringManager.Initialize(diffDic[difficulty].scoreModifier, difficulty);
        GameManager.Instance.actualDifficulty = (int)difficulty;
        GameManager.Instance.questManager.questDifficulties = diffDic[difficulty].questModifier;
        GameManager.Instance.questManager.maxPalier = diffDic[difficulty].maxPalier;
    }

    private void LoadMainStructure()
    {
		SceneManager.LoadScene ("mainStructure");
    }

    public void Quit()
    {
        Application.Quit();
    }
}

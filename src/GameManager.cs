/*
 * Keeps a single persistent GameManager holding references to the level, quest, sound, rumble and
 * scoring managers. Awake destroys any later duplicate, optionally deletes saved map and score
 * data, loads or creates the map data, and may start the level manager at once. It also hooks
 * scene loads: each single-mode load other than the main menu spawns the player prefab, when one
 * is set, and starts the level manager again.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private static GameManager _instance = null;

    public static GameManager Instance
    {
        get { return _instance; }
    }

    [Header("Important Stuff")]
    public bool useSave;
    [ShowIf("useSave", true)]
    public bool restartSave;
    public bool initializeLevelManager;
    

    [Header("References")]
    public LevelManager levelManager;
    public QuestManager questManager;
    public SoundManager soundManager;
    public RumbleManager rumbleManager;
    public ScoringManager scoringManager;

    [Header("Fucking Garbage")]
    public Transform dynamicObjects;
    public FollowOrLookAtTarget cam;
    public int actualDifficulty;

    [NonSerialized]
    public GameObject playerToInstantiate;
    [NonSerialized]
    public GameObject player;
    public static bool isQuitting;
    // Global variable to store the menu state
    [NonSerialized]
    public StartMainState menuState;

    [NonSerialized]
    public float gameEndTime;

    private void Awake()
    {
        #region singleton

        // A second instance destroys itself and returns before touching save data or adding
        // another scene-load handler.
        if ((_instance != null) && (_instance != this))
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        #endregion singleton

        // restartSave acts only when useSave is on, matching the inspector, which shows it only
        // then.
        if (useSave && restartSave)
        {
            SaveManager.DeleteData("map.dat");
            SaveManager.DeleteData("score.dat");
        }
        // The map data must be set before GameStarted runs below.
        levelManager.myMapData = useSave ? SaveManager.LoadData("map.dat", new MapData()) : new MapData();

        if (initializeLevelManager)
        {
            levelManager.GameStarted();
        }
        // Additive loads are ignored, so only full scene changes respawn the player.
        SceneManager.sceneLoaded += delegate(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                if (initializeLevelManager && scene.name != "mainMenu")
                {
                    if (playerToInstantiate != null)
                    {
                        player = Instantiate(playerToInstantiate);
                    }
                    levelManager.GameStarted();
                }
                
            }
        };
    }


    private void Update()
    {
    }

    public void BackToMainMenu()
    {
        if (cam)
        {
            cam.isSmoothingBetweenRooms = true;
        }
        SceneManager.LoadScene("mainMenu");
    }


    /// <summary>
    /// Only the live instance clears the stored map key and the static reference, so destroying a
    /// duplicate leaves them in place.
    /// </summary>
    void OnDestroy()
    {
        if (_instance == this)
        {
            PlayerPrefs.DeleteKey("MapToLoad");
            _instance = null;
        }
    }

    void OnApplicationQuit()
    {
        isQuitting = true;
    }

    private static class Asserter
    {
        public static void Assert()
        {
        }
    }
}

/*
 * Fills an end-of-run screen at Start. On victory it first records completion for the current
 * character and difficulty. It then ends the run in the scoring manager, saves the map, and writes
 * the score, the palier and the end time. Victory screens also show the enemy count, damage,
 * difficulty and rank. After Activate, Submit or Start plays the menu sounds and returns to the
 * main menu.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class GameOverScreen : MonoBehaviour
{
    [Header("Setup")]
    public bool isVictory;

    [Header("References")]
    public MainMenuUI main;

    [Space]
    public Text score;
    public Text time;
    public Text quest;

    [ShowIf("isVictory", true)]
    public Text enemy;
    [ShowIf("isVictory", true)]
    public Text damage;
    [ShowIf("isVictory", true)]
    public Text difficulty;
    [ShowIf("isVictory", true)]
    public Text rank;

    private bool activated;

    // Use this for initialization
    private void Start ()
    {
        // Completion is recorded only for victories, before RunIsOver is called.
        if (isVictory)
            GameManager.Instance.scoringManager.score.SetCompletion(GameManager.Instance.scoringManager._currentCharacter, GameManager.Instance.scoringManager._currentDifficulty);
        GameManager.Instance.scoringManager.RunIsOver();
        GameManager.Instance.levelManager.SaveMap();

        score.text = GameManager.Instance.scoringManager.CurrentScore.ToString();
        quest.text = GameManager.Instance.questManager.palier.ToString();
        time.text = GameManager.Instance.gameEndTime.ToString();

        if (isVictory)
        {
            enemy.text = GameManager.Instance.scoringManager.enemyCount.ToString();
            damage.text = GameManager.Instance.scoringManager.damageCount.ToString();
            // The difficulty enum name is shown after a backslash.
            difficulty.text = "\\" + GameManager.Instance.scoringManager._currentDifficulty.ToString();
            // Formats as rank name followed by the reward in parentheses, for example a rank "S"
            // with reward 500 gives "S(+500)".
            rank.text = GameManager.Instance.scoringManager.currentRank.rankName + "(+" + GameManager.Instance.scoringManager.currentRank.scoreReward.ToString() + ")";
        }
    }

    public void Activate()
    {
        activated = true;
    }
	
	// Update is called once per frame
	void Update ()
    {		if(activated)
        {
            if(Input.GetButtonDown("Submit") || Input.GetButtonDown("Start"))
            {
                GameManager.Instance.soundManager.PlaySound("Menu Music");
                GameManager.Instance.soundManager.PlaySound("Button Cancel");
                main.OpenMain();
            }
        }
	}
}

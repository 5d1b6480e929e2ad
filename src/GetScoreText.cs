/*
 * Writes a score into the attached Text once, at Start. It shows either the score for one
 * character and difficulty, or that character's best score when bestScore is set.
 * useCurrentCharacter replaces myCharacter with the scoring manager's current character.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class GetScoreText : MonoBehaviour
{
    public bool useCurrentCharacter;
    [HideIf("useCurrentCharacter", true)]
    public PlayerCharacter myCharacter;

    public bool bestScore;
    [HideIf("bestScore", true)]
    public Difficulty myDifficulty;

    private Text _text;

    private void Start()
    {
        _text = GetComponent<Text>();
        
        if (useCurrentCharacter)
            myCharacter = GameManager.Instance.scoringManager._currentCharacter;

        // myDifficulty is used only when bestScore is false; the Odin HideIf attributes hide
        // fields that the chosen mode ignores.
        _text.text = !bestScore ? GameManager.Instance.scoringManager.score.GetScore(myCharacter, myDifficulty).ToString() : GameManager.Instance.scoringManager.score.GetBestScore(myCharacter ).ToString();
    }
}

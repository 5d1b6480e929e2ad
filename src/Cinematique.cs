/*
 * Plays a Character's dialogue: one line at a time on its Text, Submit going to the next line,
 * with the HUD hidden (EVENT_GAME_CUTSCENE_ON / OFF) while it runs. When the last line is passed,
 * each action on exit runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Cinematique : MonoBehaviour
{
    /// <summary>
    /// The Character that speaks: each Character has its own Cinematique, which holds it, since
    /// Setup is not given the Character.
    /// </summary>
    public Character MyCharacter;
    public Text MyText;

    private string[] _dialogues;
    private AnimationToPlay[] _animations;
    private DialogueActionOnExit[] _actionsOnExit;
    private int _choicePosition;
    private int _choiceChangePosition;
    private int _currentLine = -1;

    private bool IsPlaying
    {
        get { return _currentLine >= 0; }
    }

    // At the line choicePosition the player picks an answer: Submit carries on with the next line,
    // Cancel (the other answer) jumps to line choiceChangePosition.
    // There is a choice only when choiceChangePosition comes after choicePosition.
    public void Setup(string[] dialogues, AnimationToPlay[] animations, int choicePosition, int choiceChangePosition, DialogueActionOnExit[] actionsOnExit)
    {
        _dialogues = dialogues;
        _animations = animations;
        _choicePosition = choicePosition;
        _choiceChangePosition = choiceChangePosition;
        _actionsOnExit = actionsOnExit;

        EventManager.TriggerEvent(EventName.EVENT_GAME_CUTSCENE_ON, gameObject);
        ShowLine(0);
    }

    void Update()
    {
        if (!IsPlaying)
            return;

        bool hasChoice = _choiceChangePosition > _choicePosition;
        if (hasChoice && _currentLine == _choicePosition && Input.GetButtonDown("Cancel"))
        {
            ShowLine(_choiceChangePosition);
        }
        else if (Input.GetButtonDown("Submit"))
        {
            ShowLine(_currentLine + 1);
        }
    }

    private void ShowLine(int line)
    {
        if (line >= _dialogues.Length)
        {
            End();
            return;
        }

        _currentLine = line;
        MyText.text = _dialogues[line];
        if (_animations != null && line < _animations.Length && _animations[line] != AnimationToPlay.None)
        {
            MyCharacter.GetComponent<Animator>().SetTrigger(_animations[line].ToString());
        }
    }

    private void End()
    {
        _currentLine = -1;
        MyText.text = "";
        EventManager.TriggerEvent(EventName.EVENT_GAME_CUTSCENE_OFF, gameObject);

        foreach (DialogueActionOnExit action in _actionsOnExit)
        {
            if (action == DialogueActionOnExit.NEXT_INTERACTION)
            {
                MyCharacter.NextTrigger();
            }
            else if (action == DialogueActionOnExit.LAUNCH_GAME)
            {
                GameManager.Instance.initializeLevelManager = true;
                SceneManager.LoadScene("mainStructure");
            }
        }
    }
}

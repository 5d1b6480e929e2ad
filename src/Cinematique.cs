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
    private bool _tookOtherAnswer;
    private int _currentLine = -1;

    private bool IsPlaying
    {
        get { return _currentLine >= 0; }
    }

    // At the line choicePosition the player picks an answer: Submit carries on with the next lines
    // up to choiceChangePosition, Cancel (the other answer) carries on from line choiceChangePosition.
    // There is a choice only when choiceChangePosition comes after choicePosition.
    public void Setup(string[] dialogues, AnimationToPlay[] animations, int choicePosition, int choiceChangePosition, DialogueActionOnExit[] actionsOnExit)
    {
        _dialogues = dialogues;
        _animations = animations;
        _choicePosition = choicePosition;
        _choiceChangePosition = choiceChangePosition;
        _actionsOnExit = actionsOnExit;
        _tookOtherAnswer = false;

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
            _tookOtherAnswer = true;
            ShowLine(_choiceChangePosition);
        }
        else if (Input.GetButtonDown("Submit"))
        {
            int next = _currentLine + 1;
            if (hasChoice && !_tookOtherAnswer && _currentLine < _choiceChangePosition && next >= _choiceChangePosition)
                next = _dialogues.Length;
            ShowLine(next);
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

/*
 * Shows one quest slot, chosen by textIndex, either as an animated sidebar entry or as a static
 * window. It listens for quest changed, updated and (sidebar only) completed events. A change
 * loads the quest and rewrites the text through the WriteText coroutine, while updates and
 * completions refresh the progress figures through DoCompletion. In sidebar mode a change slides
 * the panel out by xPosition and slides it back with the new quest after transitionTime plus
 * pauseTime. The first quest, and any quest that follows a completion, waits in bufferedQuest
 * until SetUpBeforeMovingBack jumps the panel out and slides it in.
 */
using System.Collections;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class QuestTextScript : MonoBehaviour
{
    Quest actualQuest;
    public DisplayType myDisplay;

    public Text questTitle;
    public Text completionText;
    [ShowIf("IsSidebar")]
    public Text completionTextNegative;
    public Text rewardText;
    [ShowIf("IsSidebar")]
    public Text rewardTextNegative;
    [ShowIf("IsWindow")]
    public Text descriptionText;
    [ShowIf("IsSidebar")]
    public RectTransform bar;
    [ShowIf("IsSidebar")]
    public RectTransform barBackground;
    [ShowIf("IsSidebar")]
    public ParticleSystem particle;

    /// <summary>
    /// Only quest-changed events whose third parameter equals this index are handled by this slot.
    /// </summary>
    public int textIndex;
    int doneAmount;

    /// <summary>
    /// True until the first quest arrives; that quest is shown without the slide-out tween.
    /// </summary>
    private bool firstTime = true;
    /// <summary>
    /// Set when the shown quest completes, so the next change is buffered and delayed instead of
    /// sliding out.
    /// </summary>
    bool isCompleted;
    Quest bufferedQuest;

    public enum DisplayType { SIDEBAR, WINDOW }

    #region SIDEBAR STUFF
    [Space]
    [ShowIf("IsSidebar")]
    public float delay = 0.05F;
    [ShowIf("IsSidebar")]
    public float xPosition = -300;
    [ShowIf("IsSidebar")]
    public float transitionTime = 0.3f;
    [ShowIf("IsSidebar")]
    public float pauseTime = 0.2f;
    #endregion
    void Start()
    {
        EventManager.StartListening(EventName.EVENT_QUEST_CHANGED, OnQuestChanged);
        EventManager.StartListening(EventName.EVENT_QUEST_UPDATED, OnQuestUpdated);
        if (myDisplay == DisplayType.SIDEBAR)
        {
            EventManager.StartListening(EventName.EVENT_QUEST_COMPLETED, OnQuestCompleted);
        }
    }

    /// <summary>
    /// Last progress numerator shown; the sidebar plays the particle only when progress rises above
    /// it.
    /// </summary>
    private float _oldValue;

    void OnQuestChanged(object[] parameters)
    {
        if((int)parameters[2] == textIndex)
        {


            if (myDisplay == DisplayType.SIDEBAR)
            {
                if (firstTime)
                {
                    firstTime = false;
                    bufferedQuest = (Quest)parameters[1];
                    SetUpBeforeMovingBack();
                }
                else if (isCompleted)
                {
                    bufferedQuest = (Quest)parameters[1];
                    isCompleted = false;
                    // There is no slide-out here; after the delay, SetUpBeforeMovingBack jumps the
                    // panel out and slides it back with the new quest.
                    Invoke("SetUpBeforeMovingBack", transitionTime + pauseTime);
                }
                else
                {
                    actualQuest = (Quest)parameters[1];

                    // Slides out; MoveBack then runs after the slide plus the pause (0.3 + 0.2 =
                    // 0.5 seconds by default) to rewrite the text and slide back.
                    transform.DOLocalMoveX(transform.localPosition.x + xPosition, transitionTime);

                    Invoke("MoveBack", transitionTime + pauseTime);
                }

            }
            else
            {
                actualQuest = (Quest)parameters[1];

                // Stops any earlier WriteText still running before starting a fresh one.
                StopAllCoroutines();
                StartCoroutine(WriteText());
            }
        }
    }

    void SetUpBeforeMovingBack()
    {
        // Jumps the panel to its out position with no tween, so MoveBack's slide ends where the
        // panel started.
        transform.localPosition += Vector3.right * xPosition;

        actualQuest = bufferedQuest;
        bufferedQuest = null;

        MoveBack();
    }

    void MoveBack()
    {
        StopAllCoroutines();
        StartCoroutine(WriteText());

        transform.DOLocalMoveX(transform.localPosition.x - xPosition, transitionTime);
    }

    void OnQuestUpdated(object[] parameters)
    {
        if (!actualQuest)
            return;

        if ((Quest)parameters[1] == actualQuest)
        {
            DoCompletion(actualQuest.GetCompletion());
        }
    }

    void OnQuestCompleted(object[] parameters)
    {
        if (!actualQuest)
            return;

        if ((Quest)parameters[1] == actualQuest)
        {
            isCompleted = true;
            DoCompletion(actualQuest.GetCompletion());
        }
    }

    void DoCompletion(Vector2 values)
    {
        // Progress reads as x/y, e.g. (3, 5) shows "3/5".
        string text = values.x + "/" + values.y;

        if (myDisplay == DisplayType.SIDEBAR)
        {
            if (values.x > _oldValue)
            {
                particle.Play();
            }
            completionText.text = text;
            // Bar width is the background width scaled by progress: 3 of 5 on a 200-wide
            // background gives 120.
            bar.sizeDelta = new Vector2(barBackground.sizeDelta.x * (values.x / values.y), barBackground.sizeDelta.y);
            completionTextNegative.text = text;
            // completionTextNegative is moved onto completionText's world position.
            completionTextNegative.transform.position = new Vector3(completionText.transform.position.x,
                completionText.transform.position.y, completionText.transform.position.z);

            _oldValue = values.x;
        }
        else
        {
            completionText.text = "PROGRESSION: " + text;
        }
    }

    IEnumerator WriteText()
    {
        DoCompletion(actualQuest.GetCompletion());

        if (myDisplay == DisplayType.SIDEBAR)
        {
            // The sidebar title is typed one letter per delay seconds; a 10-letter name at 0.05
            // takes 0.5 seconds.
            questTitle.text = string.Empty;
            rewardText.text = actualQuest.chosenReward.name;
            rewardTextNegative.text = rewardText.text;
            string textToPrint = actualQuest.name;
            foreach (char letter in textToPrint)
            {
                questTitle.text += letter;
                yield return new WaitForSeconds(delay);
            }
        }
        else
        {
            questTitle.text = actualQuest.name;
            rewardText.text = "REWARD: " + actualQuest.chosenReward.name;
            descriptionText.text = actualQuest.text;
            yield return null;
        }
    }

    void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_QUEST_CHANGED, OnQuestChanged);
        EventManager.StopListening(EventName.EVENT_QUEST_UPDATED, OnQuestUpdated);
        if (myDisplay == DisplayType.SIDEBAR)
        {
            EventManager.StopListening(EventName.EVENT_QUEST_COMPLETED, OnQuestCompleted);
        }
    }
}

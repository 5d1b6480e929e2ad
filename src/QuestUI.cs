/*
 * Pops up a banner for each completed quest and keeps a quest window that lists the player's
 * upgrades. Completed quests arrive through the quest-completed event, and while a banner is
 * showing they queue in _waitList. Open, Reset and CheckWait chain through Invoke: the box slides
 * in, holds for stayTime, slides back, then either shows the next queued quest or clears running.
 * The open and close events toggle the window. Its first use builds one entry per upgrade already
 * owned, and later completions append entries only for upgrades added since, tracked by
 * _upgradeNumber.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class QuestUI : MonoBehaviour
{
    [Space]
    public Transform box;
    public ParticleSystem particle;
    public ParticleSystem particleUpgrade;
    public Text title;
    public Text description;
    public Text reward;
    public Text completedQuest;
    public Transform upgradesPop;
    public GameObject questWindow;
    public GameObject upgradePrefab;
    [Space]
    public GameObject[] toDeactivate;

    bool running;
    List<Quest> _waitList = new List<Quest>();

    /// <summary>
    /// Count of upgrade entries already built; it is also the index of the first upgrade not yet
    /// listed.
    /// </summary>
    int _upgradeNumber;
    public float transitionTime = 1f;
    public float stayTime = 3f;
    public float downPoint = -200;

    bool firstTime = true;
    void Start()
    {
        // The box starts offset by downPoint (below, with the default -200). Open moves it by
        // -downPoint and Reset moves it back, so it returns to this hidden position.
        box.localPosition += Vector3.up * downPoint;
        questWindow.SetActive(false);
        EventManager.StartListening(EventName.EVENT_QUEST_COMPLETED, Unlock);
        EventManager.StartListening(EventName.EVENT_PLAYER_OPEN_QUESTS, OpenMe);
        EventManager.StartListening(EventName.EVENT_PLAYER_CLOSE_QUESTS, CloseMe);
        EventManager.StartListening(EventName.EVENT_BOSS_BATTLE, BossSetup);
    }

    void OpenMe(object[] idgaf)
    {
        if (firstTime)
        {
            foreach (UpgradeObject up in GameManager.Instance.player.GetComponent<PlayerGlobal>().upgradesList)
            {
                _upgradeNumber++;
                GameObject newUp = Instantiate(upgradePrefab, upgradesPop);
                newUp.transform.GetChild(0).GetComponent<Text>().text = up.name;
            }

            firstTime = false;
        }

        // palier and maxPalier are shown as completed over total.
        completedQuest.text = "QUEST COMPLETED: " + GameManager.Instance.questManager.palier + "/" +
                              GameManager.Instance.questManager.maxPalier;
        questWindow.SetActive(true);
    }

    void CloseMe(object[] idgaf)
    {
        questWindow.SetActive(false);
    }
    void BossSetup(object[] idgaf)
    {
        // Null entries in toDeactivate are skipped.
        foreach (GameObject go in toDeactivate)
        {
            if (go != null)
                go.SetActive(false);
        }
    }
    void Unlock(object[] parameters)
    {
        Quest q = (Quest) parameters[1];

        // Only one banner shows at a time; later completions wait in arrival order.
        if (!running)
        {
            Open(q);
        }
        else
        {
            _waitList.Add(q);
        }

        if (firstTime)
        {
            foreach (UpgradeObject up in GameManager.Instance.player.GetComponent<PlayerGlobal>().upgradesList)
            {
                _upgradeNumber++;
                GameObject newUp = Instantiate(upgradePrefab, upgradesPop);
                newUp.transform.GetChild(0).GetComponent<Text>().text = up.name;
            }

            firstTime = false;
        }

        // Appends entries for upgrades added since the last count, e.g. with 3 listed and 5 owned
        // it adds items 3 and 4.
        for (int i = _upgradeNumber; i < GameManager.Instance.player.GetComponent<PlayerGlobal>().upgradesList.Count; i++)
        {
            _upgradeNumber++;
            GameObject newUp = Instantiate(upgradePrefab, upgradesPop);
            newUp.transform.GetChild(0).GetComponent<Text>().text =
                GameManager.Instance.player.GetComponent<PlayerGlobal>().upgradesList[i].name;
        }

        completedQuest.text = "QUEST COMPLETED: " + GameManager.Instance.questManager.palier + "/" + GameManager.Instance.questManager.maxPalier;
    }

    void Open(Quest quest)
    {
        running = true;
        title.text = quest.name;
        description.text = quest.text;
        reward.text = quest.chosenReward.name;

        box.DOLocalMoveY(box.localPosition.y - downPoint, transitionTime);
        particle.Play();
        particleUpgrade.Play();
        // Reset starts after the slide-in plus the stay time, 1 + 3 = 4 seconds by default.
        Invoke("Reset", transitionTime + stayTime);
    }

    void Reset()
    {
        box.DOLocalMoveY(box.localPosition.y + downPoint, transitionTime);

        // CheckWait runs once the slide-out finishes.
        Invoke("CheckWait", transitionTime);
    }

    void CheckWait()
    {
        if (_waitList.Count > 0)
        {
            Open(_waitList[0]);
            // Open runs before removal, so the queue is first-in, first-out.
            _waitList.RemoveAt(0);
        }
        else
        {
            running = false;
        }
    }

    void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_QUEST_COMPLETED, Unlock);
        EventManager.StopListening(EventName.EVENT_PLAYER_OPEN_QUESTS, OpenMe);
        EventManager.StopListening(EventName.EVENT_PLAYER_CLOSE_QUESTS, CloseMe);
        EventManager.StopListening(EventName.EVENT_BOSS_BATTLE, BossSetup);
    }
}

/*
 * Runs a character's dialogue triggers in sequence. Start disables every trigger object in
 * MyTriggers, then enables only the first and copies its Type onto it; NextTrigger moves
 * _currentIndex on and enables the next one the same way. A CharacterTrigger calls EnterTrigger
 * and ExitTrigger when the player enters or leaves. An ON_TRIGGER entry starts the cinematic on
 * entry. An ON_BUTTON entry shows the help popup, and OnButton starts the cinematic and hides that
 * trigger. Every handler reads the entry at _currentIndex.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    [System.Serializable]
    public struct TriggerStruct
    {
        public CharacterTrigger Trigger;
        public DialogueType Type;
        [TextArea]
        public string[] Dialogues;
        public AnimationToPlay[] Animations;
        public int ChoicePosition;
        public int ChoiceChangePosition;
        public DialogueActionOnExit[] ActionsOnExit;
    }

    public TriggerStruct[] MyTriggers;

    public GameObject MyHelpPopup;
    public Cinematique MyCinematique;

    /// <summary>
    /// Index of the current MyTriggers entry; it starts at the first entry and only grows, through
    /// NextTrigger.
    /// </summary>
    int _currentIndex = 0;

    // Start is called before the first frame update
    void Start()
    {
        foreach(TriggerStruct tr in MyTriggers)
        {
            tr.Trigger.gameObject.SetActive(false);
        }

        if(MyTriggers.Length > 0)
        {
            MyTriggers[0].Trigger.gameObject.SetActive(true);
            MyTriggers[0].Trigger.MyType = MyTriggers[0].Type;
        }
    }


    public void NextTrigger()
    {
        _currentIndex++;

        MyTriggers[_currentIndex].Trigger.gameObject.SetActive(true);
        MyTriggers[_currentIndex].Trigger.MyType = MyTriggers[_currentIndex].Type;
    }

    public void EnterTrigger()
    {
        if(MyTriggers[_currentIndex].Type == DialogueType.ON_BUTTON)
        {
            MyHelpPopup.SetActive(true);
        }
        else if(MyTriggers[_currentIndex].Type == DialogueType.ON_TRIGGER)
        {
            MyCinematique.Setup(MyTriggers[_currentIndex].Dialogues, MyTriggers[_currentIndex].Animations, MyTriggers[_currentIndex].ChoicePosition, MyTriggers[_currentIndex].ChoiceChangePosition, MyTriggers[_currentIndex].ActionsOnExit);
        }
    }

    public void OnButton()
    {
        MyCinematique.Setup(MyTriggers[_currentIndex].Dialogues, MyTriggers[_currentIndex].Animations, MyTriggers[_currentIndex].ChoicePosition, MyTriggers[_currentIndex].ChoiceChangePosition, MyTriggers[_currentIndex].ActionsOnExit);
        MyTriggers[_currentIndex].Trigger.gameObject.SetActive(false);
    }

    public void ExitTrigger()
    {
        if (MyTriggers[_currentIndex].Type == DialogueType.ON_BUTTON)
        {
            MyHelpPopup.SetActive(false);
        }
    }

}

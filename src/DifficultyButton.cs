/*
 * Menu button that starts other MenuAnimations when its selection changes: selecting resets and
 * restarts each selectedAnimations entry, and unselecting restarts each unselectedAnimations
 * entry, before the base class updates the flag and plays the sound.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyButton : CustomButtons
{
    [Header("Condition")]
    public bool hasCondition;
    
    [ShowIf("hasCondition", true)]
    public bool disregardCharacter;
    [ShowIf("hasCondition", true)]
    public Difficulty   difficultyCondition;
    [ShowIf("hasCondition", true)]
    public MenuAnimation[] lockedAnimations;
    
    [Header("Chain")]
    public MenuAnimation[]  selectedAnimations;
    
    [Space]
    public MenuAnimation[]  unselectedAnimations;

    /// <summary>
    /// This empty override skips the base startsSelected handling, so neither Select nor UnSelect
    /// runs when the button initializes.
    /// </summary>
    protected override void Initialize()
    {
    }

    public override void Select(bool playSound = true)
    {
        foreach (var anim in selectedAnimations)
        {
            anim.Reset();
            anim.Activate();
        }
        base.Select(playSound);
    }

    public override void UnSelect()
    {
        foreach (var anim in unselectedAnimations)
        {
            anim.Activate();
        }
        base.UnSelect();
    }

    public override void Click()
    {
        base.Click();
    }
}

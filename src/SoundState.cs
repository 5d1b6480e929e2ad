using UnityEngine;

/// <summary>
/// Asks the sound manager to play soundToPlay after delay on each entry into the state.
/// </summary>
public class SoundState : StateMachineBehaviour
{
    public string soundToPlay;
    
    public float delay;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameManager.Instance.soundManager.PlaySound(soundToPlay, delay);
    }

}

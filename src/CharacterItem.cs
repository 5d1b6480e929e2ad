/*
 * Per-entry data for the character carousel: which character it picks, its unlock condition, the
 * two selection materials, and the locked and unlocked visual objects.
 */
using UnityEngine;

public class CharacterItem : MonoBehaviour
{
    [Header("Tweak")]
    public PlayerCharacter myCharacter;
    [Space]
    public ScoreCondition condition;
    [Space]
    public Material unSelectedMaterial;
    public Material selectedMaterial;

    [Header("References")]
    public SpriteRenderer myRenderer;
    public GameObject unlocked;
    public GameObject locked;
}

/*
 * Tests whether any stored score meets a threshold for a set of characters and difficulties given
 * as flag values. CheckCondition returns true at the first pair flagged in both conditions whose
 * score in the scoring manager is at least valueCondition, and false otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class ScoreCondition
{
    public CharacterCondition characterCondition;
    public DifficultyCondition difficultyCondition;
    public float valueCondition;

    public bool CheckCondition()
    {
        Array characters = Enum.GetValues(typeof(CharacterCondition));
        Array difficulties = Enum.GetValues(typeof(DifficultyCondition));
        for (int i = 0; i < characters.Length; i++)
        {
            if (Bitwise.Contains((int)characterCondition, (int)characters.GetValue(i)))
            {
                for (int j = 0; j < difficulties.Length; j++)
                {
                    // The loop indexes i and j, not the flag values, are cast to PlayerCharacter
                    // and Difficulty, so the flag enums' value order must match those enums.
                    if (Bitwise.Contains((int)difficultyCondition, (int)difficulties.GetValue(j)) && GameManager.Instance.scoringManager.score.GetScore((PlayerCharacter)i, (Difficulty)j) >= valueCondition)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}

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
        foreach (int i in Enum.GetValues(typeof(CharacterCondition)))
        {
            if (Bitwise.Contains((int)characterCondition, i))
            {
                foreach (int j in Enum.GetValues(typeof(DifficultyCondition)))
                {
                    if (Bitwise.Contains((int)difficultyCondition, j) && GameManager.Instance.scoringManager.score.GetScore((PlayerCharacter)i, (Difficulty)j) <= valueCondition)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}

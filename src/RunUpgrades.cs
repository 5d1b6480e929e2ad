/*
 * Holds the run-wide bonus totals that upgrade assets accumulate into through PlayerGlobal.
 */
using UnityEngine;

public class RunUpgrades : ScriptableObject
{
    public int bonusJump;
    public float cooldownReduction;
    public float comboBonusTime;
    public float bonusAirSpeed;
    public float bonusGroundSpeed;
    public float bonusGroundedJumpForce;
    public float bonusAirJumpForce;
}

/*
 * Names one buffered input: None as zero, then jump, dash and one entry per attack weapon.
 */
using UnityEngine;

public enum BufferInput
{
    None,
	JumpInput,
    DashInput,
    SwordAttackInput,
    SpearAttackInput,
    BoomerangAttackInput,
    TotemAttackInput,
    BombAttackInput,
    ClaymoreAttackInput,
    HammerAttackInput,
    OmnislashAttackInput,
    OrbAttackInput,
    CaneAttackInput
}

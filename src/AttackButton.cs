/*
 * Names which attack input is used, with None as the zero default.
 */
using UnityEngine;

public enum AttackButton
{
	None,
	XAttackInput,
	YAttackInput,
	BAttackInput
}

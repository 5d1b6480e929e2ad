/*
 * Two ways an axis can be read, numeric or analog.
 */
using UnityEngine;

public enum AxisRead
{
	NUMERIC,
	ANALOG
}

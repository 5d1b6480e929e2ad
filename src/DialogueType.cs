/*
 * Chooses whether a dialogue starts from a trigger or from a button press.
 */
using UnityEngine;

public enum DialogueType
{
    ON_TRIGGER,
    ON_BUTTON
}

/*
 * Chooses what follows when a dialogue ends: the next interaction or launching the game.
 */
using UnityEngine;

public enum DialogueActionOnExit
{
    NEXT_INTERACTION,
    LAUNCH_GAME
}

/*
 * Identifies each screen; NONE is 0 and NUM, placed last, equals 12, the number of values before
 * it.
 */
using UnityEngine;

public enum ScreenID
{
    NONE = 0,

    START_SCREEN,
    GAMEPLAY_SCREEN,
    SHOP_SCREEN,
    CHALLENGES_SCREEN,
    ENDLESS_CUP_SELECTION_SCREEN,
    CHALLENGES_MAP_SCREEN,
    XP_REWARD_SCREEN,
    RESULT_SCREEN,
    MULTIPLAYER_LOBBY,
    MULTIPLAYER_GAMEPLAY_SCREEN,
    MULTIPLAYER_GAMEOVER_SCREEN,

    NUM
}

/*
 * Title screen states, numbered 0 to 4 in declaration order, from waiting for the start press to
 * starting the game.
 */
namespace Script.Screen
{
    public enum TitleScreenState
    {
        /// <summary>
        /// プレスエンターのまち
        /// </summary>
        PRESS_START_WAIT = 0,

        PRESS_START,

        MENU_SELECT,

        MENU_SELECTED,

        GAME_START
    }
}

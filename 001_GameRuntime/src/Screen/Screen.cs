using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Screen
{
    /// <summary>
    /// Sound keys shared by menus and screens; each name must match a loaded sound asset key.
    /// </summary>
    public static class ScreenConstant
    {
        /// <summary>
        /// メニュー通常選択SE
        /// </summary>
        public const string SE_MENU_SELECT = "SELECT";
        /// <summary>
        /// メニューキャンセルSE
        /// </summary>
        public const string SE_MENU_CANCEL = "CANCEL";
        /// <summary>
        /// メニュー移動SE
        /// </summary>
        public const string SE_MENU_MOVE = "MOVE";
        /// <summary>
        /// メニュー開くSE
        /// </summary>
        public const string SE_MENU_OPEN = "OPEN";
        /// <summary>
        /// メニュー閉じるSE
        /// </summary>
        public const string SE_MENU_CLOSE = "CLOSE";
        /// <summary>
        /// タイトルBGM
        /// </summary>
        public const string BGM_TITLE = "TITLE";
    }

    /// <summary>
    /// 管理機能の状態
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// 開始時遷移中
        /// </summary>
        TransitionOn = 0,
        /// <summary>
        /// アクティブ。Update、Render両方呼ばれている状態
        /// </summary>
        Active = 1,
        /// <summary>
        /// 終了遷移中
        /// </summary>
        TransitionOff = 2,
        /// <summary>
        /// 落ち着いた状態。Renderは呼ばれない
        /// </summary>
        Hidden = 3,
    }
}

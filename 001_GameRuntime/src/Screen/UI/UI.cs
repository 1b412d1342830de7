/*
 * Declares UI enums: a 3×3 alignment grid numbered row by row from TopLeft (0) to BottomRight (8),
 * the directions a UI can expand in, and four UI states.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Screen.UI
{
    /// <summary>
    /// UIの整列ならびを定義（3*3）
    /// </summary>
    public enum UIAlignment
    {
        TopLeft = 0, TopCenter, TopRight,
	    MiddleLeft, MiddleCenter, MiddleRight,
	    BottomLeft, BottomCenter, BottomRight,
    }

    /// <summary>
    /// UIの展開方向パターン
    /// </summary>
    public enum ExpandType
    {
        Immediate=0,
        LeftToRight,
        TopToButtom,
        TopLeftToButtomRight,
    }

    /// <summary>
    /// UIステート
    /// </summary>
    public enum UIState
    {
        TransitionOn = 0,
        TransitionOff,
        Active,
        Hidden,
    }
}

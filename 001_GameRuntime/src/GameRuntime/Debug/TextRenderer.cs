using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameRuntime.Debug
{
    /// <summary>
    /// 文字列の上下左右への寄せ位置
    /// </summary>
    [Flags]
    public enum Alignment
    {
        /// <summary>
        /// Each basic position is one bit, so one horizontal and one vertical flag can be combined.
        /// </summary>
        None = 0,

        Left = 1 << 0, // 左寄せ
        Right = 1 << 1, // 右寄せ
        HorizontalCenter = 1 << 2, // 中央
        Top = 1 << 3, // 上寄せ
        Bottom = 1 << 4, // 下寄せ
        VerticalCenter = 1 << 5, // 垂直方向に中央

        // 左上
        TopLeft = Top | Left,
        // 右上
        TopRight = Top | Right,
        // 真ん中上
        TopCenter = Top | HorizontalCenter,
        // 左下
        BottomLeft = Bottom | Left,
        // 右下
        BottomRight = Bottom | Right,
        // 真ん中下
        BottomCenter = Bottom | HorizontalCenter,
        // 左真ん中
        CenterLeft = VerticalCenter | Left,
        // 右真ん中
        CenterRight = VerticalCenter | Right,
        // 真ん中
        Center = VerticalCenter | HorizontalCenter
    }

    /// <summary>
    /// 数値を文字列化する際のオプション
    /// </summary>
    [Flags]
    public enum AppendNumberOptions
    {
        None = 0,
        PositiveSign = 1 << 0, // 正の値に符号をつける
        /// <summary>
        /// Marks that the number should be split into digit groups with commas.
        /// </summary>
        NumberGroup = 1 << 1, // 0LLLRRRをLLL,RRRに分割する
    }
}

/*
 * Draws a window as a nine-part frame around a background, with child components on top.
 * Initialize copies bounds, colours, fade durations, slide target and expand mode into the
 * component, then calls Refresh. Refresh rebuilds all nine rectangles from the current transition
 * position, so the window can grow open in width, height or both while it fades in. Draw paints
 * the background, then the frame if it is enabled, then the children through Container.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace Screen.UI
{
    public class WindowPanel : Container
    {
        /// <summary>
        /// ウィンドウ周囲を囲むフレームサイズ
        /// </summary>
        protected static int frameSize = 16;

        protected Rectangle rctTopLeft;
        protected Rectangle rctTopCenter;
        protected Rectangle rctTopRight;
        protected Rectangle rctMiddleLeft;
        protected Rectangle rctMiddleCenter;
        protected Rectangle rctMiddleRight;
        protected Rectangle rctButtomLeft;
        protected Rectangle rctButtomCenter;
        protected Rectangle rctButtomRight;

        public bool IsFrameEnable { get; set; }

        /// <summary>
        /// Leaves the size and rectangles at zero until Initialize or Refresh runs.
        /// </summary>
        public WindowPanel()
        {
        }

        public WindowPanel(int x, int y, int width, int height)
            : this(new Rectangle(x, y, width, height))
        {
        }

        /// <summary>
        /// Defaults: a white frame, a black background at 70% opacity, no fade time and no slide.
        /// </summary>
        public WindowPanel(Rectangle bounds)
            : this(bounds, Color.White, new Color(0f, 0f, 0f, 0.7f),
                    0, 0, Vector2.Zero, ExpandType.Immediate)
        {

        }

        public WindowPanel(Rectangle bounds, int transTime, Vector2 transDest, ExpandType expand)
            : this(bounds, Color.White, new Color(0f, 0f, 0f, 0.7f)
            , transTime, transTime, transDest, expand)
        {

        }

        public WindowPanel(Rectangle bounds, Color frontColor, Color backColor
            , int transOnTime, int transOffTime, Vector2 transDest, ExpandType expand)
        {
            Initialize(bounds, frontColor, backColor, transOnTime, transOffTime, transDest, expand);
            IsFrameEnable = true;
        }

        protected void Initialize(Rectangle bounds, Color frontColor, Color backColor
            , int transOnTime, int transOffTime, Vector2 transDest, ExpandType expand)
        {
            Position = new Vector2(bounds.X, bounds.Y);
            Width = bounds.Width;
            Height = bounds.Height;
            TransitionOnTime = TimeSpan.FromMilliseconds(transOnTime);
            TransitionOffTime = TimeSpan.FromMilliseconds(transOffTime);
            TransDest = transDest;
            ExpandType = expand;
            ForeColor = frontColor;
            BackColor = backColor;

            // Builds the rectangles right away so Draw works before the first Update.
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();
            // クリッピングサイズの計算
            int x = (int)(Position.X + Margin.X + OffsetPos.X);
            int y = (int)(Position.Y + Margin.Y + OffsetPos.Y);
            int wWidth;
            int wHeight;
            // The interior is the bounds less one frame on each side, so bounds of 200x100 give
            // 168x68. TopToButtom scales only the height by the transition position (34 at 0.5),
            // LeftToRight scales only the width, and TopLeftToButtomRight scales both.
            switch (ExpandType)
            {
                case ExpandType.Immediate:
                    wWidth = Bounds.Width - (frameSize * 2);
                    wHeight = Bounds.Height - (frameSize * 2);
                    break;
                case ExpandType.TopToButtom:
                    wWidth = Bounds.Width - (frameSize * 2);
                    wHeight = (int)((Bounds.Height - (frameSize * 2)) * TransitionPosition);
                    break;
                case ExpandType.LeftToRight:
                    wWidth = (int)((Bounds.Width - (frameSize * 2)) * TransitionPosition);
                    wHeight = Bounds.Height - (frameSize * 2);
                    break;
                case ExpandType.TopLeftToButtomRight:
                    wWidth = (int)((Bounds.Width - (frameSize * 2)) * TransitionPosition);
                    wHeight = (int)((Bounds.Height - (frameSize * 2)) * TransitionPosition);
                    break;
                default:
                    wWidth = Bounds.Width - (frameSize * 2);
                    wHeight = Bounds.Height - (frameSize * 2);
                    break;
            }

            rctTopLeft = new Rectangle(x + 0, y + 0, frameSize, frameSize);
            rctTopCenter = new Rectangle(x + frameSize, y + 0, wWidth, frameSize);
            rctTopRight = new Rectangle(x + frameSize + wWidth, y + 0, frameSize, frameSize);
            rctMiddleLeft = new Rectangle(x + 0, y + frameSize, frameSize, wHeight);
            // The background spans the whole window, frame area included, so it shows behind the
            // frame corners and edges.
            rctMiddleCenter = new Rectangle(x + 0, y + 0, wWidth + (frameSize * 2), wHeight + (frameSize * 2));
            rctMiddleRight = new Rectangle(x + frameSize + wWidth, y + frameSize, frameSize, wHeight);
            rctButtomLeft = new Rectangle(x + 0, y + frameSize + wHeight, frameSize, frameSize);
            rctButtomCenter = new Rectangle(x + frameSize, y + frameSize + wHeight, wWidth, frameSize);
            rctButtomRight = new Rectangle(x + frameSize + wWidth, y + frameSize + wHeight, frameSize, frameSize);
        }


        public override void Draw(SpriteBatch sb)
        {
            // Colours are used as they are, since Refresh has already faded them.
            sb.Draw(Sprite.Texture, rctMiddleCenter, Sprite.SourceRectangle("dot"), BackColor);
            if (IsFrameEnable)
            {
                sb.Draw(Sprite.Texture, rctTopLeft, Sprite.SourceRectangle("WinTopLeft"), ForeColor);
                sb.Draw(Sprite.Texture, rctTopCenter, Sprite.SourceRectangle("WinTopCenter"), ForeColor);
                sb.Draw(Sprite.Texture, rctTopRight, Sprite.SourceRectangle("WinTopRight"), ForeColor);
                sb.Draw(Sprite.Texture, rctMiddleLeft, Sprite.SourceRectangle("WinMiddleLeft"), ForeColor);
                sb.Draw(Sprite.Texture, rctMiddleRight, Sprite.SourceRectangle("WinMiddleRight"), ForeColor);
                sb.Draw(Sprite.Texture, rctButtomLeft, Sprite.SourceRectangle("WinBottomLeft"), ForeColor);
                sb.Draw(Sprite.Texture, rctButtomCenter, Sprite.SourceRectangle("WinBottomCenter"), ForeColor);
                sb.Draw(Sprite.Texture, rctButtomRight, Sprite.SourceRectangle("WinBottomRight"), ForeColor);
            }
            base.Draw(sb);
        }
    }
}

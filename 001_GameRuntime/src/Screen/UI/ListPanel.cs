/*
 * Shows a vertical list of entries inside a framed window, laying out, updating and drawing only a
 * sliding slice of ListViewSize rows at a time. NextItem and PrevItem move the selection index and
 * the first visible index together. Update then works out the last visible index, stacks the
 * visible entries one row pitch apart, gives focus only to the selected one, and sizes the scroll
 * bar from the item count. Draw reads the range and bar rectangle that Update produced, so Update
 * has to run before Draw each frame. OnSelectListEntry passes the current index to the selected
 * entry.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Screen.UI;

namespace Screen.UI
{
    public class ListPanel : WindowPanel
    {
        /// <summary>
        /// 上下スクロールバーのサイズ
        /// </summary>
        protected static int barSize = 8;

        /// <summary>
        /// Row pitch: the tallest entry height seen by AddComponent. Each visible row is placed
        /// this many pixels below the one before it.
        /// </summary>
        protected int maxListHeight;
        /// <summary>
        /// Index of the first visible entry; the visible range runs from here up to, but not
        /// including, viewButtomIdx.
        /// </summary>
        protected int viewTopIdx;
        protected int viewButtomIdx;

        protected Rectangle rctScrTop;
        protected Rectangle rctScrMiddle;
        protected Rectangle rctScrButtom;
        protected Rectangle rctScrBar;
        protected bool isShowScrBar;

        /// <summary>
        /// Index of the selected entry. NextItem and PrevItem wrap it within the item count, but
        /// the setter accepts any value.
        /// </summary>
        protected int selectionIdx;

        /// <summary>
        /// If the index is out of range or the item is not a ListEntry, the exception is caught and
        /// only its stack trace is printed to the console.
        /// </summary>
        public void OnSelectListEntry()
        {
            try
            {
                ListEntry entry = (ListEntry)Items[selectionIdx];
                entry.OnSelectEntry(selectionIdx);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
        
        public int SelectionIdx
        {
            get
            {
                return selectionIdx;
            }
            set
            {
                selectionIdx = value;
            }
        }
        
        public int ListViewSize { get; set; }
        
        public ListPanel()
            : this(new Rectangle(0, 0, 0, 0))
        {
        }

        public ListPanel(int x, int y, int width, int height)
            : this(new Rectangle(x, y, width, height))
        {
        }

        public ListPanel(Rectangle bounds)
            : this(bounds, Color.White, new Color(0f, 0f, 0f, 0.7f),
                    0, 0, Vector2.Zero, ExpandType.Immediate)
        {

        }

        public ListPanel(Rectangle bounds, int transTime, Vector2 transDest, ExpandType expand)
            : this(bounds, Color.White, new Color(0f, 0f, 0f, 0.7f)
            , transTime, transTime, transDest, expand)
        {

        }

        public ListPanel(Rectangle bounds, Color frontColor, Color backColor
            , int transOnTime, int transOffTime, Vector2 transDest, ExpandType expand)
        {
            Initialize(bounds, frontColor, backColor, transOnTime, transOffTime, transDest, expand);
            ListViewSize = 3;
            // The scroll bar parts sit in a column frameSize in from the right edge: the up arrow
            // one barSize below the top, the track below it, and the down arrow right after the
            // track. For bounds (0,0,200,100) this gives up (184,8,8,8), track (184,16,8,68) and
            // down (184,84,8,8).
            int x = bounds.X + bounds.Width - frameSize;
            int y = bounds.Y;
            y += barSize;
            rctScrTop = new Rectangle(x, y, barSize, barSize);
            y += barSize;
            rctScrMiddle = new Rectangle(x, y, barSize, bounds.Height - frameSize - (barSize * 2));
            rctScrButtom = new Rectangle(x, y + rctScrMiddle.Height, barSize, barSize);
            IsFrameEnable = true;
        }

        public override void Update(GameTime gameTime, bool isFocused)
        {
            // The base call has already updated every child with the panel's focus and reset its
            // offset. The loop below repositions the visible entries and updates them again, with
            // focus only on the selected one.
            base.Update(gameTime, isFocused);

#region スクロールバー
            viewButtomIdx = viewTopIdx + ListViewSize;
            if (viewButtomIdx > Items.Count) viewButtomIdx = Items.Count;
            int idx = 0;
            Vector2 offsetVec = new Vector2(0f, (float)maxListHeight);
            for (int i = viewTopIdx; i < viewButtomIdx; i++)
            {
                // Rows are stacked down from the panel position: the third visible row (idx 2)
                // with a pitch of 20 is offset 40 pixels down.
                Items[i].OffsetPos = (Position + (offsetVec * (float)idx));
                if (i == SelectionIdx)
                {
                    Items[i].Update(gameTime, true);
                }
                else
                {
                    Items[i].Update(gameTime, false);
                }
                idx++;
            }
            //=========================================================
            //バーの大きさと位置
            isShowScrBar = false;
            // The bar appears only when there are more entries than rows in view.
            if (Items.Count > ListViewSize)
            {
                isShowScrBar = true;
            }
            if (isShowScrBar)
            {
                // Example: a track 68 high at Y 16, 10 items and 3 rows in view. iI is 68/10
                // (integer division) + 1 = 7 pixels per step, and the bar is 68*3/10 = 20 high. At
                // the last top index, 7, the bar's Y is 49 + 16 - 1 = 64, so it ends exactly at
                // the track end, 84.
                int iL = 1; //1つの大きさ
                if (Items.Count > 0) iL = Items.Count;
                float iI = (float)(rctScrMiddle.Height / iL) + 1; //ずれ
                //バーの大きさ、=1要素の大きさ
                int iJ = rctScrMiddle.Height * ListViewSize / iL;
                if (ListViewSize > iL) iJ = rctScrMiddle.Height;
                //上部に寄せる
                int iK = (int)(iI * viewTopIdx) + rctScrMiddle.Y - 1;
                int iMax = rctScrMiddle.Y + rctScrMiddle.Height;
                int iMax2 = iK + iJ;
                // If the bar would run past the bottom of the track, it is pulled up so its bottom
                // edge lines up with the track end.
                if (iMax2 > iMax) iK -= iMax2 - iMax;


                rctScrBar = new Rectangle(rctScrMiddle.X, iK, barSize, iJ);
            }
            #endregion
        }

        public override void Draw(SpriteBatch sb)
        {
            // The background and frame are drawn here with alpha scaled by BackAlpha and
            // ForeAlpha. WindowPanel.Draw is not called, so children are drawn only through the
            // visible-range loop at the end.
            sb.Draw(Sprite.Texture, rctMiddleCenter, Sprite.SourceRectangle("dot"), BackColor * BackAlpha);
            Color color = ForeColor * ForeAlpha;
            if (IsFrameEnable)
            {
                sb.Draw(Sprite.Texture, rctTopLeft, Sprite.SourceRectangle("WinTopLeft"), color);
                sb.Draw(Sprite.Texture, rctTopCenter, Sprite.SourceRectangle("WinTopCenter"), color);
                sb.Draw(Sprite.Texture, rctTopRight, Sprite.SourceRectangle("WinTopRight"), color);
                sb.Draw(Sprite.Texture, rctMiddleLeft, Sprite.SourceRectangle("WinMiddleLeft"), color);
                sb.Draw(Sprite.Texture, rctMiddleRight, Sprite.SourceRectangle("WinMiddleRight"), color);
                sb.Draw(Sprite.Texture, rctButtomLeft, Sprite.SourceRectangle("WinBottomLeft"), color);
                sb.Draw(Sprite.Texture, rctButtomCenter, Sprite.SourceRectangle("WinBottomCenter"), color);
                sb.Draw(Sprite.Texture, rctButtomRight, Sprite.SourceRectangle("WinBottomRight"), color);
            }

            #region スクロールバー
            // The scroll bar is hidden during fade-in and fade-out and drawn only in the Active
            // state.
            if (isShowScrBar && State == UIState.Active)
            {
                sb.Draw(Sprite.Texture, rctScrMiddle, Sprite.SourceRectangle("scr_back"), color);
                sb.Draw(Sprite.Texture, rctScrBar, Sprite.SourceRectangle("scr_front"), color);
                sb.Draw(Sprite.Texture, rctScrTop, Sprite.SourceRectangle("scr_up"), color);
                sb.Draw(Sprite.Texture, rctScrButtom, Sprite.SourceRectangle("scr_down"), color);
            }
            #endregion

            for (int i = viewTopIdx; i < viewButtomIdx; i++)
            {
                Items[i].Draw(sb);
            }
        }


        /// <summary>
        /// Only ListEntry items are accepted; anything else is dropped without notice.
        /// </summary>
        public override void AddComponent(UIComponent item)
        {
            if (item is ListEntry)
            {
                if (item.Height > maxListHeight)
                {
                    maxListHeight = item.Height;
                }

                base.AddComponent(item);
            }
        }

        public virtual void NextItem()
        {
            SelectionIdx++;
            if (SelectionIdx > Items.Count - 1)
            {
                SelectionIdx = 0;
                viewTopIdx = 0;
            }
            // Scrolls down one row once the selection passes the last visible row while more items
            // remain below. With 5 items and 3 rows, moving from 2 to 3 shifts the top from 0 to
            // 1.
            if (SelectionIdx > viewTopIdx + ListViewSize - 1 && viewTopIdx + ListViewSize < Items.Count)
            {
                viewTopIdx++;
            }
        }

        public virtual void PrevItem()
        {
            SelectionIdx--;
            if (SelectionIdx < 0)
            {
                // Wrapping to the last item shows the final ListViewSize rows. With fewer items
                // than rows the top goes negative and is clamped to 0 below.
                SelectionIdx = Items.Count - 1;
                viewTopIdx = Items.Count - ListViewSize;
            }
            if (viewTopIdx > SelectionIdx)
            {
                viewTopIdx--;
            }
            if (viewTopIdx < 0) viewTopIdx = 0;
        }
    }
}

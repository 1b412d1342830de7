/*
 * Keeps a scrolling log of list entries, shown 20 rows at a time, with no frame and a transparent
 * background by default. Entries are added at the end, and the oldest is dropped once the list has
 * grown past 100. NextItem and PrevItem scroll the view by one row without moving the selection.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Script.UI
{
    public class TextLogPanel : global::Screen.UI.ListPanel
    {
        const int MAX_LOG_SIZE = 100;
        const int LIST_VIEW_SIZE = 20;

        public TextLogPanel(int x, int y, int width, int height)
            : this(new Rectangle(x, y, width, height))
        {
        }

        public TextLogPanel(Rectangle bounds)
            : this(bounds, Color.White, new Color(0, 0, 0, 0),
                    0, 0, Vector2.Zero, global::Screen.UI.ExpandType.Immediate)
        {

        }

        public TextLogPanel(Rectangle bounds, int transTime, Vector2 transDest, global::Screen.UI.ExpandType expand)
            : this(bounds, Color.White, new Color(0, 0, 0, 0)
            , transTime, transTime, transDest, expand)
        {

        }

        public TextLogPanel(Rectangle bounds, Color frontColor, Color backColor
            , int transOnTime, int transOffTime, Vector2 transDest, global::Screen.UI.ExpandType expand)
            : base(bounds, frontColor, backColor, transOnTime, transOffTime, transDest, expand)
        {
            ListViewSize = LIST_VIEW_SIZE;
            IsFrameEnable = false;
        }

        public override void Update(GameTime gameTime, bool isFocused)
        {
            base.Update(gameTime, isFocused);

            foreach (global::Screen.UI.UIComponent item in Items)
            {
                // Clears the focus that the base update gave the selected entry, so no log entry
                // is left marked as focused.
                item.IsFocused = false;
            }
        }

        public override void AddComponent(global::Screen.UI.UIComponent item)
        {
            if (item is global::Screen.UI.ListEntry)
            {
                // Removal happens before adding, so the list settles at 101 entries: at 101, one
                // is removed and one is added.
                if (Items.Count > MAX_LOG_SIZE)
                {
                    Items.RemoveAt(0);
                }
                if (item.Height > maxListHeight)
                {
                    maxListHeight = item.Height;
                }

                base.AddComponent(item);
            }
        }
        public void SelectTail()
        {
            //表示エントリーが以下だったら表示しない
            if (Items.Count - 1 >= ListViewSize)
                viewTopIdx = Items.Count - ListViewSize;
        }
        public override void NextItem()
        {
            // Scrolls down until the last entry sits on the bottom row; with 25 entries the top
            // stops at 5.
            if (viewTopIdx + ListViewSize <= Items.Count - 1)
            {
                viewTopIdx++;
            }
        }

        public override void PrevItem()
        {
            if (viewTopIdx > 0)
            {
                viewTopIdx--;
            }
        }

    }
}

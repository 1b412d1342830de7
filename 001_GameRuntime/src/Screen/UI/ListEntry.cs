/*
 * Draws one list row as a label. When the row is focused and active, it swaps the fore and back
 * colors and lays a pulsing highlight behind the text. The Selected event reports a chosen index
 * through OnSelectEntry.
 */
namespace Screen.UI
{
	using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Screen.Input;
    using System;
    
    public class ListEntry : Label
    {
		public event EventHandler<SelectEntryEventArgs> Selected;

		protected internal virtual void OnSelectEntry(int selectedIdx)
		{
			if (this.Selected != null)
			{
			    // The index passed in is forwarded unchanged. This row does not check that it
			    // refers to itself.
			    this.Selected(this, new SelectEntryEventArgs(selectedIdx));
			}
		}

		public ListEntry(string text, SpriteFont font, Rectangle bounds, UIAlignment align, Vector2 margin, Color foreColor, Color backColor, int transOnTime, int transOffTime, Vector2 transDest)
		{
		    this.Initialize(text, font, bounds, align, margin, foreColor, backColor, transOnTime, transOffTime, transDest);
		}

        public override void Draw(SpriteBatch sb)
        {
            #region 選択フィールドエフェクト

            // Taking the absolute value of sin(2·totalTime) gives a value from 0 to 1, which is
            // mapped to 0.21–0.91. For example, a peak of 1 gives (1 + 0.3) × 0.7 = 0.91. The
            // highlight's alpha therefore pulses but never fully vanishes.
            float ef = (float)Math.Sin(totalTime * 2);
            if (0 > ef) ef *= -1;
            ef += 0.3f;
            ef *= 0.7f;

            //選択中のエントリはカラーを反転＆背景セルに色付け
            Color oldFCol = this.ForeColor;
            Color oldBCol = this.BackColor;
            if (this.IsFocused && this.State == UIState.Active)
            {
                this.ForeColor = oldBCol;
                this.BackColor = oldFCol;

                Vector2 size = this.Font.MeasureString(this.Text);
                // The highlight covers only the measured text, 4 pixels shorter than its height,
                // not the whole bounds.
                Rectangle wrect = new Rectangle(
                    this.Bounds.X,
                    this.Bounds.Y,
                    (int)size.X,
                    (int)(size.Y - 4));
                sb.Draw(
                    texture: UIComponent.Sprite.Texture,
                    destinationRectangle: wrect,
                    sourceRectangle: UIComponent.Sprite.SourceRectangle("sel_back"),
                    color: new Color(0.5f, 0.5f, 0.7f, ef));
            }

            #endregion

            //ラベルテキストを描画
            base.Draw(sb);

            //カラーを復旧
            this.ForeColor = oldFCol;
            // The colors are restored after base.Draw, so the swap affects only this frame's
            // drawing and never leaves the properties changed.
            this.BackColor = oldBCol;
        }
    }
}

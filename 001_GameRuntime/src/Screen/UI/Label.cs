/*
 * Text label that sizes its box to the measured text unless explicit sizes are given, aligns the
 * text inside that box, and draws it with an outline while active. The shorter constructors
 * forward to the full one, defaulting to margin (1, 3), white on black and zero transition times.
 * Initialize stores the settings and calls Refresh, which turns the stored box corner into the
 * text's top-left for the chosen alignment.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Screen.UI
{
	/// <summary>
	/// ラベルコンポーネント
	/// </summary>
	public class Label : UIComponent
	{
		private string text = string.Empty;
		public string Text { get { return text; } set { text = value; } }	// 描画文字

		public SpriteFont Font { get; set; }

		/// <summary>
		/// Half the measured text size, used as the pivot for rotation and scale. It reads Font, so
		/// Font must be set before Origin is used.
		/// </summary>
		public override Vector2 Origin { get { return Font.MeasureString(Text) / 2; } }

		/// <summary>
		/// ラベル矩形位置
		/// </summary>
		private Vector2 filanPos;

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public Label() : base() { }
		/// <summary>
		/// A zero width and height make Initialize fall back to the measured text size. TopLeft
		/// keeps the text at (posX, posY).
		/// </summary>
		public Label(string text, SpriteFont font, int posX, int posY)
			: this(text, font, new Rectangle(posX, posY, 0, 0), UIAlignment.TopLeft, new Vector2(1, 3), Color.White, Color.Black, 0, 0, Vector2.Zero)
		{ }
		public Label(string text, SpriteFont font, Rectangle bounds, UIAlignment align)
		: this(text, font, bounds, align, new Vector2(1, 3), Color.White, Color.Black, 0, 0, Vector2.Zero)
		{ }
		/// <summary>
		/// The one transition time is used for both the on and the off transition.
		/// </summary>
		public Label(string text, SpriteFont font, Rectangle bounds, UIAlignment align, int transTime, Vector2 transDest)
		: this(text, font, bounds, align, new Vector2(1, 3), Color.White, Color.Black, transTime, transTime, transDest)
		{ }
		public Label(string text, SpriteFont font, Rectangle bounds, UIAlignment align
			, Vector2 margin, Color foreColor, Color backColor, int transOnTime, int transOffTime, Vector2 transDest)
			: base()
		{
			Initialize(text, font, bounds, align, margin, foreColor, backColor, transOnTime, transOffTime, transDest);
		}

		protected void Initialize(string text, SpriteFont font, Rectangle bounds, UIAlignment align
			, Vector2 margin, Color foreColor, Color backColor, int transOnTime, int transOffTime, Vector2 transDest)
		{
			this.Font = font;
			this.Text = text;

			this.Position = new Vector2(bounds.X, bounds.Y);
			// Keeps the box corner, because Refresh overwrites Position with the aligned text
			// position and must start from the corner each time.
			filanPos = this.Position;

			var size = font.MeasureString(text);

			// A zero or negative bounds size means size to the text. Example: bounds width 0 with
			// text measuring 48 by 16 gives Width 48 and Height 16.
			if (bounds.Width > 0) this.Width = bounds.Width;
			else this.Width = (int)size.X;

			if (bounds.Height > 0) this.Height = bounds.Height;
			else this.Height = (int)size.Y;

			this.Align = align;
			this.Margin = margin;

			this.ForeColor = foreColor;
			this.BackColor = backColor;

			this.TransitionOnTime = TimeSpan.FromMilliseconds(transOnTime);
			this.TransitionOffTime = TimeSpan.FromMilliseconds(transOffTime);
			this.TransDest = transDest;

			this.Scale = Vector2.One;
			// ラベルは回転させない！
			this.Rotation = 0;

			// 配置
			Refresh();
		}

		/// <summary>
		/// 再描画処理
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();

			// Resets to the stored corner first, so repeated Refresh calls do not push the label
			// further each time.
			Position = filanPos;

			float placeX = 0f;
			float placeY = 0f;

			// Multiplied by Scale, so alignment uses the scaled text size.
			var size = Font.MeasureString(this.Text) * Scale;

			switch (Align)
			{
				case UIAlignment.TopLeft:
					placeX = Position.X;
					placeY = Position.Y;
					break;
				case UIAlignment.TopCenter:
					// Example: a box at X 100 with Width 200 and text 60 wide gives placeX 100 +
					// 100 - 30 = 170.
					placeX = Position.X + Width / 2 - size.X / 2;
					placeY = Position.Y;
					break;
				case UIAlignment.TopRight:
					placeX = Position.X + Width - size.X;
					placeY = Position.Y;
					break;
				case UIAlignment.MiddleLeft:
					placeX = Position.X;
					placeY = Position.Y + Height / 2 - size.Y / 2;
					break;
				case UIAlignment.MiddleCenter:
					placeX = Position.X + Width / 2 - size.X / 2;
					placeY = Position.Y + Height / 2 - size.Y / 2;
					break;
				case UIAlignment.MiddleRight:
					placeX = Position.X + Width - size.X;
					placeY = Position.Y + Height / 2 - size.Y / 2;
					break;
				case UIAlignment.BottomLeft:
					placeX = Position.X;
					placeY = Position.Y + Height - size.Y;
					break;
				case UIAlignment.BottomCenter:
					placeX = Position.X + Width / 2 - size.X / 2;
					placeY = Position.Y + Height - size.Y;
					break;
				case UIAlignment.BottomRight:
					placeX = Position.X + Width - size.X;
					placeY = Position.Y + Height - size.Y;
					break;
			}

			// 画面位置を加味する
			Position = new Vector2(placeX, placeY);
		}

		/// <summary>
		/// ラベルの描画（アクティブ時は輪郭線付き）
		/// </summary>
		/// <param name="sb">描画に使用するスプライト制御クラス</param>
		public override void Draw(SpriteBatch sb)
		{
			// Scale is multiplied by TransitionPosition, so the text size follows the transition.
			// Each colour is multiplied by its alpha.
			var scale = Scale * TransitionPosition;
			var foreColor = ForeColor * ForeAlpha;
			var backColor = BackColor * BackAlpha;

			// While active, the text is first drawn six times in the back colour, one pixel off
			// along x, y and the diagonal in both directions, forming an outline under the
			// foreground pass.
			if (State == UIState.Active)
			{
				sb.DrawString(Font, Text, Origin + OffsetPos + Position + Margin - Vector2.One, backColor, Rotation, Origin, scale, SpriteEffects.None, 0);
				sb.DrawString(Font, Text, Origin + OffsetPos + Position + Margin - Vector2.UnitX, backColor, Rotation, Origin, scale, SpriteEffects.None, 0);
				sb.DrawString(Font, Text, Origin + OffsetPos + Position + Margin - Vector2.UnitY, backColor, Rotation, Origin, scale, SpriteEffects.None, 0);
				sb.DrawString(Font, Text, Origin + OffsetPos + Position + Margin + Vector2.One, backColor, Rotation, Origin, scale, SpriteEffects.None, 0);
				sb.DrawString(Font, Text, Origin + OffsetPos + Position + Margin + Vector2.UnitX, backColor, Rotation, Origin, scale, SpriteEffects.None, 0);
				sb.DrawString(Font, Text, Origin + OffsetPos + Position + Margin + Vector2.UnitY, backColor, Rotation, Origin, scale, SpriteEffects.None, 0);
			}
			// Adding Origin cancels the centred origin, so the text's top-left lands at Position
			// plus offset and margin while rotation and scale pivot on the centre.
			sb.DrawString(Font, Text, Origin + OffsetPos + Position + Margin, foreColor, Rotation, Origin, scale, SpriteEffects.None, 0);
		}
	}
}

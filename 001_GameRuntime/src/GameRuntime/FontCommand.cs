/*
 * Draws text for a character with a SpriteFont looked up by SheetName in the state's font table.
 * Name is the text itself. When UseVariable is set, Name is a format string whose {0} is filled
 * with the value Variable reads from the current state. Text goes at the character position with
 * the state's colour, rotation and scale, and the image offset negated as its origin.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;

namespace GameRuntime
{
	/// <summary>
	/// 文字列を描画するコマンド
	/// </summary>
	[TypeConverter(typeof(PropertyDisplayConverter))]
	public class FontCommand : DrawCommand
	{
		#region オリジナル・プロパティ

		/// <summary>
		/// 可変引数を使うかどうか
		/// </summary>
		public bool UseVariable { get; set; }
		
		/// <summary>
		/// イメージ名に指定を行う（使用する場合は、必ず{0}の書式を含める）
		/// </summary>
		public VariableReference Variable { get; set; }

		public FontCommand() : base()
		{
			// Clone calls Variable.Clone() with no null check, so Variable starts non-null here.
			Variable = new VariableReference();
		}
		#endregion

		#region 基底クラスの機能
		
		/// <summary>
		/// フォントの描画（スコア或いはフレーム数・フェーズを表示など）
		/// </summary>
		public override void Draw(CharacterState stat, SpriteBatch sb, float depth)
		{
			SpriteFont font;
			// An unknown font key draws nothing for this frame instead of throwing.
			if (!stat.SpriteFonts.TryGetValue(SheetName, out font)) return;
			
			// 表示固有の条件
			if (UseVariable)
				sb.DrawString(
						font,							// フォント
						string.Format(Name, Variable.GetValue(stat)),		// 表示文字列
						stat.Position,					// 表示位置
						stat.CurColor,					// 表示色
						stat.CurRotation,				// 表示角度
						-OffsePose,						// 表示中央位置
						stat.CurScale,					// 表示倍率
						SpriteEffects.None,				// X反転：全て無効
						depth							// 奥行き：描画コンポーネント依存
					);
			else
				sb.DrawString(
						font,							// フォント
						Name,							// 表示文字列
						stat.Position,					// 表示位置
						stat.CurColor,					// 表示色
						stat.CurRotation,				// 表示角度
						-OffsePose,						// 表示中央位置
						stat.CurScale,					// 表示倍率
						SpriteEffects.None,				// X反転：全て無効
						depth							// 奥行き：描画コンポーネント依存
					);
		}

		public override AbstractCommand Clone()
		{
			FontCommand fontCmd = new FontCommand();
			fontCmd.ActiveFrameNum = this.ActiveFrameNum;
			fontCmd.ImagePosX = this.ImagePosX;
			fontCmd.ImagePosY = this.ImagePosY;
			fontCmd.Name = this.Name;
			fontCmd.ReverseX = this.ReverseX;
			fontCmd.ReverseY = this.ReverseY;
			fontCmd.SheetName = this.SheetName;
			
			fontCmd.UseVariable = this.UseVariable;
			// The reference is copied through its own Clone rather than assigned directly.
			fontCmd.Variable = this.Variable.Clone();

			return fontCmd;
		}

		public override string ToString()
		{
			// Order is padded to three digits, so Order 7 shows as 007.
			return string.Format("{0:D3}：{1} - {2} / {3} 【{4}】", 
				Order, CommandName.ﾌｫﾝﾄ.ToString(), SheetName, Name, ActiveFrameNum);
		}

		#endregion
	}
}

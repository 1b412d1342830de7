/*
 * Draws one frame from a sprite sheet. The sheet is found by SheetName and the source rectangle by
 * Name. The frame is drawn at the character position with the state's colour, rotation, scale and
 * flip effects. Clone copies the drawing properties into a new instance.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;

namespace GameRuntime
{
	/// <summary>
	/// 静止画および連番アニメーションを制御するコマンド
	/// </summary>
	[TypeConverter(typeof(PropertyDisplayConverter))]
	public class ImageCommand : DrawCommand
	{

		#region 基底クラスの機能

		/// <summary>
		/// スプライトの描画
		/// </summary>
		/// <param name="stat"></param>
		/// <param name="sb"></param>
		/// <param name="depth"></param>
		public override void Draw(CharacterState stat, SpriteBatch sb, float depth)
		{
			SpriteSheet sheet;
			// A missing sheet, or a sheet with no loaded texture, skips drawing for this frame.
			if (!stat.SpriteSheets.TryGetValue(SheetName, out sheet)) return;
			if (sheet.Texture == null) return;
			
			sb.Draw(
				sheet.Texture,	// テクスチャ
				stat.Position,			// 表示位置
				sheet.SourceRectangle(Name),
				stat.CurColor,			// 表示色
				stat.CurRotation,		// 表示角度
				-OffsePose,				// 表示中央位置
				stat.CurScale,			// 表示倍率
				stat.SpriteEffects,		// X・Y反転を考慮する
				depth					// 奥行は描画コンポーネント依存
			);
		}

		public override AbstractCommand Clone()
		{
			ImageCommand imageCmd = new ImageCommand();
			imageCmd.ActiveFrameNum = this.ActiveFrameNum;
			imageCmd.ImagePosX = this.ImagePosX;
			imageCmd.ImagePosY = this.ImagePosY;
			imageCmd.Name = this.Name;
			imageCmd.ReverseX = this.ReverseX;
			imageCmd.ReverseY = this.ReverseY;
			imageCmd.SheetName = this.SheetName;
			
			return imageCmd;
		}

		public override string ToString()
		{
			// Same layout as the font command's listing text, with the image label instead.
			return string.Format("{0:D3}：{1} - {2} / {3} 【{4}】", 
				Order, CommandName.ｲﾒｰｼﾞ.ToString(), SheetName, Name, ActiveFrameNum);
		}

		#endregion
	}
}

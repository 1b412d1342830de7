/*
 * Base for commands that render something for a character. Running the command through UpdateState
 * records it as the state's current draw command, with ActiveFrameNum as the draw duration.
 * Subclasses implement Draw, which reads the same CharacterState. The two image position
 * properties form an offset from the character centre, and both subclasses pass it negated as the
 * draw origin.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;

namespace GameRuntime
{
	/// <summary>
	/// 描画コマンドの基底クラス
	/// </summary>
	[TypeConverter(typeof(PropertyDisplayConverter))]
	public abstract class DrawCommand : AbstractCommand
	{
		#region フィールド
		private string sheetName = string.Empty;
		private string assetName = "dummy";
		#endregion

		#region オリジナル・プロパティ
		/// <summary>
		/// スプライトシートの名称（KEY用）
		/// </summary>
		[Category("イメージ"), PropertyDisplayName("スプライトシート名称"),
		Description("スプライトシートの名称(Key)")]
		public string SheetName { get { return sheetName; } set { sheetName = value; } }

		/// <summary>
		/// イメージの名称（KEY用）
		/// </summary>
		[Category("イメージ"), PropertyDisplayName("イメージ名称"),
		Description("イメージの名称(Key)")]
		public string Name { get { return assetName; } set { assetName = value; } }

		/// <summary>
		/// 表示位置
		/// </summary>
		public Vector2 OffsePose
		{
			// Rebuilt from ImagePosX and ImagePosY on every read and has no setter, so change the
			// two int properties instead.
			get
			{
				return new Vector2(ImagePosX, ImagePosY);
			}
		}

		/// <summary>
		/// 表示位置（Ｘ）
		/// </summary>
		[Category("イメージ"), PropertyDisplayName("イメージX座標"),
		Description("キャラクター中心からのオフセット位置（X）")]
		public int ImagePosX { get; set; }

		/// <summary>
		/// 表示位置（Ｙ）
		/// </summary>
		[Category("イメージ"), PropertyDisplayName("イメージY座標"),
		Description("キャラクター中心からのオフセット位置（Y）")]
		public int ImagePosY { get; set; }

		/// <summary>
		/// 左右反転表示するかどうか
		/// </summary>
		[Category("イメージ"), PropertyDisplayName("反転描画（水平）"),
		Description("有効にすると描画時にキャラクター向きに影響されない")]
		public bool ReverseX { get; set; }

		/// <summary>
		/// 上下反転表示するかどうか
		/// </summary>
		[Category("イメージ"), PropertyDisplayName("反転描画（垂直）"),
		Description("有効にすると描画時にキャラクター向きに影響されない")]
		public bool ReverseY { get; set; }

		#endregion

		#region 基底クラスの機能

		/// <summary>
		/// Always returns true after writing this command and its frame count into the state. Any
		/// draw command the state held before is replaced.
		/// </summary>
		public override bool UpdateState(CharacterState stat)
		{
			base.UpdateState(stat);
			stat.DrawCmd = this;
			stat.DrawFrame = ActiveFrameNum;
			return true;
		}

		// 描画メソッド（抽象）
		public abstract void Draw(CharacterState stat, SpriteBatch sb, float depth);

		#endregion
	}
}

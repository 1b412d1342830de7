/*
 * Base type for character script commands: each carries a frame count and a display order, changes
 * a CharacterState through UpdateState, and sorts by Order through CompareTo. Subclasses override
 * UpdateState, Clone and ToString; the base versions return true, null and an error-labelled line.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace GameRuntime
{
	/// <summary>
	/// コマンドクラスの基底
	/// </summary>
	[TypeConverter(typeof(PropertyDisplayConverter))]
	public abstract class AbstractCommand : IComparable
	{
		/// <summary>
		/// グローバル乱数（シード指定無し）
		/// </summary>
		protected static Random rand = new Random();

		/// <summary>
		/// Excluded from XML serialization, so a deserialized command has this reference unset
		/// until code assigns it.
		/// </summary>
		[XmlIgnore]
		public CharacterScript parent;

		#region オリジナル・プロパティ

		/// <summary>
		/// 有効フレーム数
		/// </summary>
		[Category("Common"), PropertyDisplayName("有効フレーム数"),
		Description("コマンドの有効フレーム数（フレームレートに応じて内部で時間に調整される）。Logic系コマンドでは無視される。")]
		public virtual int ActiveFrameNum { get; set; }

		/// <summary>
		/// 表示順
		/// </summary>
		public int Order { get; set; }

		#endregion

		#region 基底クラスの機能
		/// <summary>
		/// Sorts ascending by Order: Order 5 against Order 2 gives 3, so this command comes after.
		/// A null or non-command argument returns 1.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null) return 1;
			if (!(obj is AbstractCommand)) return 1;
			
			return Order - (obj as AbstractCommand).Order;
		}

		/// <summary>
		/// （ゲームランタイム時）フレームごとにコマンド側から呼び出される、状態遷移メソッド
		/// </summary>
		/// <param name="stat"></param>
		/// <returns></returns>
		public virtual bool UpdateState(CharacterState stat)
		{
			return true;
		}

		public override string ToString()
		{
			return string.Format("{0:D3}：指定なし（エラー）", Order);
		}

		public virtual AbstractCommand Clone()
		{
			return null;
		}
		#endregion
	}
}

/*
 * Holds one hit region of a character: its kind, its rectangle and the damage an attack hit deals,
 * with display names for a property editor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;

namespace GameRuntime
{
	/// <summary>
	/// 判定情報
	/// </summary>
	[TypeConverter(typeof(PropertyDisplayConverter))]
	public class CollisionInfo
	{
		/// <summary>
		/// 判定タイプ
		/// </summary>
		[PropertyDisplayName("種類"),
		Description("当たり判定の種類")]
		public CollisionType Type { get; set; }

		/// <summary>
		/// 判定領域 
		/// </summary>
		[PropertyDisplayName("領域"),
		Description("当たり判定領域（矩形）")]
		public Rectangle Collision { get; set; }

		/// <summary>
		/// ダメージ量
		/// </summary>
		[PropertyDisplayName("ダメージ量"),
		Description("攻撃判定における、ヒット時の与ダメージ量")]
		public int DamageValue { get; set; }

		public CollisionInfo()
		{
			Type = CollisionType.None;
		}
		/// <summary>
		/// Chains to the parameterless constructor, so the type still starts as None.
		/// </summary>
		public CollisionInfo(Rectangle region) : this()
		{
			this.Collision = region;
		}
	}
}

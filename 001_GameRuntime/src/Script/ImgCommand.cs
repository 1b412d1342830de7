using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Script
{
	/// <summary>
	/// Script Command: IMG
	/// </summary>
	public class ImgCommand : DrawCommand
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public ImgCommand(IEngine engine, string[] command) : base(engine, command) { }

		/// <summary>
		/// 画像を描画する
		/// </summary>
		public override void Draw(SpriteBatch sb)
		{
			// This combines the transition fade with the colour's own alpha. For example,
			// TransitionPosition 0.25 with A 255 gives 0.75. It scales the colour taken as opaque,
			// so the colour's alpha counts once.
			float alpha = (1f - TransitionPosition) * (this.Color.A / 255f);
			Color color = new Color(this.Color.R, this.Color.G, this.Color.B) * alpha;

			// レンダリングターゲットを表示
			if (this.DrawName == RENDER_TRG)
			{
				Texture2D texture = this.Engine.RenderTarget;
				// Integer division rounds the origin down: a width of 101 gives 50.
				Vector2 center = new Vector2(texture.Width / 2, texture.Height / 2);
				sb.Draw(
					texture,
					this.Position,
					null,
					color,
					this.Rotation,
					center,
					this.Scale,
					this.SpriteEffect,
					0);
			}
			// テクスチャを取得して表示し(使い捨て画像)
			// 取得できない場合はスプライトシートから表示
			else
			{
				Texture2D texture;
				try
				{
					// Loose textures take priority. The sprite sheet is used only for names that
					// are not in Textures.
					if (this.Engine.Textures.TryGetValue(this.DrawName, out texture))
					{
						Vector2 center = new Vector2(texture.Width / 2, texture.Height / 2);
						sb.Draw(
							texture,
							this.Position,
							null,
							color,
							this.Rotation,
							center,
							this.Scale,
							this.SpriteEffect,
							0);
					}
					else
					{
						// スプライトシートから表示
						SpriteSheet imgset = this.Engine.Sprite;
						Rectangle srcRect = imgset.SourceRectangle(this.DrawName);
						Vector2 center = new Vector2(srcRect.Width / 2, srcRect.Height / 2);
						sb.Draw(
							imgset.Texture,
							this.Position,
							srcRect,
							color,
							this.Rotation,
							center,
							this.Scale,
							this.SpriteEffect,
							0);
					}
				}
				catch (Exception e)
				{
					// Any exception while drawing erases this command instead of propagating.
					Console.WriteLine(e);
					Erase();
				}
			}
		}

		/// <summary>
		/// 文字列表現
		/// </summary>
		public override string ToString()
		{
			return string.Format("IMG:[{0}], Tex:[{1}], Pos:[{2},{3}], Order:{4}, Scale:{5}, Rotate:{6}, Color:{7}, Sprite:{8}, {9}:{10}",
				this.Name,
				this.DrawName,
				this.Position.X,
				this.Position.Y,
				this.Order,
				this.Scale,
				this.Rotation,
				this.Color,
				this.SpriteEffect,
				this.State,
				this.TransitionPosition);
		}

		/// <summary>
		/// レンダリングターゲットを指すテクスチャキー
		/// </summary>
		private static string RENDER_TRG = "%RENDER%";
	}
}

/*
 * Base class for animation script parts. Its Initialize and Draw methods do nothing and its Update
 * reports false until a subclass overrides them; the content serializer fills the frame interval
 * through its protected setter.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameRuntime
{
    public class ScriptPart
    {
        /// <summary>
        /// パーツによって設定可能な再生フレーム時間
        /// </summary>
        [ContentSerializer]
        public System.TimeSpan FrameChangeInterval { get; protected set; }

        /// <summary>
        /// パーツの再生フレーム
        /// </summary>
        [ContentSerializerIgnore]
        public int FrameIndex { get; set; }

        public virtual Vector2 DrawOffset { get; set; }

        protected ScriptPart() { }

        public virtual void Initialize(ScriptManager manager) { }

        /// <summary>
        /// Splits GameTime into elapsed and total time, so subclasses only need to override the
        /// TimeSpan overload.
        /// </summary>
        public virtual bool Update(GameTime gametime,ScriptManager manager)
        {
            return Update(manager, gametime.ElapsedGameTime, gametime.TotalGameTime);
        }

        /// <summary>
        /// Parts that do not override this report false on every update.
        /// </summary>
        public virtual bool Update(ScriptManager manager, System.TimeSpan elapsed, System.TimeSpan totalTime)
        {
            return false;
        }

        /// <summary>
        /// スクリプトパーツの描画処理
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch, ScriptManager manager, Vector2 position)
        {
        }

        /// <summary>
        /// スクリプトパーツの描画処理(サブ)
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch, ScriptManager manager, Vector2 position, float rotation, Vector2 origin, float scale, SpriteEffects spriteEffect, float layerDepth)
        {
        }

        /// <summary>
        /// スクリプトパーツの描画処理(サブ)
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch, ScriptManager manager,
            Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects spriteEffect, float layerDepth)
        {
        }
    }
}

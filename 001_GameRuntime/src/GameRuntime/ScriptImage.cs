/*
 * An image script part that looks up its texture by name when initialized and draws the whole
 * texture with SpriteBatch. ImgName, the frame interval and the draw offset come from content;
 * Image is left out of serialization and is only valid after Initialize.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameRuntime
{
    public class ScriptImage : ScriptPart
    {
        /// <summary>
        /// A serialized private field backs the DrawOffset override, so the content loader can set
        /// it while the property stays overridable.
        /// </summary>
        [ContentSerializer]
        private Vector2 drawOffset;

        public override Vector2 DrawOffset
        {
            get { return drawOffset; }
            set { drawOffset = value; }
        }

        [ContentSerializerIgnore]
        public Texture2D Image { get; private set; }

        [ContentSerializer]
        public string ImgName { get; private set; }

        protected ScriptImage() { }

        public ScriptImage(string imgName, double frameChangeInterval, Vector2 drawOffsetPos)
            :this()
        {
            ImgName = imgName;
            // The interval arrives in milliseconds: 250 becomes a 0.25 s TimeSpan.
            FrameChangeInterval = System.TimeSpan.FromMilliseconds(frameChangeInterval);
            drawOffset = drawOffsetPos;
        }

        public override void Initialize(ScriptManager manager)
        {
            base.Initialize(manager);
            Image = manager.Textures[ImgName];
        }

        /// <summary>
        /// A shortcut with no rotation, origin at the corner, scale 1, no flip and layer 0; the
        /// position is used as given, without adding DrawOffset.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, ScriptManager manager, Vector2 position)
        {
            Draw(spriteBatch, manager
                , position, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
        }

        public override void Draw(SpriteBatch spriteBatch, ScriptManager manager,
            Vector2 position, float rotation, Vector2 origin, float scale, SpriteEffects spriteEffect, float layerDepth)
        {
            spriteBatch.Draw(Image
                , position, null, Color.White
                , rotation, origin, scale, spriteEffect, layerDepth);
        }

        /// <summary>
        /// スクリプトパーツの描画位置を指定可能な描画処理。
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, ScriptManager manager, 
            Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects spriteEffect, float layerDepth)
        {
            spriteBatch.Draw(Image
                , position, null, color
                , rotation, origin, scale, spriteEffect, layerDepth);
        }

    }
}

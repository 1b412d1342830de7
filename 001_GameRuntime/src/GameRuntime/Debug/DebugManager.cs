/*
 * Gives debug drawing its own resources: the constructor registers this component in Game.Services
 * under its own type, creates a private ContentManager and starts with updating and drawing off.
 * LoadContent then builds a SpriteBatch, loads the debug font and makes a one-pixel white texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameRuntime.Debug
{
    /// <summary>
    /// デバック表示用のリソースを管理するコンポーネント
    /// </summary>
    public class DebugManager : DrawableGameComponent
    {
        new public ContentManager Content { get; private set; }
        public SpriteBatch SpriteBatch { get; private set; }
        public Texture2D WhiteTexture { get; private set; }

        public SpriteFont DebugFont { get; private set; }

        public DebugManager(Game game) : base(game)
        {
            Game.Services.AddService(typeof(DebugManager), this);
            Content = new ContentManager(game.Services);
            Content.RootDirectory = "Content";

            // Both flags start off, so the Game calls neither Update nor Draw on this component
            // until someone turns them on.
            Enabled = false;
            Visible = false;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            DebugFont = Content.Load<SpriteFont>("DebugFont");

            // A single white pixel can be stretched to any rectangle and tinted through the draw
            // color, which lets debug code fill boxes without a texture asset.
            WhiteTexture = new Texture2D(GraphicsDevice, 1, 1);
            WhiteTexture.SetData(new Color[] { Color.White });

            base.LoadContent();
        }
    }
}

/*
 * Game component that keeps a stack of GameScreen objects, updates them from the top down and
 * draws them from the bottom up. The last screen in screens is the top one. Update walks the list
 * backwards, passes input only to the first screen that is active or transitioning on, and tells
 * every screen below a non-popup one that it is covered. Draw paints every non-hidden screen in
 * list order, either straight to the back buffer or into RenderTarget, which is then stretched
 * onto drawRect of OuterRT. AddScreen and RemoveScreen handle content for screens added after
 * start-up, and two helpers open yes/no SelectDialog screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using GameRuntime;
using Screen.Input;

namespace Screen
{ 
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// Order matters: index 0 is drawn first and updated last, and the last entry is the top
        /// screen that gets input.
        /// </summary>
        private List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Update works from this copy so screens may be added or removed while it runs.
        /// RemoveScreen also takes a screen out of this copy, so a removed screen is not updated
        /// later in the same frame.
        /// </summary>
        private List<GameScreen> screensToUpdate = new List<GameScreen>();

        private InputState input = new InputState();

        /// <summary>
        /// Set once base.Initialize has returned. Before that, AddScreen leaves content loading to
        /// LoadContents; after it, AddScreen loads content at once.
        /// </summary>
        private bool isInitialized;

        private Texture2D blankTexture;

        private bool isDirectDraw = false;
        public bool IsDirectDraw
        {
            get { return isDirectDraw; }
            set { isDirectDraw = value; }
        }


        public PlayerIndex? ControllingPlayer
        {
            get; set;
        }



        public InputState Input
        {
            get { return input; }
        }

        public RenderTarget2D RenderTarget { get; set; }

        //レンダリング領域 (適用はLoadContents関数内で)
        //デフォルトは1280×720
        public Rectangle RenderRect
        {
            get { return renderRect; }
            set { renderRect = value; }
        }
        /// <summary>
        /// Only LoadContents reads renderRect, to size RenderTarget, so a change made after that
        /// has no effect until LoadContents runs again.
        /// </summary>
        private Rectangle renderRect = new Rectangle(0, 0, 1280, 720);
        /// <summary>
        /// Destination of the final stretch in Draw. It is fixed at 1280×720 and does not follow
        /// RenderRect, so a 640×360 RenderRect is drawn scaled up by two.
        /// </summary>
        private Rectangle drawRect = new Rectangle(0, 0, 1280, 720);

        /// <summary>
        /// Target restored after DrawRenderTarget; when it is null, drawing goes to the back
        /// buffer.
        /// </summary>
        public RenderTarget2D OuterRT { get; set; }

        //-----------------------------------------------
        //スプライトシート
        private SpriteSheet sprite;

        //-----------------------------------------------
        //スプライトバッチちゃん
        private SpriteBatch spriteBatch;
        private SpriteFont font;

        public SpriteSheet Sprite
        {
            get { return sprite; }
        }

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public SpriteFont Font
        {
            get { return this.font; }
        }

        //-----------------------------------------------
        //デバッグ表示系
        private bool traceEnabled;
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }


        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
        }
        public override void Initialize()
        {
            // In XNA, DrawableGameComponent.Initialize calls LoadContent, so LoadContents has
            // already run for the screens added so far by the time isInitialized becomes true.
            base.Initialize();

            isInitialized = true;
        }

        /// <summary>
        /// コンテンツ(型破りなはてな)
        /// </summary>
        public void LoadContents()
        {
            ContentManager content = Game.Content;

            RenderTarget = new RenderTarget2D(Game.GraphicsDevice, RenderRect.Width, RenderRect.Height);
            this.font = content.Load<SpriteFont>("Font/MainFont");
            // Characters missing from the font are drawn as '*' instead of making DrawString
            // throw.
            this.font.DefaultCharacter = '*';
            this.sprite = content.Load<SpriteSheet>("Sprite/System");
            UI.UIComponent.Sprite = this.sprite;
            this.spriteBatch = new SpriteBatch(GraphicsDevice);
            // A 1×1 white texture that FadeBackBufferToBlack tints and stretches over the
            // viewport.
            this.blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            this.blankTexture.SetData(new Color[] { Color.White });

            //全ページに対して実行
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        protected override void LoadContent()
        {
            LoadContents();
        }

        //--------------------------------------------------------------------------
        //コンテンツを消去
        //--------------------------------------------------------------------------
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        //--------------------------------------------------------------------------
        //更新処理
        //--------------------------------------------------------------------------
        public override void Update(GameTime gameTime)
        {
            // Input is read once per frame here, and the same state is handed to whichever screen
            // takes input.
            input.Update();


            //ここに更新を書く
            this.screensToUpdate.Clear();

            foreach (GameScreen screen in this.screens)
            {
                this.screensToUpdate.Add(screen);
            }

            // When the game window is not active, this starts true, so no screen receives input
            // that frame.
            bool otherScreenInputState = !this.Game.IsActive;
            bool isCoveredState = false;

            // Example: for screens [A, B (popup), C], all active, C is updated with (false, false)
            // and takes input. Because C is not a popup, B and A are both updated with (true,
            // true).
            while (this.screensToUpdate.Count > 0)
            {
                //一番後にあるGameScreenを処理対象にする
                GameScreen screen = this.screensToUpdate[this.screensToUpdate.Count - 1];
                this.screensToUpdate.RemoveAt(this.screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenInputState, isCoveredState);

                // Hidden screens and screens transitioning off neither take input nor cover the
                // screens below them.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenInputState)
                    {
                        screen.HandleInput(input);
                        otherScreenInputState = true;
                    }

                    if (!screen.IsPopup)
                    {
                        isCoveredState = true;
                    }
                }
            }

            if (this.traceEnabled)
            {
                TraceScreens();
            }
        }

        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in this.screens)
            {
                screenNames.Add(screen.GetType().Name);
            }
        }

        //--------------------------------------------------------------------------
        //描画処理
        //--------------------------------------------------------------------------
        public override void Draw(GameTime gameTime)
        {
            if (this.isDirectDraw)
            {
                GraphicsDevice device = this.Game.GraphicsDevice;
                // In direct mode the back buffer is the target, and screens draw in list order,
                // bottom first.
                device.SetRenderTarget(null);
                foreach (GameScreen screen in screens)
                {
                    if (screen.ScreenState != ScreenState.Hidden)
                    {
                        screen.Draw(gameTime);
                    }
                }
                return;
            }

            // Otherwise all screens are drawn into RenderTarget, which is then stretched onto
            // drawRect of the target that DrawRenderTarget left set.
            this.DrawRenderTarget(gameTime);

            this.SpriteBatch.Begin();
            this.SpriteBatch.Draw(RenderTarget, this.drawRect, null, Color.White);
            this.SpriteBatch.End();
        }


        public void DrawRenderTarget(GameTime gameTime)
        {
            this.Game.GraphicsDevice.SetRenderTarget(RenderTarget);
            this.Game.GraphicsDevice.Clear(Color.Transparent);
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                {
                    continue; // 処理せず次へ
                }

                screen.Draw(gameTime);
            }

            // OuterRT is also cleared here, so anything drawn to it earlier in the frame is lost
            // before the composite in Draw.
            this.Game.GraphicsDevice.SetRenderTarget(this.OuterRT); //最終描画先を元に戻す
            this.Game.GraphicsDevice.Clear(Color.Transparent);      //クリアしておく
        }

        /// <summary>
        /// リストにGameScreenを追加。
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            // The manager and player are set before LoadContent runs. IsExiting is reset so a
            // screen removed earlier can be added again.
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (this.isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// コンテンツを消してからリストから削除
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // Content is unloaded only after start-up, matching AddScreen. A screen not in the
            // list is still unloaded, and the Remove calls then do nothing.
            if (this.isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }


        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// 遷移用画面
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            // For example, alpha 0.5 lays half-transparent black over the whole viewport of the
            // current target; 0 leaves it unchanged and 1 makes it fully black.
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             Color.Black * alpha);

            spriteBatch.End();
        }

        public void PlayerChanged(Object sender, PlayerIndexEventArgs e)
        {
            // Handler for a player-change event; dialogs opened later by this manager go to this
            // player.
            ControllingPlayer = e.PlayerIndex;
        }

        public GameScreen SelectStrageCaution()
        {
            AudioManager.PlaySE("SELECT");
            // show the select dialog
            List<string> list = new List<string>();
            list.Add(MessageTable.Get("Dialog.Yes"));
            list.Add(MessageTable.Get("Dialog.No"));
            // Entries are added Yes then No, so in the handler SelectedIndex 0 is Yes and 1 is No.
            var sd = new SelectDialog(MessageTable.Get("Dialog.CantSave"), list, new Vector2(640f, 340f), 1);

            sd.Selected += new EventHandler<SelectEntryEventArgs>(this.SelectStrageCautionSelected);

            // register the dialog
            AddScreen(sd, ControllingPlayer);

            return sd;
        }

        void SelectStrageCautionSelected(Object sender, SelectEntryEventArgs evt)
        {
            // Only No does more than play a sound: it asks StrageManager for a new storage
            // selection.
            switch (evt.SelectedIndex)
            {
                case 0: //はい
                    AudioManager.PlaySE("SELECT");
                    break;

                case 1: //いいえ
                    AudioManager.PlaySE("CANCEL");
                    StrageManager.StrageSelectRequest();
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Returns the dialog it shows; the choice comes back through ExitGameSelected.
        /// </summary>
        public GameScreen ExitGame()
        {
            AudioManager.PlaySE("SELECT");
            // show the select dialog
            List<string> list = new List<string>();
            list.Add(MessageTable.Get("Dialog.Yes"));
            list.Add(MessageTable.Get("Dialog.No"));
            var sd = new SelectDialog(MessageTable.Get("Dialog.ExitGame"), list, new Vector2(640f, 340f), 1);

            sd.Selected += new EventHandler<SelectEntryEventArgs>(this.ExitGameSelected);

            // register the dialog
            AddScreen(sd, ControllingPlayer);

            return sd;
        }

        void ExitGameSelected(Object sender, SelectEntryEventArgs evt)
        {
            switch (evt.SelectedIndex)
            {
                case 0: //はい
                    AudioManager.PlaySE("SELECT");
                    // Saving comes before Game.Exit, so the data is written while the game is
                    // still running.
                    StrageManager.SaveStrage();
                    this.Game.Exit();
                    break;

                case 1: //いいえ
                    AudioManager.PlaySE("CANCEL");
                    break;

                default:
                    break;
            }
        }
    }
}

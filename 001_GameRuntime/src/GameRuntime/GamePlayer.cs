/*
 * Runs two script task services as one drawable game component: a system task and a main game
 * task, each with its own render target. Each frame, Update sends a click to the system task if it
 * is playing, and to the main task only otherwise. It then handles the single request stored in
 * GameTaskService.VarSystem[25], covering pause, retry, restart, language, zoom, and score save or
 * load, and clears it before updating both tasks. Draw renders gameplay into RenderTarget and
 * stretches it into DRAW_REGION, optionally through a small low-resolution target. Whenever
 * gameplay is not playing, the system screen is drawn in its place.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;

namespace GameRuntime
{
    /// <summary>
    /// ゲーム実行モジュール
    /// </summary>
    public class GamePlayer : DrawableGameComponent
    {
        /// <summary>
        /// Path of the score file read by LoadScore; SaveStrage does not write to it.
        /// </summary>
        private const string SAVE_FILE = "/Documents/SCORE.dat";

        /// <summary>
        /// When true, Draw passes the game image through the DsWidth x DsHeight target.
        /// REQ_SWITCH_SD toggles it.
        /// </summary>
        private bool isSD = false;
        // ゲーム用コンテンツマネージャ

        public ContentManager ContentSystem;
        public ContentManager ContentGame;

        // 描画オブジェクト
        private SpriteBatch spriteBatch = null;

        // マウスクリック位置
        private int clickPosX;
        /// <summary>
        /// Window coordinates of the latest click, filled by InputState.IsClick and converted by
        /// ToRenderTarget.
        /// </summary>
        private int clickPosY;

        // 画面拡大率
        private int adjustLevel = 0;
        /// <summary>
        /// adjustLevel selects the inset of DRAW_REGION, and updateDrawRegion keeps it between 0
        /// and adjustLevelMax.
        /// </summary>
        private int adjustLevelMax = 2;

        /// <summary>
        /// レンダーターゲット
        /// </summary>
        public RenderTarget2D RenderTarget { get; set; }
        /// <summary>
        /// The system screen target is created at 960x544 in LoadContent. It is the source for
        /// click conversion while the system task plays.
        /// </summary>
        public RenderTarget2D RenderTargetSystem { get; set; }
        /// <summary>
        /// The downscaled copy of the game image is sized from DsWidth and DsHeight when
        /// LoadContent runs, so later changes to those values do not resize it.
        /// </summary>
        public RenderTarget2D Target3DS { get; set; }

        public int RenderWidth { get; set; }
        public int RenderHeight { get; set; }

        public int DsWidth { get; set; }
        public int DsHeight { get; set; }

        /// <summary>
        /// ゲームタスク
        /// </summary>
        public GameTaskService SystemTask { get; set; }
        public GameTaskService GameTaskMain { get; set; }
        public SAFE_AREA SafeArea { get; set; }
        /// <summary>
        /// Window rectangle that both render targets are stretched into; ToRenderTarget uses it in
        /// reverse to map clicks.
        /// </summary>
        public Rectangle DRAW_REGION { get; set; }

        private Screen.Input.InputState input = new Screen.Input.InputState();

        public int ScreenSize { get; set; }

        /// <summary>
        /// Forwards to a static flag on GameTaskService, so every task service shares one language
        /// setting.
        /// </summary>
        public bool IsJapanease { get { return GameTaskService.IsJapanase; } set { GameTaskService.IsJapanase = value; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">ゲームオブジェクト</param>
        public GamePlayer(Game game)
            : base(game)
        {
            // The default 1280x720 render size matches the unzoomed DRAW_REGION, and the
            // low-resolution target defaults to 200x120.
            SystemTask = new GameTaskService();
            GameTaskMain = new GameTaskService();
            RenderWidth = 1280;
            RenderHeight = 720;
            DsWidth = 200;
            DsHeight = 120;
            ScreenSize = 1;
            IsJapanease = true;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // Replaces the InputState created by the field initializer, so input starts fresh on
            // each Initialize.
            input = new Screen.Input.InputState();

            // Level 0 covers the full 1280x720 window, and adjustLevel is also 0 at this point.
            updateDrawRegion(0);
            // NOTE: 3DSはデフォルトOFF
            isSD = false;

            base.Initialize();
        }

        /// <summary>
        /// リソース読み込み処理
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // The gameplay target is sized from GeroConst. It is both drawn to the window and
            // handed to the tasks as a sprite sheet.
            RenderTarget = new RenderTarget2D(this.GraphicsDevice,
                GeroConst.Width, GeroConst.Height,
                false, SurfaceFormat.Color,
                DepthFormat.None);

            // システム画面のレンダーターゲット生成
            RenderTargetSystem = new RenderTarget2D(this.GraphicsDevice,
                960, 544,
                false, SurfaceFormat.Color,
                DepthFormat.None);

            // The handlers are attached before Initialize, so any property change raised during it
            // is already handled. Each change registers the render target sheet under the key
            // "RenderTarget", and the main task also receives RenderTarget itself.
            this.SystemTask.PropertyChanged += (sender, evt) =>
            {
                SystemTask.SpriteSheets.Add("RenderTarget", GetRenderTrgFromSpriteSheet());
            };
            this.GameTaskMain.PropertyChanged += (sender, evt) =>
            {
                GameTaskMain.RenderTarget = RenderTarget;
                GameTaskMain.SpriteSheets.Add("RenderTarget", GetRenderTrgFromSpriteSheet());
            };

            this.SystemTask.Initialize(this.Game, false);
            this.GameTaskMain.Initialize(this.Game, true);

            // 3DS用レンダーターゲット生成
            Target3DS = new RenderTarget2D(this.GraphicsDevice,
                this.DsWidth, this.DsHeight,
                false, SurfaceFormat.Color,
                DepthFormat.None);

            base.LoadContent();
        }

        /// <summary>
        /// Wraps the current RenderTarget as a one-frame sprite sheet. Its single rectangle covers
        /// the whole target and is registered under the name "dummy" at index 0.
        /// </summary>
        public SpriteSheet GetRenderTrgFromSpriteSheet()
        {
            // スプライトシート情報を構築
            SpriteSheet spriteSheet = new SpriteSheet();
            spriteSheet.texture = RenderTarget;
            spriteSheet.spriteRectangles = new List<Rectangle>();
            spriteSheet.spriteRectangles.Add(new Rectangle(0, 0, RenderTarget.Width, RenderTarget.Height));
            spriteSheet.spriteNames = new Dictionary<string, int>();
            spriteSheet.spriteNames.Add("dummy", 0);

            spriteSheet.texture = RenderTarget;

            return spriteSheet;
        }

        /// <summary>
        /// 終了時処理
        /// </summary>
        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// ゲーム進行状態の更新処理
        /// </summary>
        /// <param name="gameTime">ゲーム時間情報</param>
        public override void Update(GameTime gameTime)
        {

            // 処理ステップがアクティベートされていない場合は抜ける
            if (!this.Game.IsActive) { return; }

            // Input is polled only while the window is active. A click goes to the system task
            // when it is playing, and to the main task only otherwise, converted into that task's
            // render target coordinates.
            input.Update();
            if (input.IsClick(out clickPosX, out clickPosY))
            {
                if (SystemTask.IsPlaying)
                {
                    Point pos = ToRenderTarget(RenderTargetSystem);
                    SystemTask.UpdateMouseClick(pos.X, pos.Y);
                }
                else if (this.GameTaskMain.IsPlaying)
                {
                    Point pos = ToRenderTarget(RenderTarget);
                    this.GameTaskMain.UpdateMouseClick(pos.X, pos.Y);
                }
            }

            // Slot 25 of the shared system variables carries one interrupt request. It is acted on
            // here and reset to REQ_NONE at the end, so each request is handled once.
            SYS_INTERRUPT state = (SYS_INTERRUPT)GameTaskService.VarSystem[25];
            if (state != SYS_INTERRUPT.REQ_NONE)
            {
                switch (state)
                {
                    // Load, pause start and pause end only swap which task is playing.
                    case SYS_INTERRUPT.REQ_GAME_LOAD:
                        SystemTask.IsPlaying = false;
                        GameTaskMain.IsPlaying = true;
                        break;
                    case SYS_INTERRUPT.REQ_GAME_PAUSE_START:
                        SystemTask.IsPlaying = true;
                        GameTaskMain.IsPlaying = false;
                        break;
                    case SYS_INTERRUPT.REQ_GAME_PAUSE_END:
                        SystemTask.IsPlaying = false;
                        GameTaskMain.IsPlaying = true;
                        break;
                    case SYS_INTERRUPT.REQ_GAME_RETRY:
                        // The system task is stepped until at most one object remains in its
                        // update list. Then the main task is disposed and set playing again.
                        while (SystemTask.objectsToUpdate.Count > 1)
                        {
                            SystemTask.Update(gameTime);
                        }
                        this.GameTaskMain.Dispose();
                        SystemTask.IsPlaying = false;
                        GameTaskMain.IsPlaying = true;
                        break;
                    // Exit restarts both tasks. Each gets its first scene name and nextFlg and is
                    // disposed, and the main task is stepped until at most one object remains. The
                    // system task is left playing and the game paused, so control returns to the
                    // system side.
                    case SYS_INTERRUPT.REQ_GAME_EXIT:
                        // システムリスタート
                        SystemTask.NextSceneName = "SCR_TITLE";
                        SystemTask.IsPlaying = true;
                        SystemTask.nextFlg = true;
                        SystemTask.Dispose();

                        // ゲームリスタート
                        this.GameTaskMain.NextSceneName = "SCR_GAME_00";
                        GameTaskMain.IsPlaying = true;
                        GameTaskMain.nextFlg = true;
                        if(GameTaskMain.GameState != null)
                        {
                            GameTaskMain.GameState.Dispose();
                        }
                        this.GameTaskMain.Dispose();
                        while (GameTaskMain.objectsToUpdate.Count > 1)
                        {
                            GameTaskMain.Update(gameTime);
                        }

                        // ゲームを選択して終了
                        SystemTask.IsPlaying = true;
                        GameTaskMain.IsPlaying = false;
                        break;
                    case SYS_INTERRUPT.REQ_SWITCH_SD:
                        isSD = !isSD;
                        break;
                    case SYS_INTERRUPT.REQ_SYSTEM_EXIT:
                        Game.Exit();
                        break;
                    case SYS_INTERRUPT.REQ_DATA_SAVE:
                        // Index 4 holds the saved best score and index 3 the latest score. Only a
                        // strictly higher score is saved and copied into slot 4, so a tie leaves
                        // it unchanged.
                        int oldScore = GameTaskService.VarSystem[4];
                        int newScore = GameTaskService.VarSystem[3];
                        if (newScore > oldScore)
                        {
                            SaveStrage(newScore);
                            GameTaskService.VarSystem[4] = newScore;
                        }
                        break;
                    case SYS_INTERRUPT.REQ_DATA_LOAD:
                        // LoadScore returns 0 when the file is missing, empty or not a number.
                        int score = LoadScore();
                        GameTaskService.VarSystem[4] = score;
                        break;
                    case SYS_INTERRUPT.REQ_AJST_UP:
                        // The level is changed before the call, and updateDrawRegion pulls
                        // adjustLevel back into 0..2. Repeated presses at a limit therefore change
                        // nothing.
                        updateDrawRegion(++adjustLevel);
                        break;
                    case SYS_INTERRUPT.REQ_AJST_DOWN:
                        updateDrawRegion(--adjustLevel);
                        break;
                    // Flips the shared language flag, then runs the same restart sequence as
                    // REQ_GAME_EXIT, so both tasks reload their first scenes.
                    case SYS_INTERRUPT.REQ_LNG_CHNG:
                        GameTaskService.IsJapanase = !GameTaskService.IsJapanase;
                        // システムリスタート
                        SystemTask.NextSceneName = "SCR_TITLE";
                        SystemTask.IsPlaying = true;
                        SystemTask.nextFlg = true;
                        SystemTask.Dispose();

                        // ゲームリスタート
                        this.GameTaskMain.NextSceneName = "SCR_GAME_00";
                        GameTaskMain.IsPlaying = true;
                        GameTaskMain.nextFlg = true;
                        if (GameTaskMain.GameState != null)
                        {
                            GameTaskMain.GameState.Dispose();
                        }
                        this.GameTaskMain.Dispose();
                        while (GameTaskMain.objectsToUpdate.Count > 1)
                        {
                            GameTaskMain.Update(gameTime);
                        }

                        // ゲームを選択して終了
                        SystemTask.IsPlaying = true;
                        GameTaskMain.IsPlaying = false;
                        break;
                    default:
                        break;
                }
                GameTaskService.VarSystem[25] = (int)SYS_INTERRUPT.REQ_NONE;
            }

            // システムの更新
            this.SystemTask.Update(gameTime);
            // ゲームの更新
            this.GameTaskMain.Update(gameTime);
        }

        /// <summary>
        /// クリック位置を、DRAW_REGION に引き伸ばして描くレンダーターゲット上の位置に変換する
        /// </summary>
        private Point ToRenderTarget(RenderTarget2D target)
        {
            // Example at level 1 (DRAW_REGION 64,36,1152,648) with the 960x544 system target: a
            // click at (640,360) gives (576*960/1152, 324*544/648) = (480,272). Integer division
            // truncates, and clicks outside DRAW_REGION map outside the target.
            return new Point((clickPosX - DRAW_REGION.X) * target.Width / DRAW_REGION.Width,
                (clickPosY - DRAW_REGION.Y) * target.Height / DRAW_REGION.Height);
        }

        /// <summary>
        /// Builds DRAW_REGION from adjustLevel, not from level; level is used only for clamping.
        /// Callers must set adjustLevel first, as the ++ and -- calls in Update do. Each step
        /// insets 64x36 per side and keeps 16:9, so level 1 is (64,36,1152,648) and level 2 is
        /// (128,72,1024,576).
        /// </summary>
        public void updateDrawRegion(int level)
        {
            int w = 64, h = 36;
            if (level < 0) { adjustLevel = 0; }
            if (level > adjustLevelMax) { adjustLevel = adjustLevelMax; }

            switch (adjustLevel)
            {
                case 0:
                    DRAW_REGION = new Rectangle(0, 0, 1280, 720);
                    break;
                case 1:
                    DRAW_REGION = new Rectangle(w, h, 1280 - w * 2, 720 - h * 2);
                    break;
                case 2:
                    DRAW_REGION = new Rectangle(w * 2, h * 2, 1280 - w * 4, 720 - h * 4);
                    break;
            }
        }

        /// <summary>
        /// Draws both tasks straight to the current target in one sprite batch, without render
        /// targets or DRAW_REGION. The system task is drawn last, so it appears on top.
        /// </summary>
        public void Draw_org(GameTime gameTime)
        {
            // クリーンアップ時使用する
            GraphicsDevice device = Game.GraphicsDevice;
            device.Clear(Color.Black);

            spriteBatch.Begin();
            if (GameTaskMain.IsPlaying)
            {
                GameTaskMain.Draw(spriteBatch);
            }
            if (SystemTask.IsPlaying)
            {
                SystemTask.Draw(spriteBatch);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="gameTime">ゲーム時間情報</param>
        public override void Draw(GameTime gameTime)
        {

            // クリーンアップ時使用する
            GraphicsDevice device = Game.GraphicsDevice;

            // ランタイムで描画してRenderTargetに転送
            device.SetRenderTarget(RenderTarget);
            // Cleared to transparent, because this same target is also handed to the tasks as a
            // sprite sheet.
            device.Clear(Color.Transparent);

            // 背景色をクリア
            spriteBatch.Begin();

            // ゲームの背景の描画
            this.GameTaskMain.Draw(spriteBatch);

            // ゲームシーンの直描画
            if (this.GameTaskMain.GameState != null)
            {
                // DrawEx runs in the same batch after the task's own drawing, so it appears on top
                // of it.
                this.GameTaskMain.GameState.DrawEx(spriteBatch);
            }
            spriteBatch.End();

            // ウィンドウ画面に描画
            device.SetRenderTarget(null);//描画先がgraphics．GraphicsDevice．BackBufferに戻る
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            // The game image is stretched into DRAW_REGION, and when zoomed the black clear shows
            // as a border around it.
            spriteBatch.Draw(RenderTarget, DRAW_REGION, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0);
            spriteBatch.End();
            // SD mode shrinks the frame to DsWidth x DsHeight, then stretches it back over
            // DRAW_REGION with point sampling. The picture shows as blocky pixels drawn over the
            // normal image.
            if (isSD)
            {
                device.SetRenderTarget(Target3DS);
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone);

                device.Clear(Color.Transparent);
                spriteBatch.Draw(RenderTarget, new Rectangle(0, 0, DsWidth, DsHeight), Color.White);

                spriteBatch.End();

                device.SetRenderTarget(null);//描画先がgraphics．GraphicsDevice．BackBufferに戻る

                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone);
                spriteBatch.Draw(Target3DS, DRAW_REGION, Color.White);
                spriteBatch.End();
            }

            // While the game plays, the system screen is skipped. Otherwise it is rendered into
            // its own target and the back buffer is cleared to black again, so the system screen
            // replaces the game image.
            if (GameTaskMain.IsPlaying) { return; }

            device.SetRenderTarget(RenderTargetSystem);
            device.Clear(Color.Transparent);

            // 背景色をクリア
            spriteBatch.Begin();

            // システムの背景表示
            this.SystemTask.Draw(spriteBatch);

            spriteBatch.End();

            // ウィンドウ画面に描画
            device.SetRenderTarget(null);//描画先がgraphics．GraphicsDevice．BackBufferに戻る
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            spriteBatch.Draw(RenderTargetSystem, DRAW_REGION, Color.White);
            spriteBatch.End();
        }


        /// <summary>
        /// Opens the file through TitleContainer and deserializes a CharacterData from it.
        /// Malformed content makes XmlSerializer throw, and nothing here catches it.
        /// </summary>
        public static CharacterData LoadCharactorScriptFile(String fileName)
        {

            CharacterData characterTable = null;
            // The file is read by the XML serializer as CharacterData, and closed after.
            using (System.IO.Stream stream = TitleContainer.OpenStream(fileName))
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(CharacterData));
                characterTable = (CharacterData)serializer.Deserialize(stream);
            }
            return characterTable;
        }

        /// <summary>
        /// Reads the first line of SAVE_FILE as an integer. A missing file calls SaveStrage(0) and
        /// yields 0, because str stays "0". An empty first line returns 0 early. Text that fails to
        /// parse is caught, calls SaveStrage(0) and yields 0.
        /// </summary>
        public static int LoadScore()
        {
            int result = 0;
            string str = "0";

            if (System.IO.File.Exists(SAVE_FILE))
            {
                // ファイルを開く
                using (System.IO.StreamReader rd = new System.IO.StreamReader(SAVE_FILE))
                {
                    //ファイルをストリームリーダで開く

                    if (rd != null)
                    {

                        //ストリームを一行読み込む
                        str = rd.ReadLine();
                        rd.Close();

                        //最後に後始末をします
                    }
                }

                if (string.IsNullOrEmpty(str))
                {
                    return 0;
                }
            }
            else
            {
                SaveStrage(0);
            }

            try
            {
                result = int.Parse(str);
            }
            catch (Exception)
            {
                SaveStrage(0);
                Console.WriteLine("Save Fail..");
            }

            return result;
        }

        /// <summary>
        /// Nothing is written, so every save request reports success.
        /// </summary>
        public static bool SaveStrage(int score)
        {
            // NOTE: 今回は保存しない
            return true;
        }
    }
}

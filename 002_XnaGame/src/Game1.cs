/*
 * Shows a loading screen while a background thread reads every project file and registers its
 * characters, sprite sheets, fonts and audio with the GamePlayer's two tasks, then hands control
 * to the GamePlayer. LoadContent loads only the title image and font itself and starts the thread.
 * The thread and the game thread share loadingContentName, gamePlayer and isLoaded. The thread
 * rewrites loadingContentName before each item and Draw shows it. Only when isLoaded becomes true
 * does Update add gamePlayer to Components, after which Draw stops drawing the loading screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;
using System.Threading;
using GameRuntime;
using Screen.Input;
using System.Globalization;

namespace XnaGame
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        GamePlayer gamePlayer;
        InputState input = null;

        ProjectData prjData = null;

        /// <summary>
        /// Paths of the .prj files found in Content/Script/, filled by the loading thread.
        /// </summary>
        List<string> prjList = new List<string>();

        SpriteFont loadingFont;
        string loadingContent = "Loading Please Wait.. ";
        /// <summary>
        /// Overwritten by the loading thread with loadingContent plus the current item before that
        /// item loads, and drawn by Draw each frame, so the screen names what is loading now.
        /// </summary>
        string loadingContentName = string.Empty;

        Texture2D title_calleren;
        Vector2 title_calleren_pos;
        Vector2 title_calleren_org;
        float title_calleren_scale = 2.0f;

        bool isLoading = false;
        /// <summary>
        /// Set to true only as the last step of the loading thread; Update and Draw switch from the
        /// loading screen to the game on it.
        /// </summary>
        bool isLoaded = false;

        Texture2D tex;
        Rectangle rect;
                        
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);

            // These preferred sizes are also what LoadContent uses to centre the title image.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            Content.RootDirectory = "Content";
        }

                
        protected override void Initialize()
        {
            // Guide.IsTrialMode, read in Update every frame, relies on this gamer services
            // component.
            this.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));

            base.Initialize();
        }
        
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            title_calleren = Content.Load<Texture2D>("GERONEKO_Loading");
            // Half the back buffer, e.g. (1280, 720) / 2 = (640, 360); with the origin at the
            // texture centre and scale 2, the image is drawn centred at twice its size.
            title_calleren_pos = new Vector2(graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight) / 2;
            title_calleren_org = new Vector2(title_calleren.Width, title_calleren.Height) / 2;

            loadingFont = Content.Load<SpriteFont>("DebugFont");

            // Returns as soon as the thread starts, so the first frames run Draw with isLoaded
            // still false.
            LoadContent3();
        }

        private void LoadContent3()
        {
            ThreadStart threadStart = new ThreadStart(() => {

                AudioManager.InitializeAudio(Content);

                //ゲームプレイヤー開始
                gamePlayer = new GamePlayer(this);

                //マウス入力開始
                input = new InputState();

                //プロジェクトの種類数だけ呼ぶ
                string[] dir = Directory.GetFiles("Content/Script/", "*.prj");

                // This loop only records paths and labels; the files are parsed in the next loop.
                foreach (string s in dir)
                {
                    loadingContentName = loadingContent + s;
                    prjList.Add(s);
                }

                ProjectData prj;
                List<string> spriteName;

                foreach (string str in prjList)
                {
                    prj = ProjectData.LoadFile(str);

                    spriteName = new List<string>();

                    foreach (ContentMapping map in prj.SpriteList)
                    {
                        loadingContentName = loadingContent + map.ContentName;
                        spriteName.Add(map.ContentName);
                    }


                    // Keyed by file name without extension, e.g. Content/Script/a.prj becomes "a";
                    // both tasks get the same list, and Dictionary.Add throws if the key is
                    // already present.
                    gamePlayer.SystemTask.LoadSpriteList.Add(Path.GetFileNameWithoutExtension(str), spriteName);
                    gamePlayer.GameTaskMain.LoadSpriteList.Add(Path.GetFileNameWithoutExtension(str), spriteName);

                }

                //キャラクターシートを初期化して渡す
                prjData = ProjectData.LoadFile("Content/Default.prj");

                //キャラシートの読み込み
                foreach (ContentMapping map in prjData.CharacterList)
                {
                    loadingContentName = loadingContent + map.FilePath;

                    // Each character entry is loaded twice, once from its own path and once from
                    // the English path below, and each CharacterData is added under the same key
                    // to both tasks.
                    CharacterData data = GamePlayer.LoadCharactorScriptFile(map.FilePath);
                    data.Initialize();

                    gamePlayer.SystemTask.Animations.Add(map.ContentName, data);
                    gamePlayer.GameTaskMain.Animations.Add(map.ContentName, data);


                    //英語版も読み込んでしまう

                    string filePath = map.FilePath.Replace("Script", "ScriptEng");

                    // filePath replaces every "Script" in the path with "ScriptEng", e.g.
                    // Content/Script/x becomes Content/ScriptEng/x; it is stored under "ENG_" +
                    // ContentName so the culture check below can choose either set.
                    loadingContentName = loadingContent + filePath;

                    data = GamePlayer.LoadCharactorScriptFile(filePath);
                    data.Initialize();

                    gamePlayer.SystemTask.Animations.Add("ENG_" + map.ContentName, data);
                    gamePlayer.GameTaskMain.Animations.Add("ENG_" + map.ContentName, data);

                }

                // Sprite sheets come only from Default.prj; the per-project files above contribute
                // names only. One dictionary is assigned to both tasks.
                Dictionary<string, SpriteSheet> spriteSheet = new Dictionary<string, SpriteSheet>();

                //スプライトシートの読み込み
                foreach(ContentMapping map in prjData.SpriteList)
                {
                    loadingContentName = loadingContent + map.ContentName;
                    spriteSheet.Add(map.ContentName, Content.Load<SpriteSheet>(map.ContentName));
                }

                gamePlayer.SystemTask.SpriteSheets = spriteSheet;
                gamePlayer.GameTaskMain.SpriteSheets = spriteSheet;

                //スプライトフォントの読み込み
                Dictionary<string, SpriteFont> spriteFont = new Dictionary<string, SpriteFont>();

                // This loop does not update loadingContentName, so the screen keeps the last
                // sprite sheet name while fonts load.
                foreach (ContentMapping map in prjData.SpriteFont)
                {
                    spriteFont.Add(map.ContentName, Content.Load<SpriteFont>(map.ContentName));
                }

                gamePlayer.SystemTask.Fonts = spriteFont;
                gamePlayer.GameTaskMain.Fonts = spriteFont;

                //サウンドの読み込み
                foreach (ContentMapping map in prjData.SeList)
                {
                    loadingContentName = loadingContent + "Audio/" + map.ContentName;

                    // Loaded from the "Audio/" asset path but registered under the bare
                    // ContentName.
                    AudioManager.LoadSound("Audio/" + map.ContentName, map.ContentName);
                }

                foreach (ContentMapping map in prjData.BgmList)
                {
                    loadingContentName = loadingContent + "Audio/" + map.ContentName;

                    AudioManager.LoadSong("Audio/" + map.ContentName, map.ContentName);
                }

                string langName = "";

                bool jpLang = true;


                // Any culture other than ja-JP, e.g. en-US, gives langName "ENG_", so the lookups
                // below use "ENG_STORY" and "ENG_SCR_GAME_00".
                if (CultureInfo.CurrentCulture.Name != "ja-JP")
                {
                    jpLang = false;
                    langName = "ENG_";
                }

                GameTaskService.IsJapanase = jpLang;

                // The indexer throws if CharacterList had no entry producing this key.
                CharacterState ctx = new CharacterState(gamePlayer.SystemTask.Animations[langName + "STORY"]);

                gamePlayer.SystemTask.NextSceneName = "STORY";

                gamePlayer.SystemTask.AddObject(ctx);

                ctx = new CharacterState(gamePlayer.GameTaskMain.Animations[langName + "SCR_GAME_00"]);

                gamePlayer.GameTaskMain.NextSceneName = "SCR_GAME_00";

                // SystemTask starts on the STORY scene, while GameTaskMain holds its first scene
                // without playing.
                gamePlayer.GameTaskMain.IsPlaying = false;

                gamePlayer.GameTaskMain.AddObject(ctx);


                // Puts the score returned by GamePlayer.LoadScore into slot 4 of VarSystem.
                GameTaskService.VarSystem[4] = GamePlayer.LoadScore();

                // Stays disabled until Update has added it to Components on the game thread, then
                // is enabled once it is in place.
                gamePlayer.Enabled = false;

                //ローディング終了
                isLoaded = true;

            });
            // Nothing in the thread body catches exceptions, so if any load fails, isLoaded never
            // becomes true.
            Thread threadBiginner = new Thread(threadStart);
            threadBiginner.Start();
        }
                
        protected override void UnloadContent()
        {
            Content.Unload();
        }
                
        protected override void Update(GameTime gameTime)
        {
            // Copied every frame, so a change in trial status reaches GameTaskService on the next
            // Update.
            GameTaskService.IsTrial = Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;

            //ゲームループに渡してレンダリング開始。
            // Components is changed here, on the game thread, where no Update or Draw walks it.
            if (isLoaded && !this.Components.Contains(gamePlayer))
            {
                this.Components.Add(gamePlayer);

                gamePlayer.Enabled = true;
            }

            base.Update(gameTime);
        }
                
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            // Draws the registered components, including gamePlayer once Update has added it,
            // before the loading overlay.
            base.Draw(gameTime);

            // After loading, the frame holds only the components' output.
            if(isLoaded)
            {
                return;
            }

            spriteBatch.Begin();

            //自分たちの著作権物
            spriteBatch.Draw(title_calleren, title_calleren_pos, null, Color.White, 0, title_calleren_org, title_calleren_scale, SpriteEffects.None, 0);

            // The label is drawn at (100, 600) at 1.5 times the font size, below the centred
            // title.
            spriteBatch.DrawString(loadingFont, loadingContentName, new Vector2(100, 600), Color.White, 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);

            spriteBatch.End();
        }
        
        protected static Random rand = new Random();

        static string key1 = "CREDIT";
        static string key2 = "PAGE_CHECK";
    }
}

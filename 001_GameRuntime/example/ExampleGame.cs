/*
 * Boots the example game. Initialize registers the UI strings, loads the save and fills in missing
 * settings. It then builds the screen manager, the vibration component and the script engine,
 * wires their events, loads the audio and shows the title. The script screens, StrageManager and
 * AudioManager hold static state that Initialize fills before any screen runs. Each frame, Update
 * copies the saved vibration setting into the vibration component. ShowTitle is the route to a
 * fresh title, both at start and on BackToTitleEvt.
 */
using System;
using Microsoft.Xna.Framework;
using GameRuntime;
using Screen;
using Screen.Input;
using Script;
using Script.Screen;

namespace Example
{
    /// <summary>
    /// The host's part of the Screen/Script engine: a screen manager, the hooks the library leaves to its host,
    /// one script engine, and the title screen.
    /// </summary>
    public class ExampleGame : Game
    {
        public ScreenManager ScreenManager { get; private set; }
        public ScriptEngine Engine { get; private set; }
        VibrationManager vibration;

        public ExampleGame()
        {
            // The device manager is created in the constructor, before Initialize;
            // PressStartScreen centres its text on the 1280-wide back buffer requested here.
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            AddMessages();
            // The save object must be set before LoadStrage reads into it, and the SetDefault
            // calls run after loading so that stored values win over the defaults.
            StrageManager.SaveData = new SaveData("Example", "example.sav");
            StrageManager.LoadStrage();
            SetDefault("conf.msg.speed", "4");
            SetDefault("conf.bgm.volume", "80");
            SetDefault("conf.se.volume", "80");
            SetDefault("conf.vibration.enable", "0");
            // Keys "201" to "499", 299 in all, start as "0" when the save has no value for them.
            for (int i = 201; i < 500; i++) SetDefault(i.ToString(), "0");

            ScreenManager = new ScreenManager(this);
            Components.Add(ScreenManager);
            vibration = new VibrationManager(this);
            Components.Add(vibration);
            // The script screens reach the manager through these statics, so they are set before
            // any of those screens is created.
            ScriptTitleScreen.SCREEN_MANAGER = ScreenManager;
            ScriptPauseMenuScreen.SCREEN_MANAGER = ScreenManager;
            ScriptEngineConfigScreen.SCREEN_MANAGER = ScreenManager;

            Engine = new ScriptEngine();
            // ADD_SCREEN: the script names an InnerGameScreen class, which runs inside the engine.
            Engine.ScreenAdded += (sender, e) =>
            {
                // Type.GetType resolves the class name given by the script. A name it cannot
                // resolve yields null, and CreateInstance then throws. A type that is not an
                // InnerGameScreen fails the cast, and the type needs a parameterless constructor.
                InnerGameScreen screen = (InnerGameScreen)Activator.CreateInstance(Type.GetType(e.ScreenClassName));
                screen.Flags = Engine.Flags;
                screen.Param = e.Param;
                // The new screen goes to the engine's own inner manager, not to the top-level
                // ScreenManager.
                Engine.innerScrMngr.AddScreen(screen, null);
            };
            ScriptTitleScreen.BackToTitleEvt += (sender, e) => ShowTitle();

            AudioManager.InitializeAudio(Content);
            // base.Initialize initializes the components added above. Sounds load only after it,
            // and the title is shown last, once the engine, the manager and the audio exist.
            base.Initialize();
            foreach (string se in new[] { "SELECT", "CANCEL", "MOVE", "OPEN", "CLOSE" })
            {
                AudioManager.LoadSound("Audio/" + se, se);
            }
            AudioManager.LoadSong("Audio/TITLE", "TITLE");
            ShowTitle();
        }

        protected override void Update(GameTime gameTime)
        {
            // The config screen stores the On/Off row: "0" is on.
            vibration.EnableVibration = StrageManager.SaveData.GetValue("conf.vibration.enable") != "1";
            base.Update(gameTime);
        }

        static void SetDefault(string key, string value)
        {
            // Only a key that reads back as the empty string is filled, so values loaded from the
            // save are kept.
            if (StrageManager.SaveData.GetValue(key) == string.Empty)
            {
                StrageManager.SaveData.SetValue(key, value);
            }
        }

        /// <summary>Clears the screens and shows the title, at start and whenever a screen asks to go back to it.</summary>
        public void ShowTitle()
        {
            // Every current screen is removed before the title is added, so going back to the
            // title leaves only that screen.
            foreach (GameScreen screen in ScreenManager.GetScreens())
            {
                ScreenManager.RemoveScreen(screen);
            }
            // The player who pressed start controls the screens, the vibration and the storage.
            ScriptTitleScreen title = new ScriptTitleScreen(Engine);
            title.ChangePlayer += ScreenManager.PlayerChanged;
            title.ChangePlayer += vibration.PlayerChanged;
            title.ChangePlayer += StrageManager.PlayerChanged;
            ScreenManager.AddScreen(title, null);
        }

        static void AddMessages()
        {
            // Each entry gives a key, then the Japanese text, then the English text; the Config
            // entries carry a {0} slot for the current value.
            MessageTable.AddMessage("Title.StartGame", "ゲームを始める", "Start Game");
            MessageTable.AddMessage("Title.StartGame2", "ゲームを始める2", "Start Game 2");
            MessageTable.AddMessage("Title.StartGame3", "ゲームを始める3", "Start Game 3");
            MessageTable.AddMessage("Title.StartGame4", "ゲームを始める4", "Start Game 4");
            MessageTable.AddMessage("Title.Config", "設定", "Config");
            MessageTable.AddMessage("Title.Credit", "クレジット", "Credits");
            MessageTable.AddMessage("Title.ExitGame", "ゲームを終了する", "Exit Game");
            MessageTable.AddMessage("Pause.ReturnGame", "ゲームに戻る", "Return to Game");
            MessageTable.AddMessage("Pause.ReturnTitle", "タイトルに戻る", "Return to Title");
            MessageTable.AddMessage("Pause.ExitGame", "ゲームを終了する", "Exit Game");
            MessageTable.AddMessage("Config.MessageSpeed", "メッセージ速度  {0}", "Message Speed  {0}");
            MessageTable.AddMessage("Config.BgmVolume", "BGM音量  {0}", "BGM Volume  {0}");
            MessageTable.AddMessage("Config.SeVolume", "SE音量  {0}", "SE Volume  {0}");
            MessageTable.AddMessage("Config.Vibration", "振動  {0}", "Vibration  {0}");
            MessageTable.AddMessage("Config.On", "オン", "On");
            MessageTable.AddMessage("Config.Off", "オフ", "Off");
            MessageTable.AddMessage("Speed.Slow", "遅い", "Slow");
            MessageTable.AddMessage("Speed.Normal", "普通", "Normal");
            MessageTable.AddMessage("Speed.Fast", "速い", "Fast");
            MessageTable.AddMessage("Speed.Immidiate", "瞬間", "Immediate");
            MessageTable.AddMessage("Dialog.Yes", "はい", "Yes");
            MessageTable.AddMessage("Dialog.No", "いいえ", "No");
            MessageTable.AddMessage("Dialog.CantSave", "保存できません。続けますか?", "Cannot save. Continue?");
            MessageTable.AddMessage("Dialog.ExitGame", "ゲームを終了しますか?", "Exit the game?");
            MessageTable.AddMessage("Dialog.ReturnTitle", "タイトルに戻りますか?", "Return to the title?");
        }
    }

    /// <summary>The game that ADD_SCREEN starts inside the script engine; it only runs the script-driven states.</summary>
    public class ExampleInnerScreen : InnerGameScreen
    {
    }

    static class Program
    {
        static void Main()
        {
            // The using block disposes the game once Run returns, when the window closes.
            using (ExampleGame game = new ExampleGame())
            {
                game.Run();
            }
        }
    }
}

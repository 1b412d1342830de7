/*
 * Runs a comma-separated, line-based script: Initialize loads a TextMessages asset, turns each
 * line's first token into a ScriptCommand appended to scriptCommands, and acts on LOAD, LOAD_ANIME
 * and ENV lines at load time instead. Update pulls commands in order through PushCommand while
 * IsNextRead is true and no effect wait is pending, then sorts and updates the active page.
 * Commands steer reading by calling back into the engine through ResumeNextRead, Goto, DoIfTrue,
 * DoIfFalse, WaitEffectEnd and Exit. HandleInput drives the pause and config menus, the message
 * log, branch selection, skipping and the input counters in Flags, and Draw renders the page, text
 * windows, branch list, log and trace. Initialize must run before Update or Draw, because it
 * creates the command lists, the log panel and the inner screen manager.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using GameRuntime;
using Script.Screen;
using System.Globalization;
using global::Screen.UI;
using global::Screen.Input;
using global::Screen;
using Script.UI;

namespace Script
{
    /// <summary>
    /// スクリプト実行エンジン専用なので注意
    /// </summary>
    public class ScriptEngine : IEngine
    {
        /// <summary>
        /// スクリプトエンジン内で使われている描画スクリーンマネージャー
        /// </summary>
        public ScreenManager innerScrMngr;
        /// <summary>
        /// 複数用意されているテクスチャを読み込んだオブジェクト群
        /// </summary>
        public Dictionary<string, Texture2D> Textures { get; set; }
        /// <summary>
        /// 複数用意されているアニメーションを格納したオブジェクト群
        /// </summary>
        public Dictionary<string, ScriptManager> Animations { get; set; }
        /// <summary>
        /// メインフォント
        /// </summary>
        public SpriteFont Font { get; set; }
        /// <summary>
        /// スプライト画像
        /// </summary>
        public SpriteSheet Sprite { get; set; }
        /// <summary>
        /// スクリプト分岐処理で使うスキップ状態
        /// </summary>
        private enum SkipState
        {
            /// <summary>
            /// None lets PushCommand run commands in order; DoIfTrue and DoIfFalse are set by the
            /// methods of the same name and read on the next push; SkipToEndIf skips the rest of an
            /// IF block up to ENDIF; Exit is set by Exit and stops reading, drawing and Processing.
            /// </summary>
            None,
            DoIfTrue,
            DoIfFalse,
            SkipToEndIf,
            Exit,
        }
        /// <summary>
        /// スキップ状態
        /// </summary>
        private SkipState skipState;
        /// <summary>
        /// 次のメッセージ表示コマンド停止判定
        /// </summary>
        public bool IsNextRead { get; set; }
        /// <summary>
        /// 次のエフェクト待ち
        /// </summary>
        public bool IsWaitEffectEnd { get; set; }
        /// <summary>
        /// スクリプト画面のオブジェクト
        /// </summary>
        private Script.Screen.ScriptScreen screen;
        /// <summary>
        /// 現在使われているスクリプト名
        /// </summary>
        private string curScriptName;
        /// <summary>
        /// スクリプト処理の命令位置
        /// </summary>
        private int curCmdIdx;
        /// <summary>
        /// スクリプトの命令群
        /// </summary>
        private List<ScriptCommand> scriptCommands;
        /// <summary>
        /// 実行中の命令群、ページとして更新や描画管理を行います
        /// </summary>
        public List<ScriptCommand> activeCommands;
        /// <summary>
        /// 次のページに更新する命令群
        /// </summary>
        private List<ScriptCommand> commandsToUpdate;

        /// <summary>
        /// メッセージ表示速度(チュートリアル等で使われる)
        /// </summary>
        public int MessageSpeed
        {
            // Reads the static Config, so it works only after Initialize has assigned it; an empty
            // stored value gives the default 4, and a non-numeric value makes int.Parse throw
            // FormatException.
            get
            {
                string value = Config.GetValue("conf.msg.speed");
                if (value == string.Empty) return 4;
                return int.Parse(value, CultureInfo.InvariantCulture);
            }
            set
            {
                // Config is static, so the stored speed is shared by every ScriptEngine instance
                // that uses the same save data.
                Config.SetValue("conf.msg.speed", value.ToString());
            }
        }

        /// <summary>
        /// 現在表示中のメッセージウィンドウ内テキスト
        /// </summary>
        private StringBuilder curMessage;
        public StringBuilder CurMessage
        {
            get { return curMessage; }
            set { curMessage = value; }
        }
        /// <summary>
        /// 現在表示中のノベルモードのメッセージウィンドウ内テキスト
        /// </summary>
        private StringBuilder curNovelMessage;
        public StringBuilder CurNovelMessage
        {
            get { return curNovelMessage; }
            set { curNovelMessage = value; }
        }
        /// <summary>
        /// アサーション用のトレース値を表示するか
        /// </summary>
        private bool traceEnable;
        public bool TraceEnable
        {
            get { return traceEnable; }
            set { traceEnable = value; }
        }
        /// <summary>
        /// デモモードが有効かどうか
        /// </summary>
        private bool enableDemoMode;
        public bool EnableDemoMode
        {
            get { return enableDemoMode; }
            set { enableDemoMode = value; }
        }
        /// <summary>
        /// メニュー操作が有効かどうか
        /// </summary>
        private bool enableMenuOpen;
        public bool EnableMenuOpen
        {
            get { return enableMenuOpen; }
            set { enableMenuOpen = value; }
        }
        /// <summary>
        /// Logビューが有効かどうか
        /// </summary>
        private bool enableLogView;
        public bool EnableLogView
        {
            get { return enableLogView; }
            set { enableLogView = value; }
        }

        /// <summary>
        /// フラグ値
        /// </summary>
        private List<int> flags;
        /// <summary>
        /// フラググループ
        /// </summary>
        public List<int> Flags
        {
            get { return flags; }
            set { flags = value; }
        }
        /// <summary>
        /// トレースメッセージ
        /// </summary>
        private System.Text.StringBuilder scriptTraceMsg;
        public System.Text.StringBuilder ScriptTraceMsg
        {
            get { return scriptTraceMsg; }
            set { scriptTraceMsg = value; }
        }
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private System.Text.StringBuilder scriptErrorMsg;
        public System.Text.StringBuilder ScriptErrorMsg
        {
            get { return scriptErrorMsg; }
            set { scriptErrorMsg = value; }
        }
        /// <summary>
        /// テキストメッセージの吹出しウィンドウ状態
        /// </summary>
        public FukidashiStat FukidashiStat{get;set;}
        /// <summary>
        /// 共通セーブデータ
        /// </summary>
        public static SaveData Config{get;set;}
        /// <summary>
        /// テキスト表示コマンド中
        /// </summary>
        public bool IsTextWait{get;set;}

        /// <summary>
        /// Read by Draw to decide whether the message panel, its speech-bubble tail and curMessage
        /// are drawn.
        /// </summary>
        public bool IsShowTextWindowByCommand
        {
            get { return isShowTextWindowByCommand; }
            set
            {
                isShowTextWindowByCommand = value;
            }
        }
        /// <summary>
        /// Read by Draw: when true the whole 1280x720 area is darkened and curNovelMessage is drawn
        /// near the top.
        /// </summary>
        public bool IsShowNovelTextByCommand
        {
            get { return isShowNovelTextByCommand; }
            set
            {
                isShowNovelTextByCommand = value;
            }
        }
        /// <summary>
        /// メッセージログ用ウィンドウ
        /// </summary>
        private TextLogPanel messageLogWin;
        /// <summary>
        /// メッセージログを表示中か
        /// </summary>
        private bool isShowTextLog;
        /// <summary>
        /// メッセージウィンドウを表示中か
        /// </summary>
        private bool isShowTextWindowByCommand;
        /// <summary>
        /// ノベルメッセージウィンドウを表示中か
        /// </summary>
        private bool isShowNovelTextByCommand;
        /// <summary>
        /// テキスト分岐用ウィンドウ
        /// </summary>
        private ListPanel branchWin;
        /// <summary>
        /// テキスト分岐用ウィンドウを表示中か
        /// </summary>
        private bool isShowBranch;
        /// <summary>
        /// テキストメッセージウィンドウを非表示中か
        /// </summary>
        private bool isHideText;
        /// <summary>
        /// ポーズ中か
        /// </summary>
        private bool isPaused;
        /// <summary>
        /// スクリプトやテクスチャを読み込むコンテンツマネージャー
        /// </summary>
        private ContentManager content;

        /// <summary>
        /// ゲーム中の処理中か。スクリプトゲーム自体は動作中でもゲーム内のプレイヤー操作が制限されることもあるので。
        /// </summary>
        public bool Processing
        {
            // Becomes false once Exit has set skipState to Exit; only Goto and Initialize move
            // skipState away from Exit again.
            get { return !(skipState == SkipState.Exit); }
        }
        /// <summary>
        /// 描画ターゲット
        /// </summary>
        public RenderTarget2D RenderTarget
        {
            get
            {
                // Delegates to the inner screen manager, which exists only after Initialize has
                // run with isAll true.
                return innerScrMngr.RenderTarget;
            }
            set
            {
                innerScrMngr.RenderTarget = value;
            }
        }
        /// <summary>
        /// スクリプトイベント通知時に呼ばれるイベントハンドラ
        /// </summary>
        public event EventHandler<AnimationEventArgs> ScriptEventFire;
        /// <summary>
        /// メッセージコマンドで新規開始画面を呼ぶ時に指定されるイベントハンドラ
        /// </summary>
        public event EventHandler<ScriptAddScreenEventArgs> ScreenAdded;
        /// <summary>
        /// カーソル用チップ
        /// </summary>
        private int textIconIdxMax = 8;
        /// <summary>
        /// The wait-cursor animation: Draw compares curTextIconWait before decrementing it, so
        /// starting from 8 it tests 8, 7, … 0, -1 and on the tenth call resets to 8 and advances
        /// curTextIconIdx, which wraps back to 1 after passing textIconIdxMax.
        /// </summary>
        private int textIconWait = 8;
        private int curTextIconIdx = 1;
        private int curTextIconWait = 8;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScriptEngine()
        {
            // Preallocates 500 zeroed slots; the engine indexes 0 to 499 directly (input counters,
            // branch result, saved flags, trace dump), so the list must keep that length.
            Flags = new List<int>(500);
            for (var i = 0; i < 500; i++)
            {
                Flags.Add(0);
            }
        }

        /// <summary>
        /// スクリプト処理のイニシャライズ
        /// </summary>
        /// <param name="screen">ゲーム中のスクリプト画面オブジェクト</param>
        /// <param name="scriptName">スクリプト名。スクリプトはコンテンツパイプライン経由で読み込んでいます</param>
        public void Initialize(Script.Screen.ScriptScreen screen, string scriptName)
        {
            // The two-argument form does the full setup: a new inner screen manager, new texture
            // and animation dictionaries and new command lists before parsing.
            Initialize(screen, scriptName, true);
        }

        /// <summary>
        /// スクリプト処理のイニシャライズ
        /// </summary>
        /// <param name="screen">ゲーム中のスクリプト画面オブジェクト</param>
        /// <param name="scriptName">スクリプト名。スクリプトはコンテンツパイプライン経由で読み込んでいます</param>
        /// <param name="isAll">ロードして来た全てのスクリプトを用意するかどうか</param>
        public void Initialize(Script.Screen.ScriptScreen screen, string scriptName, bool isAll)
        {

            // Resets the window, pause and reading state, so a reload starts with reading enabled
            // and with no window, log or branch list shown.
            this.screen = screen;
            isHideText = false;
            isPaused = false;
            isShowTextLog = false;
            isShowBranch = false;
            isShowTextWindowByCommand = false;
            isShowNovelTextByCommand = false;
            IsNextRead = true;
            IsWaitEffectEnd = false;
            IsTextWait = false;
            FukidashiStat = FukidashiStat.None;

            // Clears any branch skip or Exit left from an earlier run, which also makes Processing
            // true again.
            skipState = SkipState.None;
            curNovelMessage = new StringBuilder();
            scriptTraceMsg = new StringBuilder();
            scriptErrorMsg = new StringBuilder();

            Font = screen.ScreenManager.Font;
            Sprite = screen.ScreenManager.Sprite;
            messageLogWin = new TextLogPanel(new Rectangle(128, 36, 1024, 648), 300,
                                    new Vector2(0, 400.0f), ExpandType.TopToButtom);
            // セーブデータを開始時のみ読み込んでいます、以降はリアルタイムにファイルにアクセスする対応を取っていません
            Config = StrageManager.SaveData;
            // Slots 201 to 499 are reloaded from the save data under their index as key, so an
            // empty or non-numeric stored value makes int.Parse throw. Slots 0 to 200 are not
            // touched here, so their values survive a reload through Load.
            for (var i = 201; i < 500; ++i)
            {
                flags[i] = int.Parse(Config.GetValue(i.ToString()), CultureInfo.InvariantCulture);
            }

            curScriptName = scriptName;
            var game = screen.ScreenManager.Game;
            // コンテンツマネージャーを初期化、メッセージ群はコンテンツパイプラインで管理しています
            if (content == null)
            {
                content = new ContentManager(game.Services);
                content.RootDirectory = "Content";
            }
            if (isAll)
            {
                // The full path starts at command 0 with empty dictionaries, so every LOAD and
                // LOAD_ANIME line in the new script loads its asset again.
                curCmdIdx = 0;
                // 内部用スクリーンマネージャー
                innerScrMngr = new ScreenManager(screen.ScreenManager.Game);
                // スクリプトエンジン内では解像度が固定で、各コマンドで直接座標を指定するので、それに合わせて最初に指定しています
                innerScrMngr.RenderRect = new Rectangle(0, 0, 800, 480);
                innerScrMngr.Initialize();
                // スクリプトエンジン内の描画ターゲットは外部のそれと同一のものを使わせる
                innerScrMngr.OuterRT = screen.ScreenManager.RenderTarget;
                innerScrMngr.LoadContents();

                scriptCommands = new List<ScriptCommand>();
                Textures = new Dictionary<string, Texture2D>();
                Animations = new Dictionary<string, ScriptManager>();
                activeCommands = new List<ScriptCommand>();
                commandsToUpdate = new List<ScriptCommand>();
            }
            else
            {
                // 再ビルドのみを行う場合は実行中の描画コマンドを引き継がせる
                curCmdIdx = 0;
                // The rebuild path keeps Textures and Animations, so keys that are already loaded
                // are skipped. DrawCommands still on the active page are copied to the front of
                // the new list and curCmdIdx is moved past them, so they are not pushed again. For
                // example, two active draw commands give curCmdIdx 2, and the first new line is
                // stored at index 2. activeCommands is not cleared, so those commands keep
                // drawing, and PushCommand can still attach effects to them by name.
                var beforeCmds = activeCommands;
                scriptCommands = new List<ScriptCommand>();
                foreach(var bc in beforeCmds)
                {
                    if (bc is DrawCommand)
                    {
                        scriptCommands.Add(bc);
                        curCmdIdx++;
                    }
                }
            }
            // スクリプトファイル群をコマンドにしてスクリプトページに貯める
            var scr = content.Load<TextMessages>(scriptName);
            for (int i = 0; i < scr.Text.Length; ++i)
            {
                // trimSpaces trims only tokens 1 and up, and token 0 is trimmed and upper-cased
                // here, so keywords are case-insensitive: "img, bg" gives "IMG".
                string[] sTxt = trimSpaces(scr.Text[i].Split(','));
                string tk = sTxt[0].Trim().ToUpper();
                // A line whose first token starts with '#' becomes a LabelCommand; Goto finds it
                // through its Name.
                if (tk.StartsWith("#"))
                {
                    scriptCommands.Add(new LabelCommand(this, sTxt));
                    continue;
                }
                // Tokens that are not listed fall through to default and are ignored, so blank
                // lines and unknown keywords produce no command.
                switch(tk)
                {
                    case "IF":
                        scriptCommands.Add(new IFCommand(this, sTxt));
                        break;
                    case "ELSE":
                        scriptCommands.Add(new ElseCommand(this, sTxt));
                        break;
                    case "ENDIF":
                        scriptCommands.Add(new EndIFCommand(this, sTxt));
                        break;
                    case "GOTO":
                        scriptCommands.Add(new GoToCommand(this, sTxt));
                        break;
                    case "IMG":
                        scriptCommands.Add(new ImgCommand(this, sTxt));
                        break;
                    case "ANIME":
                        scriptCommands.Add(new AnimeImgCommand(this, sTxt));
                        break;
                    case "FONT":
                        scriptCommands.Add(new FontCommand(this, sTxt));
                        break;
                    case "MOVE":
                        scriptCommands.Add(new MoveCommand(this, sTxt));
                        break;
                    case "ROTATE":
                        scriptCommands.Add(new RotateCommand(this, sTxt));
                        break;
                    case "SCALE":
                        scriptCommands.Add(new ScaleCommand(this, sTxt));
                        break;
                    case "COLOR":
                        scriptCommands.Add(new ColorCommand(this, sTxt));
                        break;
                    case "SE":
                        scriptCommands.Add(new SoundCommand(this, sTxt));
                        break;
                    case "WAIT":
                        scriptCommands.Add(new WaitCommand(this, sTxt));
                        break;
                    case "FLIP":
                        scriptCommands.Add(new FlipCommand(this, sTxt));
                        break;
                    case "CHANGE":
                        scriptCommands.Add(new ChangeCommand(this, sTxt));
                        break;
                    case "VIB":
                        scriptCommands.Add(new VibrationCommand(this, sTxt));
                        break;
                    case "TRANSON":
                        scriptCommands.Add(new TransOnCommand(this, sTxt));
                        break;
                    case "TRANSOFF":
                        scriptCommands.Add(new TransOffCommand(this, sTxt));
                        break;
                    case "ORDER":
                        scriptCommands.Add(new OrderCommand(this, sTxt));
                        break;
                    case "ANI_SW":
                        scriptCommands.Add(new SwitchAnimeCommand(this, sTxt));
                        break;
                    case "ANI_IDX":
                        scriptCommands.Add(new AnimeIndexCommand(this, sTxt));
                        break;
                    case "EVENT":
                        scriptCommands.Add(new EventCommand(this, sTxt));
                        break;
                    case "LOAD":
                        {
                            // LOAD takes a key in field 1 and a content asset path in field 2; the
                            // continue jumps to the next script line, because inside a switch it
                            // applies to the enclosing for loop.
                            var key = sTxt[1].Trim();
                            Texture2D texLoaded;
                            if (Textures.TryGetValue(key, out texLoaded))
                            {
                                // 既に読み込み済みのテクスチャPathはもう読み込まない
                                continue;
                            }
                            Textures.Add(sTxt[1].Trim(), content.Load<Texture2D>(sTxt[2].Trim()));
                            break;
                        }
                    case "LOAD_ANIME":
                        {
                            // LOAD_ANIME keys a ScriptManager by field 1 and builds it from the
                            // SpriteScript asset named in field 2, initialized with the engine's
                            // shared ContentManager.
                            var key = sTxt[1].Trim();
                            ScriptManager scrMngr;
                            if (Animations.TryGetValue(key, out scrMngr))
                            {
                                // 既に読み込み済アニメPathはもう読み込まない
                                continue;
                            }
                            var anime = content.Load<SpriteScript>(sTxt[2].Trim());
                            scrMngr = new ScriptManager(anime);
                            scrMngr.Initialize(content);
                            // Routes the animation's notices through OnAnimationEventFired, so
                            // they reach ScriptEventFire subscribers in the same form as EVENT
                            // commands.
                            scrMngr.AnimeNotice += new EventHandler<AnimationEventArgs>(OnAnimationEventFired);
                            Animations.Add(sTxt[1].Trim(), scrMngr);
                            break;
                        }
                    case "ADD_SCREEN":
                        scriptCommands.Add(new AddScreenCommand(this, sTxt));
                        break;
                    case "ENV":
                        {
                            // ENV is applied while parsing, not when execution reaches it, so its
                            // position in the script does not order it against other commands, and
                            // the last ENV for a parameter wins. bool.Parse runs before the
                            // parameter is checked, so every ENV line, PRAM included, needs "true"
                            // or "false" in field 2, or it throws FormatException.
                            string param = sTxt[1].Trim().ToUpper();
                            bool enable = bool.Parse(sTxt[2].Trim());
                            if (param == "MENU") EnableMenuOpen = enable;
                            if (param == "LOGVIEW") EnableLogView = enable;
                            if (param == "DEMO") EnableDemoMode = enable;
                            if (param == "TRACE") TraceEnable = enable;
                            // PRAM gives the text of field 2 to every screen currently held by the
                            // inner screen manager; each one is cast to InnerGameScreen, so any
                            // other screen type throws InvalidCastException.
                            if (param == "PRAM")
                            {
                                // InnerScreenClassのPram
                                foreach (var scr2 in innerScrMngr.GetScreens())
                                {
                                    var innerScr = (InnerGameScreen)scr2;
                                    innerScr.Param = sTxt[2].Trim();
                                }
                            }
                            break;
                        }
                    case "STOP":
                        scriptCommands.Add(new StopCommand(this, sTxt));
                        break;
                    case "BGM":
                        scriptCommands.Add(new BGMCommand(this, sTxt));
                        break;
                    case "SET":
                        scriptCommands.Add(new SetCommand(this, sTxt));
                        break;
                    case "SCRIPT":
                        scriptCommands.Add(new LoadScrCommand(this, sTxt));
                        break;
                    case "BRANCH":
                        {
                            var cmd = new BranchCommand(this, sTxt);
                            scriptCommands.Add(cmd);

                            // The lines after BRANCH are passed raw to AddMessage until it returns
                            // false. Because i is pre-incremented, the line that returned false is
                            // consumed too, and none of these lines is parsed as a command. The
                            // same pattern follows for MSG and NOVEL.
                            while (cmd.AddMessage(scr.Text[++i]))
                            {
                            }
                        }
                        break;
                    case "MSG":
                        {
                            var cmd = new MessageCommand(this, sTxt);
                            scriptCommands.Add(cmd);

                            while (cmd.AddMessage(scr.Text[++i]))
                            {
                            }
                        }
                        break;
                    case "NOVEL":
                        {
                            var cmd = new NovelCommand(this, sTxt);
                            scriptCommands.Add(cmd);

                            while (cmd.AddMessage(scr.Text[++i]))
                            {
                            }
                        }
                        break;
                    case "EXIT":
                        scriptCommands.Add(new ExitCommand(this, sTxt));
                        break;
                    default:
                        break;
                } 
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // The inner screens and the log panel keep updating while the engine is paused; only
            // script reading and command updates stop.
            innerScrMngr.Update(gameTime);
            messageLogWin.Update(gameTime, true);
            if (isPaused)
            {
                return;
            }

            // スクリプトファイルを全て読み終わっていてエフェクトの再生も無い場合は終了させる
            // A message still waiting for the player stops the reading, and so holds the end too.
            if (curCmdIdx >= scriptCommands.Count && IsWaitEffectEnd == false && IsNextRead)
            {
                Exit();
            }

            // 画面表示系コマンドでない命令が入ってきた時点で終了
            if (IsNextRead && IsWaitEffectEnd == false)
            {
                while (curCmdIdx < scriptCommands.Count)
                {
                    var cmd = PushCommand();
                    if (cmd == null || (!(cmd is EffectCommand) && !(cmd is DrawCommand)))
                    {
                        break;
                    }
                }
            }

            // z値順次で描画も更新も補正する
            activeCommands.Sort();
            if (TraceEnable)
            {
                // The trace line is rebuilt each frame: script name, position as index/count, skip
                // state, demo flag, all 500 flags, and then each active command.
                scriptTraceMsg.Remove(0, scriptTraceMsg.Length);
                scriptTraceMsg.Append("ScriptName:[" + curScriptName + "] Line:" + curCmdIdx + "/" + scriptCommands.Count);
                scriptTraceMsg.Append(" State:" + skipState);
                scriptTraceMsg.Append(" DEMO:" + EnableDemoMode);
                scriptTraceMsg.AppendLine();
                for (int i = 0; i < 500; ++i)
                {
                    scriptTraceMsg.AppendFormat("{0}:[{1}] ", i, flags[i]);
                }
                scriptTraceMsg.AppendLine();
            }
            // 更新を取り消すものがあるので中身をコピーした配列を用意して処理する
            commandsToUpdate.Clear();
            foreach (var ac in activeCommands)
            {
                commandsToUpdate.Add(ac);
                if (TraceEnable)
                    scriptTraceMsg.AppendLine(ac.ToString());
            }
            bool isProcessing = false;
            foreach (var cmd in commandsToUpdate)
            {
                cmd.Update(gameTime);
                // 終了状態の場合は更新後に消す
                isProcessing |= cmd.IsProcessing;
                if (skipState == SkipState.Exit)
                {
                    cmd.Erase();
                }
            }
            // A wait set by WaitEffectEnd holds reading only while some active command reports
            // IsProcessing; if nothing is processing, the wait is cleared in the same Update.
            if (isProcessing == false)
                IsWaitEffectEnd = false;
            if (isShowBranch && branchWin != null)
                branchWin.Update(gameTime, true);
        }

        /// <summary>
        /// コマンドを一つ消化する
        /// </summary>
        /// <returns>実行したコマンド</returns>
        private ScriptCommand PushCommand()
        {
            // The caller makes sure curCmdIdx is in range; the index is advanced before the skip
            // handling, which may advance it further.
            ScriptCommand currentCommand = null;
            currentCommand = scriptCommands[curCmdIdx++];
            currentCommand.TraceCommandLog();
            switch (skipState)
            {
                // In the true branch commands run normally; reaching ELSE switches to SkipToEndIf,
                // so the ELSE part is skipped from the next push on, while the ElseCommand itself
                // is still reset and made active.
                case SkipState.DoIfTrue:
                    // 次点：ELSE発見で処理スキップ
                    if (currentCommand is ElseCommand)
                    {
                        skipState = SkipState.SkipToEndIf;
                    }
                    if (currentCommand is EndIFCommand)
                    {
                        skipState = SkipState.None;
                    }
                    break;
                // In the false branch, commands are skipped until the first ELSE or ENDIF, and
                // that command is the one executed. For example IF(false), A, ELSE, B, ENDIF: this
                // push fetches A, steps to ELSE, and runs ELSE; B and ENDIF then run in state
                // None. There is no nesting count, so the first ELSE or ENDIF reached ends the
                // skip, whichever IF it belongs to.
                case SkipState.DoIfFalse:
                    // 次点：判定命令スキップ
                    while (curCmdIdx < scriptCommands.Count)
                    {
                        if (currentCommand is ElseCommand || currentCommand is EndIFCommand)
                        {
                            skipState = SkipState.None;
                            break;
                        }
                        currentCommand = scriptCommands[curCmdIdx++];
                    }
                    skipState = SkipState.None;
                    break;
                // Skips forward to the first ENDIF, which becomes the executed command; if the
                // list ends first, the last command fetched is executed.
                case SkipState.SkipToEndIf:
                    // 次点：分岐終了
                    while (curCmdIdx < scriptCommands.Count)
                    {
                        if (currentCommand is EndIFCommand)
                        {
                            skipState = SkipState.None;
                            break;
                        }
                        currentCommand = scriptCommands[curCmdIdx++];
                    }
                    skipState = SkipState.None;
                    break;
            }


            // エフェクトコマンドは各インスタンスの持ち物なのでコマンドの初期化と同じようにエフェクトも初期化する。
            // エフェクトコマンドは初期化のみしてactiveCommandsにはaddしない。
            currentCommand.Reset();
            if (currentCommand is EffectCommand)
            {
                var eff = (EffectCommand)currentCommand;
                // 画像要素を持っていないとエフェクトは持てないよ
                foreach (var scrCmd in scriptCommands)
                {
                    // The search covers scriptCommands, not only the active page, so the first
                    // DrawCommand with the same Name gets the effect even if it has not run yet;
                    // with no match the effect is dropped.
                    if (scrCmd.Name == eff.Name && scrCmd is DrawCommand)
                    {
                        ((DrawCommand)scrCmd).AddEffect(eff);
                        break;
                    }
                }
            }
            else
            {
                activeCommands.Add(currentCommand);
                // MessageCommand and NovelCommand stop further reading until ResumeNextRead is
                // called, for example when a message finishes.
                if (currentCommand is MessageCommand || currentCommand is NovelCommand)
                {
                    IsNextRead = false;
                }
            }

            return currentCommand;
        }

        /// <summary>
        /// 入力処理
        /// </summary>
        /// <param name="input">入力状態</param>
        /// <param name="pIdx">入力を検知した入力デバイス</param>
        public void HandleInput(InputState input, PlayerIndex? pIdx)
        {
            // Filled by the IsMenuSelect and IsMenuCancel out parameters and not used afterwards.
            PlayerIndex playerIndex=0;
            if (EnableDemoMode)
            {
                // In demo mode the exit check is the only input handled; menus, log, branches,
                // skipping and input flags are all ignored.
                if (input.IsDemoModeExit(pIdx))
                {
                    Exit();
                }
            }
            else
            {
                if (EnableMenuOpen)
                {
                    if (input.IsConfigWindow(pIdx))
                    {
                        // Opening either menu pauses the engine; PauseEnd, hooked to the menu's
                        // Exited event, clears the pause.
                        GameScreen configScreen = ScriptEngineConfigScreen.ViewScriptEngineConfigScreen(screen.Config);
                        configScreen.Exited = new EventHandler<PlayerIndexEventArgs>(PauseEnd);
                        isPaused = true;
                        return;
                    }
                    else if (input.IsPauseGame(pIdx))
                    {
                        GameScreen menu = ScriptPauseMenuScreen.ViewPauseMenuScreen();
                        menu.Exited = new EventHandler<PlayerIndexEventArgs>(PauseEnd);
                        isPaused = true;
                        return;
                    }
                }
                if (EnableLogView)
                {
                    if (input.IsHideWindow(pIdx))
                    {
                        // Hiding the text also disables branch input, skipping and the input flag
                        // updates below, since those run only while the text is shown.
                        isHideText = !isHideText;
                    }
                    if (input.IsShowLogWindow(pIdx))
                    {
                        // Showing the log also pauses the script, and the return keeps this input
                        // from reaching the branch and skip handling in the same frame.
                        isShowTextLog = !isShowTextLog;
                        isPaused = isShowTextLog;
                        if (isShowTextLog)
                        {
                            GameRuntime.AudioManager.PlaySE("OPEN");
                        }
                        else
                        {
                            GameRuntime.AudioManager.PlaySE("CLOSE");
                        }
                        return;
                    }
                }
                if (isShowTextLog)
                {
                    // While the log is open, up and down scroll it and cancel closes it and
                    // unpauses; each handled input returns, so one action is taken per frame.
                    if (input.IsMenuDown(pIdx)) { messageLogWin.NextItem(); return; }
                    if (input.IsMenuUp(pIdx)) { messageLogWin.PrevItem(); return; }
                    if (input.IsMenuCancel(pIdx, out playerIndex)) { isShowTextLog = !isShowTextLog; isPaused = isShowTextLog; return; }
                }
                else if (!isHideText)
                {
                    if (isShowBranch && branchWin != null)
                    {
                        if (input.IsMenuDown(pIdx)) { branchWin.NextItem(); return; }
                        if (input.IsMenuUp(pIdx)) { branchWin.PrevItem();return; }
                        if (input.IsMenuSelect(pIdx, out playerIndex))
                        {
                            isShowBranch = false;
                            // The chosen row index (0 for the first entry) is written to Flags[1]
                            // for IF commands to test, and reading resumes.
                            Flags[1] = branchWin.SelectionIdx;
                            ResumeNextRead();
                            return;
                        }
                    }

                    float holdTimer = 0.0f;
                	// Every active command gets Skip with the hold time written by IsSkipScript; a
                	// select press triggers this too, in the same frame that sets input flag 2.
                	if (input.IsSkipScript(pIdx, out holdTimer) || input.IsMenuSelect(pIdx, out playerIndex))
                {
                    foreach (var panel in activeCommands)
                    {
                        panel.Skip(holdTimer);
                    }
                }
                // Flags 6 to 9 track up, down, left and right, flag 2 select and flag 3 cancel;
                // each is a frame counter set by inputFlagOn and decayed by inputFlagOff.
                if (input.IsMenuUp(pIdx)) { inputFlagOn(6); }
                else { inputFlagOff(6); }
                if (input.IsMenuDown(pIdx)) { inputFlagOn(7); }
                else { inputFlagOff(7); }
                if (input.IsMenuLeft(pIdx)) { inputFlagOn(8); }
                else { inputFlagOff(8); }
                if (input.IsMenuRight(pIdx)) { inputFlagOn(9); }
                else { inputFlagOff(9); }
                if (input.IsMenuSelect(pIdx, out playerIndex)) { inputFlagOn(2); }
                else { inputFlagOff(2); }
                if (input.IsMenuCancel(pIdx, out playerIndex)) { inputFlagOn(3); }
                else { inputFlagOff(3); }
                }
            }
        }

        /// <summary>
        /// 入力フラグチェック有効化
        /// </summary>
        /// <param name="idx"></param>
        void inputFlagOn(int idx)
        {
            // Starts the counter at 20 only from 0, so it stays at 20 while the input keeps
            // registering; a new press during a countdown, such as at 5, does not restart it.
            if (Flags[idx] == 0) Flags[idx] = 20;
        }

        /// <summary>
        /// 入力フラグチェック無効化
        /// </summary>
        /// <param name="idx"></param>
        void inputFlagOff(int idx)
        {
            // Counts down one per frame without input and clamps at 0; a single press followed by
            // release therefore reads non-zero for about 20 frames.
            Flags[idx]--;
            if (Flags[idx] < 0) Flags[idx] = 0;
        }

        /// <summary>
        /// 内部描画ターゲット向け描画処理
        /// </summary>
        /// <param name="gameTime"></param>
        public void innerDraw(GameTime gameTime)
        {
            // Renders the inner screens into their render target; Draw does not do this, so the
            // host must call both.
            innerScrMngr.DrawRenderTarget(gameTime);
        }


        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="gameTime"></param>
        public void Draw(SpriteBatch sb, GameTime gameTime)
        {
            // After Exit nothing is drawn, including the log and trace.
            if (skipState == SkipState.Exit)
            {
                // 終了時は描画しない
                return;
            }
            // Commands draw in the order Update sorted them.
            foreach (var act in activeCommands)
            {
                act.Draw(sb);
            }
            if (isHideText == false && (isShowTextWindowByCommand || isShowNovelTextByCommand) && skipState != SkipState.Exit)
            {
                // Advances the wait-cursor frame on draw calls, so its speed follows the frame
                // rate.
                if (curTextIconWait-- < 0)
                {
                    curTextIconWait = textIconWait;
                    curTextIconIdx++;
                }
                if (isShowTextWindowByCommand)
                {
                    // Left and Right draw the speech-bubble tail at a fixed position; other states
                    // draw no tail.
                    switch (this.FukidashiStat)
                    {
                        case FukidashiStat.Left:
                            sb.Draw(Sprite.Texture, new Vector2(354, 476), Sprite.SourceRectangle("Fukidashi_L"), Color.White * 0.7f);
                            break;
                        case FukidashiStat.Right:
                            sb.Draw(Sprite.Texture, new Vector2(814, 476), Sprite.SourceRectangle("Fukidashi_R"), Color.White * 0.7f);
                            break;
                    }
                    sb.Draw(Sprite.Texture,
                            new Rectangle(128, 518, 1024, 152),
                            Sprite.SourceRectangle("dot"),
                            Color.Black * 0.7f);
                }
                // The message text is placed so four lines fit above y 655 (LineSpacing 30 gives y
                // 535); the novel text uses the same four-line offset from y 154 (giving y 34).
                var row1Pos = new Vector2(160, 655 - Font.LineSpacing * 4);
                var row2Pos = new Vector2(160, 154 - Font.LineSpacing * 4);
                if (isShowNovelTextByCommand)
                {
                    sb.Draw(Sprite.Texture,
                            new Rectangle(0, 0, 1280, 720),
                            Sprite.SourceRectangle("dot"),
                            Color.Black * 0.5f);
                    // Drawn twice, black offset by one pixel and then white, to give the text a
                    // drop shadow.
                    sb.DrawString(Font, curNovelMessage, row2Pos + Vector2.One, Color.Black);
                    sb.DrawString(Font, curNovelMessage, row2Pos, Color.White);
                }
                if (isShowTextWindowByCommand)
                {
                    sb.DrawString(Font, curMessage, row1Pos + Vector2.One, Color.Black);
                    sb.DrawString(Font, curMessage, row1Pos, Color.White);
                }
                if (IsTextWait)
                {
                    // The sprite name is "icon_0" plus the index, so with a maximum of 8 the names
                    // run from icon_01 to icon_08.
                    if (curTextIconIdx > textIconIdxMax)
                    {
                        curTextIconIdx = 1;
                    }
                    sb.Draw(Sprite.Texture,
                            new Vector2(1080, 618),
                            Sprite.SourceRectangle("icon_0" + curTextIconIdx),
                            Color.White * 0.8f,
                            0.0f, Vector2.Zero,
                            Vector2.One * 1.5f,
                            SpriteEffects.None, 0.0f);
                }
            }

            // The branch list is drawn only while the message window is shown, although its input
            // is handled whenever isShowBranch is set.
            if (isShowTextWindowByCommand && isShowBranch && branchWin != null)
            {
                branchWin.BackColor = new Color(0, 0, 0, 0.7f);
                branchWin.Draw(sb);
            }
            // The log is drawn over a darkened screen and a backdrop sprite.
            if (isShowTextLog)
            {
                sb.Draw(Sprite.Texture,
                    new Rectangle(0, 0, 1280, 720),
                    Sprite.SourceRectangle("dot"),
                    Color.Black * 0.7f);
                sb.Draw(Sprite.Texture,
                        new Rectangle(96, 0, 1092, 712),
                        Sprite.SourceRectangle("novel_back2"),
                        Color.White);
                messageLogWin.Draw(sb);
            }


            // Trace text is drawn at 0.6 scale at the top left, with error text in red below it at
            // y 360.
            if (TraceEnable)
            {
                var traceMsgPos = new Vector2(10, 124 - Font.LineSpacing * 4);
                sb.DrawString(Font, scriptTraceMsg, traceMsgPos + Vector2.One, Color.Black, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0.0f);
                sb.DrawString(Font, scriptTraceMsg, traceMsgPos, Color.White, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0.0f);

                var scriptErrorMsgPos = new Vector2(10, 360);
                sb.DrawString(Font, scriptErrorMsg, scriptErrorMsgPos + Vector2.One, Color.Black, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0.0f);
                sb.DrawString(Font, scriptErrorMsg, scriptErrorMsgPos, Color.Red, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0.0f);

            }
        }

        /// <summary>
        /// メッセージログコールバック処理
        /// </summary>
        /// <param name="msg">命令内の標準出力群</param>
        public void MessageLogged(string msg)
        {
            // Splits on "\n" only, so each line becomes its own log entry; SelectTail then moves
            // the selection to the newest entry.
            var lines = msg.Split(new string[] { "\n" }, StringSplitOptions.None);
            foreach (var l in lines)
            {
                messageLogWin.AddComponent(new ListEntry(l, Font, new Rectangle(16, 16, 1000, 30), UIAlignment.TopLeft,
                                                        Vector2.Zero, Color.Black, Color.White, 0, 0, Vector2.Zero));
            }
            messageLogWin.SelectTail();
        }
        /// <summary>
        /// 現在読んでいるエフェクトの終了待ち
        /// </summary>
        public void WaitEffectEnd()
        {
            // 現在のページのエフェクト終了待ち
            IsWaitEffectEnd = true;
        }

        /// <summary>
        /// 次のスクリプトの命令群を読み続けない
        /// </summary>
        public void StopNextRead()
        {
            this.IsNextRead = false;
        }
        /// <summary>
        /// MessageCommand終了時、次のスクリプトの命令群を実行する
        /// </summary>
        public void ResumeNextRead()
        {
            // Also clears IsTextWait, which stops the wait cursor in Draw.
            this.IsNextRead = true;
            this.IsTextWait = false;
        }
        /// <summary>
        /// 実行スクリプトの位置を動かす
        /// </summary>
        /// <param name="label">ラベル名</param>
        public void Goto(string label)
        {
            // Searches from the start for the first LabelCommand with an exactly equal Name; if
            // none matches, curCmdIdx is unchanged.
            for (var i = 0; i < scriptCommands.Count; i++)
            {
                var cmd = scriptCommands[i];
                if (cmd is LabelCommand && cmd.Name == label)
                {
                    // 次点がラベル箇所なので命令を一つ進める
                    curCmdIdx = i + 1;
                    break; ;
                }
            }
            // Reset even when no label matched, so a Goto also ends any IF skip in progress.
            skipState = SkipState.None;
        }
        /// <summary>
        /// スクリプトエンジンを終了する
        /// </summary>
        public void Exit()
        {
            // The order matters: reading stops and state becomes Exit before content is unloaded,
            // so Update erases the commands and Draw draws nothing from then on.
            IsNextRead = false;
            skipState = SkipState.Exit;
            UnloadContent();
            screen.ExitScreen();
        }
        /// <summary>
        /// スクリプト中の分岐処理
        /// </summary>
        /// <param name="branchMessage">テキストの配列</param>
        public void DoBranch(List<string> branchMessage)
        {
            // The height grows by 29 pixels per entry plus 32, so three choices give 119; any
            // previous branch list is replaced.
            branchWin = new ListPanel(new Rectangle(128, 256, 500, 29 * branchMessage.Count + 32), 300,
                                      new Vector2(0, 50.0f), ExpandType.TopLeftToButtomRight);
            branchWin.ListViewSize = branchMessage.Count;
            foreach (var m in branchMessage)
            {
                branchWin.AddComponent(new ListEntry(m, Font, new Rectangle(16, 16, 1000, 30), UIAlignment.TopLeft,
                                                     Vector2.Zero, Color.White, Color.Black, 0, 0, Vector2.Zero));
            }
            isShowBranch = true;
        }

        /// <summary>
        /// Ｉｆ文命令処理
        /// </summary>
        public void DoIfTrue()
        {
            // Read by the next PushCommand.
            skipState = SkipState.DoIfTrue;
        }
        /// <summary>
        /// Ｉｆ文命令処理
        /// </summary>
        public void DoIfFalse()
        {
            skipState = SkipState.DoIfFalse;
        }
        /// <summary>
        /// BGM処理
        /// </summary>
        public void PlayBgm(string key)
        {
            AudioManager.PlayMusic(key);
        }
        /// <summary>
        /// SE処理
        /// </summary>
        public void PlaySe(string key)
        {
            AudioManager.PlaySE(key);
        }
        /// <summary>
        /// 命令を消す
        /// </summary>
        public void RemoveCommand(ScriptCommand command)
        {
            // This works during Update because Update iterates commandsToUpdate rather than
            // activeCommands.
            activeCommands.Remove(command);
        }

        /// <summary>
        /// バイブ実行
        /// </summary>
        public void Vibration(float time, float left, float right)
        {
            var components = screen.ScreenManager.Game.Components;
            // Uses the first VibrationManager among the game components; with none, nothing
            // vibrates.
            foreach (var c in components)
            {
                if (c is VibrationManager)
                {
                    VibrationManager vm = (VibrationManager)c;
                    vm.AddVibrationTask(time, left, right);
                    break;
                }
            }
        }
        /// <summary>
        /// ロードコマンド処理
        /// </summary>
        /// <param name="scriptName">スクリプト名</param>
        /// <param name="isUnload">空文字の場合は全て読み直す</param>
        public void Load(string scriptName, string isUnload)
        {
            curScriptName = scriptName;
            // An empty isUnload gives a full reset that unloads content and reloads every asset;
            // any other value rebuilds the commands while keeping loaded assets and the active
            // draw commands.
            if (isUnload == string.Empty)
            {
                UnloadContent();
                Initialize(screen,scriptName);
            }
            else
            {
                Initialize(screen, scriptName, false);
            }
        }

        /// <summary>
        /// ポーズ終了時にゲーム再開する
        /// </summary>
        public void PauseEnd(object sender, PlayerIndexEventArgs evt)
        {
            isPaused = false;
        }

        /// <summary>
        /// 新規に画面を開始する
        /// </summary>
        /// <param name="scrClassName">新たに開始する画面クラス名</param>
        /// <param name="param">渡したい情報</param>
        public void AddInnerScreen(string scrClassName, string param)
        {
            // With no subscriber this returns early and the current inner screens are kept.
            if (ScreenAdded == null)
            {
                return;
            }
            // 内部描画スクリーンを作り直して指定の場所から開始する
            var screens = innerScrMngr.GetScreens();
            // GetScreens returns an array, so removing screens while looping over it does not
            // disturb the loop.
            for (int i = 0; i < screens.Length; ++i)
            {
                innerScrMngr.RemoveScreen(screens[i]);
            }
            this.ScreenAdded(this, new ScriptAddScreenEventArgs(scrClassName, param));
        }
        public void ClearCommand()
        {
        }
        /// <summary>
        /// スクリプトイベントを通知する
        /// </summary>
        /// <param name="value"></param>
        public void scriptEventFire(string value)
        {
            if (ScriptEventFire == null)
                return;

            // Wraps the string in AnimationEventArgs, so EVENT commands and animation notices
            // reach subscribers in the same form.
            this.ScriptEventFire(this, new AnimationEventArgs(value));
        }
        /// <summary>
        /// アニメーションイベント継続処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evt"></param>
        public void OnAnimationEventFired(object sender, AnimationEventArgs evt)
        {
            if (ScriptEventFire == null)
                return;

            // Passes on the animation's ID as the event value.
            scriptEventFire(evt.ID);
        }
        /// <summary>
        /// アンロードコンテンツ
        /// </summary>
        public void UnloadContent()
        {
            if (content != null)
            {
                // ContentManager.Unload disposes every asset loaded through it, so textures still
                // held in Textures can no longer be drawn until Initialize rebuilds the
                // dictionary.
                content.Unload();
            }
            // Needs innerScrMngr, so this must not run before Initialize with isAll true.
            var screens = innerScrMngr.GetScreens();
            for (int i = 0; i < screens.Length; ++i)
            {
                innerScrMngr.RemoveScreen(screens[i]);
            }
        }
        // 空白文字のトリミング
        public static string[] trimSpaces(string[] line)
        {
            // Token 0 is left untouched for the caller to trim and upper-case; the array is
            // changed in place and returned.
            for (int i = 1; i < line.Length; ++i)
            {
                line[i] = line[i].Trim();
            }
            return line;
        }
    }
}

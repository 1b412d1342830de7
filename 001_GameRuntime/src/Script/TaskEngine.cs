/*
 * Runs script commands for a game screen. ParseScriptCmd turns one comma-separated line into a
 * command object, AddCommand registers it or attaches it as an effect to the matching draw
 * command, and Update and Draw drive every active command each frame. The engine also owns
 * resources the commands look up by key: textures and animation managers loaded through its
 * ContentManager. It also provides audio, vibration, and a script event that commands raise
 * through scriptEventFire. Draw uses the order left by the sort in the last Update.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameRuntime;
using Microsoft.Xna.Framework.Content;
using Screen;

namespace Script
{
    // エンジン（スクリプト実行ゲーム部分）
    public class TaskEngine : IEngine
    {
        /// <summary>
        /// Kept so Vibration can reach the game's component list through ScreenManager.
        /// </summary>
        private GameScreen screen;                                  // ゲームスクリーン

        /// <summary>
        /// Keyed by the names used in scripts; each key is filled once and stays until Initialize
        /// replaces the dictionary.
        /// </summary>
        public Dictionary<string, Texture2D> Textures { get; set; } // テクスチャ群		
        /// <summary>
        /// One ScriptManager per key, shared by every AnimeImgCommand that uses that key.
        /// </summary>
        public Dictionary<string, ScriptManager> Animations { set; get; }   // アニメーション群

        /// <summary>
        /// Commands updated and drawn each frame; after Update's sort, their order here is the draw
        /// order.
        /// </summary>
        public List<ScriptCommand> activeCommands;                  // 表示中のスクリプト	

        /// <summary>
        /// Per-frame copy that Update iterates, so commands can add or remove active commands
        /// during their own update.
        /// </summary>
        private List<ScriptCommand> commandsToUpdate;               // 更新するスクリプトのリスト
        public StringBuilder CurMessage { get; set; }               // 現在のメッセージ (営業ゲームの場合のみ)								
        public SpriteFont Font { set; get; }                        // 使用フォント
        public SpriteSheet Sprite { set; get; }                     // 使用スプライト

        public StringBuilder CurNovelMessage { get; set; }          // 現在表示中のノベルメッセージ
        public List<int> Flags { get; set; }                        // フラグ群
        private ContentManager content;                             // コンテンツ管理
        public bool IsShowTextWindowByCommand { get; set; }         // コマンドによるテキストウィンドウの表示制御フラグ
        public bool IsShowNovelTextByCommand { get; set; }          // コマンドによるノベルテキスト表示制御フラグ

        public FukidashiStat FukidashiStat { get; set; }            // 営業パートの吹き出しの表示状態

        public bool IsTextWait { get; set; }                        // テキスト送りの完了待ち状態フラグ

        public RenderTarget2D RenderTarget { get; set; }                    // 描画対象

        public int MessageSpeed { set; get; }   // メッセージ表示スピード (フレーム毎の読み込み文字数 
        
        public bool TraceEnable { set; get; } // トレース表示flag

        public StringBuilder ScriptErrorMsg { set; get; } // スクリプトエラーのメッセージ

        /// <summary>
        /// Raised by scriptEventFire with an AnimationEventArgs holding the event text; it may have
        /// no subscribers.
        /// </summary>
        public event EventHandler<AnimationEventArgs> ScriptEventFire;  // 利用者にイベントを発注するメソッド

        //========================================================================
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="screen">画面</param> 
        /// <param name="content">コンテンツマネジャ</param> 
        //========================================================================
        public TaskEngine(GameScreen screen, ContentManager content)
        {
            // content is stored before Initialize, which loads nothing itself, so later load calls
            // can use it.
            this.content = content;
            Initialize(screen);
        }

        //========================================================================
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="screen">画面</param>        
        //========================================================================
        public void Initialize(GameScreen screen)
        {
            // Calling Initialize again rebinds to another screen and starts with empty textures,
            // animations and command lists; the ContentManager stays.
            this.screen = screen;
            // Font and Sprite are taken from the screen's ScreenManager, so it must be set on the
            // screen passed in.
            this.Font = screen.ScreenManager.Font;
            this.Sprite = screen.ScreenManager.Sprite;

            this.Textures = new Dictionary<string, Texture2D>();
            this.Animations = new Dictionary<string, ScriptManager>();                                    

            this.activeCommands = new List<ScriptCommand>();            
            this.commandsToUpdate = new List<ScriptCommand>();  
        }

        //========================================================================
        /// <summary>
        ///  更新
        /// </summary>
        /// <param name="gameTime">ゲームタイム</param>
        //========================================================================
        public void Update(GameTime gameTime)
        {
            // Sort uses ScriptCommand's own comparison and throws InvalidOperationException if the
            // type is not comparable. Draw walks the list in this order, so this decides what ends
            // up on top.
            activeCommands.Sort(); //描画順番

            // Snapshot of the list: a command's Update may call RemoveCommand or AddCommand, and
            // changing activeCommands while enumerating it would throw InvalidOperationException.
            // Commands added during this pass start next frame, and removed ones still finish this
            // update.
            commandsToUpdate.Clear();
            foreach (ScriptCommand cmd in activeCommands)
            {
                commandsToUpdate.Add(cmd);
            }

            bool isInProcessing = false;
            foreach (ScriptCommand cmd in commandsToUpdate)
            {
                cmd.Update(gameTime);
                isInProcessing |= cmd.IsProcessing;
            }
        }

        //========================================================================
        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="gameTime">描画するゲームタイム</param>
        /// <param name="sb">スプライトバッチ</param>
        //========================================================================
        public void Draw(SpriteBatch sb, GameTime gameTime)
        {
            // Walks activeCommands directly, in the order left by the last Update's sort.
            foreach (ScriptCommand cmd in activeCommands)
            {
                cmd.Draw(sb);
            }
        }

        //========================================================================
        /// <summary>
        /// テクスチャの読み込みメソッド
        /// </summary>
        /// <param name="key">識別キー</param>
        /// <param name="name">ファイル名</param>
        //========================================================================
        public void LoadTexture(string key, string name)
        {
            Texture2D tex;
            // The first texture loaded under a key stays; later calls with the same key and a
            // different file are ignored.
            if (!Textures.TryGetValue(key, out tex))
            {
                Textures.Add(key, content.Load<Texture2D>(name));
            }
        }

        //========================================================================
        /// <summary>
        /// アニメーションを読み込みます
        /// </summary>
        /// <param name="key">識別キー</param>
        /// <param name="name">ファイル名</param>
        //========================================================================
        public void LoadAnimation(string key, string name)
        {
            ScriptManager scriptMGR;
            // Same once-per-key rule as textures; the manager is initialized before it appears in
            // Animations.
            if (!this.Animations.TryGetValue(key, out scriptMGR))
            {
                scriptMGR =
                        new ScriptManager(content.Load<SpriteScript>(name));
                scriptMGR.Initialize(content);
                this.Animations.Add(key, scriptMGR);
            }
        }

        //========================================================================
        /// <summary>
        /// BGM再生を行います
        /// </summary>
        /// <param name="key">キー</param> 
        //========================================================================
        public void PlayBgm(string key)
        {
            AudioManager.PlayMusic(key);
        }

        //========================================================================
        /// <summary>
        /// SE再生を行います
        /// </summary> 
        /// <param name="key">キー</param> 
        //========================================================================
        public void PlaySe(string key)
        {
            AudioManager.PlaySE(key);
        }

        //========================================================================
        /// <summary>
        /// スクリプトコマンドをアクティブなものから削除します
        /// </summary>
        //========================================================================
        public void RemoveCommand(ScriptCommand command)
        {
            // List.Remove removes only the first match and does nothing if the command is not
            // active.
            activeCommands.Remove(command);
        }

        //========================================================================
        /// <summary>
        /// 振動追加メソッド
        /// </summary>
        /// <param name="time">時間</param>
        /// <param name="left">左</param>
        /// <param name="right">右</param>
        //========================================================================
        public void Vibration(float time, float left, float right)
        {
            IGameComponent vm;
            // Only the first VibrationManager among the game's components gets the task; if none
            // is registered, the call does nothing.
            foreach (IGameComponent cmpnt in screen.ScreenManager.Game.Components){
                if(cmpnt is VibrationManager){ // コンポーネントが振動マネジャである
                    vm = (VibrationManager) cmpnt;
                    ((VibrationManager)vm).AddVibrationTask(time, left, right);
                    break;
                }
            }            
        }

        //========================================================================
        /// <summary>
        /// スクリプトコマンドをクリアします
        /// </summary>
        //========================================================================
        public void ClearCommand()
        {
            // A new list replaces the old one, so the snapshot Update may be iterating is not
            // touched, and commands already in it still update this frame.
            activeCommands = new List<ScriptCommand>();
        }

        //========================================================================
        /// <summary>
        /// スクリプトコマンドを追加します
        /// </summary> 
        /// <param name="command">コマンド</param> 
        //========================================================================
        public void AddCommand(ScriptCommand command)
        {
            // ParseScriptCmd returns null for LOAD, LOAD_ANIME and unknown lines, so its result
            // can be passed here without a check.
            if (command == null) return;
            // Reset runs before the command is attached or registered, so a reused command starts
            // again from its initial state.
            command.Reset();

            // An effect never enters activeCommands. It goes to the first active DrawCommand whose
            // Name equals the effect's Name, and if none matches, the effect is dropped without
            // notice.
            if (command is EffectCommand)
            {
                EffectCommand ec = (EffectCommand)command;
                foreach (ScriptCommand cmd in activeCommands)
                {
                    if (cmd.Name == ec.Name && cmd is DrawCommand)
                    {
                        ((DrawCommand)cmd).AddEffect(ec);
                        // Stops after the first matching draw command, so only one target receives
                        // the effect.
                        break;
                    }
                }
            }
            else
            {
                // エフェクト以外は単に登録
                activeCommands.Add(command);
            }
        }

        //========================================================================
        /// <summary>
        /// スクリプトの解釈を行います
        /// </summary>
        /// <param name="cmdStr">スクリプト文字列</param>
        /// <returns>スクリプトコマンド</returns>
        //========================================================================
        public ScriptCommand ParseScriptCmd(String cmdStr)
        {
            // No quoting or escaping: every comma splits a field, so field values cannot contain
            // commas.
            String[] cmd = cmdStr.Split(new[] { ',' });
            // Fields from index 1 are trimmed in place, and field 0 is trimmed and upper-cased
            // below, so keywords are case-insensitive. Example: " anime , hero " gives the keyword
            // ANIME and cmd[1] "hero".
            cmd = TaskEngine.trimSpaces(cmd);

            String command, key;

            command = cmd[0].Trim().ToUpper();
            // Each keyword creates its command with the engine and the whole field array, field 0
            // included.
            switch (command)
            {
                case "IMG":
                    return new ImgCommand(this, cmd);
                case "ANIME":
                    return new AnimeImgCommand(this, cmd);
                case "FONT":
                    return new FontCommand(this, cmd);
                case "MOVE":
                    return new MoveCommand(this, cmd);
                case "ROTATE":
                    return new RotateCommand(this, cmd);
                case "SCALE":
                    return new ScaleCommand(this, cmd);
                case "COLOR":
                    return new ColorCommand(this, cmd);
                case "SE":
                    return new SoundCommand(this, cmd);
                case "WAIT":
                    return new WaitCommand(this, cmd);
                case "FLIP":
                    return new FlipCommand(this, cmd);
                case "CHANGE":
                    return new ChangeCommand(this, cmd);
                case "VIB":
                    return new VibrationCommand(this, cmd);
                case "TRANSON":
                    return new TransOnCommand(this, cmd);
                case "TRANSOFF":
                    return new TransOffCommand(this, cmd);
                case "ORDER":
                    return new OrderCommand(this, cmd);
                case "ANI_SW":
                    return new SwitchAnimeCommand(this, cmd);
                case "ANI_IDX":
                    return new AnimeIndexCommand(this, cmd);
                case "EVENT":
                    return new EventCommand(this, cmd);
                // LOAD and LOAD_ANIME act immediately while parsing and return null, so nothing
                // becomes a command. A line with fewer than three fields throws
                // IndexOutOfRangeException to the caller.
                case "LOAD"://LOAD,textureName,contentPath
                    key = cmd[1].Trim();
                    {
                        Texture2D tex;
                        // Same rule as LoadTexture: an existing key keeps its texture.
                        if (!this.Textures.TryGetValue(key, out tex))
                        {
                            this.Textures.Add(cmd[1].Trim(), content.Load<Texture2D>(cmd[2].Trim()));
                        }
                    }
                    break;
                // Same steps as LoadAnimation, done inline: load the SpriteScript, wrap it in a
                // ScriptManager, initialize it, then store it under field 1.
                case "LOAD_ANIME":// LOAD_ANIME,animeName,contentPath
                    key = cmd[1].Trim();
                    {
                        ScriptManager scriptMGR;
                        if (!this.Animations.TryGetValue(key, out scriptMGR))
                        {
                            scriptMGR =
                                    new ScriptManager(content.Load<SpriteScript>(cmd[2].Trim()));
                            scriptMGR.Initialize(content);
                            this.Animations.Add(cmd[1].Trim(), scriptMGR);
                        }
                    }

                    break;
                case "BGM":
                     return new BGMCommand(this,cmd);
                // Unknown keywords reach the null return, as do the two load cases.
                default:
                    break;
            }
            return null;
        }

        #region not implement abstract functions
        //========================================================================
        /// <summary>
        /// メッセージをログに記録
        /// </summary>
        /// <param name="msg">メッセージ</param>
        //========================================================================
        public void MessageLogged(string msg)
        {            
        }

        //========================================================================
        /// <summary>
        /// エフェクトの終了を待つコマンド実行
        /// </summary>
        //========================================================================
        public void WaitEffectEnd()
        {            
        }

        //========================================================================
        /// <summary>
        /// 次のスクリプト読み込みを停止する
        /// </summary>        
        //========================================================================
        public void StopNextRead()
        {            
        }

        //========================================================================
        /// <summary>
        /// 次のスクリプト読み込みを再開する
        /// </summary>        
        //========================================================================
        public void ResumeNextRead()
        {            
        }

        //========================================================================
        /// <summary>
        /// ラベルへのジャンプ
        /// </summary> 
        /// <param name="label">ラベル</param> 
        //========================================================================
        public void Goto(string label)
        {            
        }

        //========================================================================
        /// <summary>
        /// スクリプト終了
        /// </summary>
        //========================================================================
        public void Exit()
        {            
        }

        //========================================================================
        /// <summary>
        /// 選択肢設定
        /// </summary> 
        /// <param name="branchMessage">選択肢数</param>
        //========================================================================
        public void DoBranch(List<string> branchMessage)
        {
        }

        //========================================================================
        /// <summary>
        /// TrueならJump
        /// </summary>
        //========================================================================
        public void DoIfTrue()
        {            
        }

        //========================================================================
        /// <summary>
        /// FalseならJump
        /// </summary>
        //========================================================================
        public void DoIfFalse()
        {            
        }

        //========================================================================
        /// <summary>
        /// 画面を追加する
        /// </summary>
        /// <param name="scrClassName">画面</param>
        /// <param name="param">パラメータ</param>
        //========================================================================
        public void AddInnerScreen(string scrClassName, string param)
        {
        }

        //========================================================================
        /// <summary>
        /// スクリプトのロード
        /// </summary>
        /// <param name="scriptName">スクリプト</param>
        /// <param name="isUnload">ロードし終わったスクリプトを破棄するか</param>
        //========================================================================
        public void Load(string scriptName, string isUnload)
        {
        }
        #endregion

        //========================================================================
        /// <summary>
        /// スクリプトイベントが発生した時の処理
        /// </summary>
        /// <param name="value">値</param>
        //========================================================================
        public void scriptEventFire(string value)
        {
            // Without subscribers the event field is null, and invoking it would throw
            // NullReferenceException.
            if (ScriptEventFire == null) return;
            ScriptEventFire(this, new AnimationEventArgs(value));
        }

        /// <summary>
        /// Changes the given array in place and returns the same array; index 0 is left untouched.
        /// </summary>
        public static string[] trimSpaces(string[] line)
        {
            // String.Split never yields null entries, so every field from index 1 can be trimmed,
            // including empty ones.
            for (int i = 1; i < line.Length; i++)
            {
                line[i] = line[i].Trim();
            }
            return line;
        }        
    }
}

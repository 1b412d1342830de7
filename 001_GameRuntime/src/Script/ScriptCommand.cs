/*
 * Base for scenario commands. Each command holds the tokens parsed for it and steps through a
 * three-stage lifetime driven by Update or Skip. TransitionPosition runs from 1 down to 0 while
 * the command enters, and ActiveTime then counts down. On exit the position climbs back to 1,
 * after which the command removes itself from its engine and resets to its starting state. Skip
 * advances the same state machine in fixed time steps but leaves removal to the next normal
 * Update. Commands sort by Order and can log or report their tokens through the engine.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Script
{
    /// <summary>
    /// シナリオコマンドの基底クラス
    /// シナリオコマンドはシナリオファイルから抽出されたコマンドを持ちます。
    /// </summary>
    public abstract class ScriptCommand : IComparable
    {
        /// <summary>
        /// スキップ処理の高速スキップ単位時間
        /// </summary>
        protected static int skipSpeed = 100;

        /// <summary>
        /// スキップ処理を行う場合にtrue
        /// </summary>
        protected bool skipFlg;

        /// <summary>
        /// 作成時に受け取ったコマンドリスト
        /// </summary>
        protected String[] initCommand;

        /// <summary>
        /// コマンドの持続時間
        /// UI側からTimeSpanでManagerクラスへ潜り込ませるものです。
        /// 引数から扱えるようになります。
        /// </summary>
        public TimeSpan ActiveTime { get; set; }

        /// <summary>
        /// スコープインにかかる時間
        /// UI側からTimeSpanでManagerクラスへ潜り込ませるものです。
        /// 引数から扱えるようになります。
        /// </summary>
        public TimeSpan TransitionOnTime { get; set; }

        /// <summary>
        /// スコープアウトにかかる時間
        /// UI側からTimeSpanでManagerクラスへ潜り込ませるものです。
        /// 引数から扱えるようになります。
        /// </summary>
        public TimeSpan TransitionOffTime { get; set; }

        /// <summary>
        /// スコープインの底辺を1として、０になるまでのコマンドの変遷状態
        /// スコープアウトの際は０になるまで１へ変遷します。
        /// </summary>
        public float TransitionPosition { get; set; }

        /// <summary>
        /// コマンド名
        /// </summary>
        String name;
        /// <summary>
        /// コマンド名
        /// </summary>
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        IEngine engine;
        public IEngine Engine
        {
            get
            {
                return engine;
            }
            set
            {
                engine = value;
            }
        }

        /// <summary>
        /// コマンド状態
        /// </summary>
        CommandState state;
        /// <summary>
        /// コマンド状態
        /// </summary>
        public CommandState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }
        /// <summary>
        /// コマンドの実行状態
        /// </summary>
        public virtual bool IsProcessing
        {
            get
            {
                // False only in TransitionOff with the position at 1. That happens after an exit
                // finishes during Skip, or after Erase on a command still at 1; a normal Update
                // resets a finished command in the same call.
                if (State == CommandState.TransitionOff & TransitionPosition >= 1f)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// コマンドの実行順序
        /// </summary>
        int order;
        /// <summary>
        /// コマンドの実行順序
        /// </summary>
        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScriptCommand(IEngine engine, String[] command)
        {
            Engine = engine;
            initCommand = command;
            Order = 0;
            // Initialize is virtual and called from the constructor, so an override runs before
            // the derived class's constructor body has set its own fields.
            Initialize();
        }

        protected virtual void Initialize()
        {
            // The reverse of UIComponent: 1 means fully out and 0 fully in.
            TransitionPosition = 1.0f;
            State = CommandState.TransitionOn;
        }

        /// <summary>
        /// コマンドのログ取得
        /// </summary>
        public void TraceCommandLog()
        {
            //もし、トレースモードが使っていたら、ログを吐く
            if (Engine.TraceEnable)
            {
                string str = string.Empty;
                // Every token is followed by a separator, the last one included.
                for (int i = 0; i < initCommand.Length; i++)
                {
                    str += initCommand[i] + ", ";
                }
                Engine.MessageLogged(str);
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            // Clears the skip flag, so an exit that finished during an earlier Skip is removed on
            // this call.
            skipFlg = false;
            ProcessUpdate(gameTime.ElapsedGameTime);
        }

        /// <summary>
        /// フレーム毎の状態遷移などによって処理を軽減したり、速めたりをするために作られました。
        /// </summary>
        protected void ProcessUpdate(TimeSpan elapsedTime)
        {
            switch (State)
            {
                case CommandState.Active:
                    // ActiveTime is used up as it counts down; Initialize does not restore it.
                    ActiveTime -= elapsedTime;
                    if (ActiveTime <= TimeSpan.Zero)
                    {
                        State = CommandState.TransitionOff;
                    }
                    break;

                case CommandState.TransitionOn:
                    // Direction -1 moves the position from 1 toward 0; when it arrives, the
                    // command becomes Active.
                    if (!UpdateTransition(elapsedTime, TransitionOnTime, -1))
                    {
                        State = CommandState.Active;
                    }
                    break;

                case CommandState.TransitionOff:
                    // If the exit finishes during Skip, the command stays in place at position 1.
                    // The next Update adds another step, hits the bound again, and then removes
                    // and resets the command.
                    if (!UpdateTransition(elapsedTime, TransitionOffTime, +1))
                    {
                        if (!skipFlg)
                        {
                            Engine.RemoveCommand(this);
                            Reset();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// コンポーネント独自のトランジション
        /// </summary>
        private bool UpdateTransition(TimeSpan elapsedTime, TimeSpan time, int direction)
        {
            float transitionDelta;
            // A zero duration finishes in one call. Otherwise the step is elapsed time over
            // duration: 100 ms against a 400 ms duration moves the position by 0.25.
            if (time == TimeSpan.Zero)
            {
                transitionDelta = 1f;
            }
            else
            {
                transitionDelta = (float)(elapsedTime.TotalMilliseconds / time.TotalMilliseconds);
            }
            TransitionPosition += transitionDelta * direction;
            if (((direction < 0) && (TransitionPosition <= 0)) ||
                ((direction > 0) && (TransitionPosition >= 1)))
            {
                // Clamps any overshoot so the position stays within 0..1.
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0f, 1f);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 描画
        /// </summary>
        public virtual void Draw(SpriteBatch sb)
        {
        }

        /// <summary>
        /// 消去
        /// </summary>
        public virtual void Erase()
        {
            // Starts the exit from the current position, so a command still entering fades back
            // out from wherever it is.
            State = CommandState.TransitionOff;
        }

        /// <summary>
        /// スキップ空きはバッと入った時に指定の高速スキップ単位時間分Updateを走らせます。
        /// </summary>
        public virtual void Skip(float skipValue)
        {
            skipFlg = true;
            // Advances by skipSpeed times skipValue milliseconds: a value of 2.5 gives 250 ms in
            // one call.
            ProcessUpdate(TimeSpan.FromMilliseconds(skipSpeed * skipValue));
        }

        /// <summary>
        /// コマンドのリセット
        /// </summary>
        public virtual void Reset()
        {
            // Returns to position 1 and TransitionOn. ActiveTime, Order and the durations keep
            // their current values.
            Initialize();
        }
        #region IComparable メンバ
        /// <summary>
        /// 順序で並び替え
        /// テキストエンジンエディタではIDですが、、、
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                // Null and non-command objects sort before any command.
                return 1;
            }
            if (!(obj is ScriptCommand))
            {
                return 1;
            }
            // Two commands with equal Order compare as equal.
            return Order - ((ScriptCommand)obj).Order;
        }

        #endregion

        /// <summary>
        /// スクリプトエラーを、エンジンのスクリプトエラー文字列に表示する
        /// </summary>
        public void ShowScriptError()
        {
            // Builds one line from a fixed prefix and every token, each followed by a separator,
            // then appends it to the engine's error text.
            StringBuilder sb = new StringBuilder();
            sb.Append("エラー：");
            for (int n = 0; n < initCommand.Length; n++)
            {
                sb.Append(initCommand[n]);
                sb.Append(", ");
            }
            Engine.ScriptErrorMsg.AppendLine(sb.ToString());
        }
    }
}

/*
 * Effect command that raises the engine's script event with the text of its third field.
 * Initialize stores that text and falls back to an empty string when the field is missing. Each
 * Update passes it to Engine.scriptEventFire, then calls Erase and the base update.
 */
using System;

namespace Script
{
    // スクリプトイベントを発生させるコマンド
    public class EventCommand : EffectCommand
    {
        // イベント文字列
        private string eventString = String.Empty;

        //========================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>        
        /// <param name="command">コマンド文字列の配列</param>
        //========================================================================
        public EventCommand(IEngine engine, String[] command)
            : base(engine, command)
        {
        }

        //========================================================================
        /// <summary>
        /// 初期化
        /// </summary>        
        //========================================================================
        protected override void Initialize()
        {
            base.Initialize();
            try
            {
                // Field 2 is used as is; ParseScriptCmd has already trimmed it through trimSpaces.
                this.eventString = initCommand[2];
            }
            catch (Exception ex)
            {
                // A line with fewer than three fields ends up here, and its empty event string is
                // still fired on Update.
                ShowScriptError();
                Console.WriteLine(ex);

                this.eventString = String.Empty;
                this.TransitionOnTime = TimeSpan.Zero;
            }
        }

        //========================================================================
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime">現在のゲームタイム</param>
        //========================================================================
        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // Fired from Update, so the event happens when the effect runs on its target rather
            // than when the line is parsed. With no subscribers, scriptEventFire just returns.
            this.Engine.scriptEventFire(this.eventString);
            this.Erase();
            base.Update(gameTime);
        }
    }
}

/*
 * Defines a script command that evaluates its condition string against the engine's flags on its
 * first Update. It then tells the engine to take the true or false branch, and erases itself.
 */
using System;

namespace Script
{
    /// <summary>
    /// IFコマンドクラス
    /// </summary>
    public class IFCommand : ScriptCommand
    {
        /// <summary>
        /// 条件判定文字列
        /// </summary>
        private string cordStr = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="engine">エンジンオブジェクト</param>
        /// <param name="command">コマンド配列</param>
        public IFCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
            try
            {
                // A command array with no second element is logged and leaves cordStr null.
                cordStr = command[1];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="gameTime">ゲーム時間情報</param>
        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            bool tf = false;

            // 論理式評価
            tf = ConditionalExpression.eval(cordStr, Engine.Flags);

            // 真偽のスクリプト設定
            if (tf)
            {
                // The branch is chosen through DoIfTrue or DoIfFalse before Erase removes this
                // command.
                Engine.DoIfTrue();
            }
            else
            {
                Engine.DoIfFalse();
            }

            // コマンドの削除
            Erase();

            base.Update(gameTime);
        }
    }
}

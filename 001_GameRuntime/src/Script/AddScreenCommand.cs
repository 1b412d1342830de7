/*
 * A script command that pushes a screen, named by a class-name string, onto the engine's screen
 * stack. It passes the optional third token as its parameter. Parsing happens in the constructor,
 * and the push happens on Update.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Script
{
    /// <summary>
    /// スクリーンスタックにスクリーンを追加する。
    /// [フォーマット]
    /// {clsname} args...
    /// ※クラス名は文字列フォーマットで記述すること。
    /// ※第二引数は文字列として連結して渡されるので、渡す場所にて解釈を行ってください。
    /// </summary>
    public class AddScreenCommand : ScriptCommand
    {
        string screenClassName = string.Empty;
        string param = string.Empty;

        public AddScreenCommand(IEngine engine, string[] command)
            :base(engine, command)
        {
            try
            {
                // A command with fewer than two tokens throws here. The error is then reported and
                // the transition time is set to zero.
                this.screenClassName = command[1];
                if (command.Length > 2) this.param = command[2];
            }
            catch (Exception e)
            {
                this.ShowScriptError();
                System.Console.WriteLine(e);
                base.TransitionOnTime = TimeSpan.Zero;
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Erase follows the push directly. The command acts as soon as it is updated and then
            // removes itself.
            base.Engine.AddInnerScreen(this.screenClassName, this.param);
            this.Erase();
            base.Update(gameTime);
        }
    }
}

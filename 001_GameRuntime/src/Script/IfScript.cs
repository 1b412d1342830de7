/*
 * Marker commands for the script's else branch and if-block end. Neither keeps any state. On its
 * first Update each command erases itself and then runs the base update, so it finishes in a
 * single step.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Script
{
    /// <summary>
    /// IFコマンド終了クラス
    /// </summary>
    public class EndIFCommand : ScriptCommand
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="command"></param>
        public EndIFCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
        }

        public override void Update(GameTime gameTime)
        {
            // Erase runs before the base update in the same call.
            Erase();
            
            base.Update(gameTime);
        }
    }


    /// <summary>
    /// ELSEコマンドクラス
    /// </summary>
    public class ElseCommand : ScriptCommand
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="command"></param>
        public ElseCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
        }

        public override void Update(GameTime gameTime)
        {
            // Like the end-of-if marker, this removes itself before running the base update.
            Erase();
            
            base.Update(gameTime);
        }
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// GoTo command for PRILEDEX/e
/// </summary>
namespace Script
{
    public class GoToCommand : ScriptCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public GoToCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
            Name = string.Empty;
            // The jump target is the second token. Name stays empty when that token is missing.
            if (command.Length >= 2)
            {
                Name = command[1];
            }
        }
        #endregion

        /// <summary>
        /// This method updates the object's state.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // The jump is requested before this command erases itself.
            Engine.Goto(Name);
            Erase();
            base.Update(gameTime);
        }

    }
}

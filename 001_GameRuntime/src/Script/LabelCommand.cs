using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Label command for PRILEDEX/e
/// </summary>
namespace Script
{
    public class LabelCommand : ScriptCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LabelCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
            Name = string.Empty;
            if (command.Length >= 1)
            {
                // The first character of the first token is dropped. For example, "@end" gives the
                // Name "end", whatever that first character is.
                Name = command[0].Remove(0, 1);
            }
        }

        /// <summary>
        /// Update for command state
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Reaching a label does nothing except erase it.
            Erase();
            base.Update(gameTime);
        }
    }
}

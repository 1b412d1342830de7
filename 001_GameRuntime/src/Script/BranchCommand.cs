/*
 * Collects branch choice lines until a line reading ^^. On Update it hands the list to
 * Engine.DoBranch, stops further script reading and erases itself.
 */
namespace Script
{
    using System.Collections.Generic;

    using Xna = Microsoft.Xna.Framework;

    public class BranchCommand : ScriptCommand
    {

        public List<string> BranchMessages { get; set; }

        public BranchCommand(IEngine engine, string[] command) : base(engine, command)
        {
            BranchMessages = new List<string>();
        }

        public override void Update(Xna.GameTime gameTime)
        {
            Engine.DoBranch(BranchMessages);
            Engine.StopNextRead();
            Erase();
            base.Update(gameTime);
        }

        /// <summary>
        /// メッセージを追加
        /// </summary>
        public bool AddMessage(string line)
        {
            // The ^^ terminator is not stored, and false marks the end of the list.
            if (line.Trim().ToUpper() == "^^")
            {
                return false;
            }
            BranchMessages.Add(line);
            return true;
        }
    }
}

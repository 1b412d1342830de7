/*
 * A script command that, when updated, asks the engine to exit, erases itself and then runs the
 * base update.
 */
namespace Script
{
    public class ExitCommand : ScriptCommand
    {
        public ExitCommand(IEngine engine, string[] command)
            : base(engine, command)
        { }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            Engine.Exit();
            Erase();
            base.Update(gameTime);
        }
    }
}

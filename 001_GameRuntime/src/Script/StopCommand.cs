/*
 * Stops the music through the audio manager on its first Update, then erases itself and runs the
 * base Update.
 */
namespace Script
{
    /// <summary>
    /// STOP : BGMを止めて消える
    /// </summary>
    public class StopCommand : ScriptCommand
    {
        public StopCommand(IEngine engine, string[] command)
            : base(engine, command)
        { }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            GameRuntime.AudioManager.StopMusic();
            Erase();
            base.Update(gameTime);
        }
    }
}

/*
 * SCRIPT command: on its first Update it erases itself, runs the base update, then has the engine
 * load the named script, passing the third field or an empty string.
 */
namespace Script
{
    /// <summary>
    /// SCRIPT,スクリプト名[,引継ぎ] : 別のスクリプトを読み込んで続ける
    /// 引継ぎを書くと表示中の画像を残したまま読み替える
    /// </summary>
    public class LoadScrCommand : ScriptCommand
    {
        public LoadScrCommand(IEngine engine, string[] command)
            : base(engine, command)
        { }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            Erase();
            base.Update(gameTime);
            Engine.Load(initCommand[1], initCommand.Length >= 3 ? initCommand[2] : string.Empty);
        }
    }
}

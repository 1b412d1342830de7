/*
 * Plays a sound effect once the target's effect turn comes. Initialize reads the key from the
 * third command field, and the first Update plays it, erases the command and runs the base Update.
 */
using System;

namespace Script
{
    /// <summary>
    /// SEコマンド
    /// SE,対象,SEのキー名 : 対象のエフェクトの順番が来たらSEを鳴らす
    /// </summary>
    public class SoundCommand : EffectCommand
    {
        private string seKey;

        public SoundCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            try
            {
                seKey = initCommand[2];
            }
            catch (Exception e)
            {
                // A missing third field throws here, so the script error is shown and the key is
                // left empty. Update still calls PlaySe with that empty key.
                ShowScriptError();
                Console.WriteLine(e);
                seKey = string.Empty;
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            Engine.PlaySe(seKey);
            Erase();
            base.Update(gameTime);
        }
    }
}

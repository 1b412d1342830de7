/*
 * Script part that plays the sound effect named by SoundName through AudioManager.PlaySE on each
 * Update call and always returns true. SoundName is set only by the public constructor or by
 * content serialization.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace GameRuntime
{
    public class ScriptSe : ScriptPart
    {
        /// <summary>
        /// 起動イベント名
        /// </summary>
        [ContentSerializer]
        public string SoundName { get; private set; }

        protected ScriptSe() { }

        public ScriptSe(string seName)
            : this()
        {
            //イベント名
            SoundName = seName;
        }

        //--------------------------------------------------------------------------
        //スクリプト用の更新
        //--------------------------------------------------------------------------
        public override bool Update(ScriptManager manager, TimeSpan elapsed, TimeSpan totalTime)
        {
            AudioManager.PlaySE(SoundName);

            return true;
        }
    }
}

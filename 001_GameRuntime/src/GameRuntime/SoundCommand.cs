/*
 * Declares a command that plays the sound effect named by SoundName through AudioManager and
 * always reports success. Clone copies only the name.
 */
using System.ComponentModel;

namespace GameRuntime
{
    /// <summary>
    /// サウンド実行コマンド
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class SoundCommand : LogicCommand
    {
        /// <summary>
        /// サウンド名称
        /// </summary>
        [CategoryAttribute("サウンド"), DescriptionAttribute("サウンド(SE)のアセット名称(Key)"), PropertyDisplayName("サウンド名称")]
        public string SoundName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SoundCommand()
        {

        }

        /// <summary>
        /// ステータス更新
        /// </summary>
        /// <param name="stat">ステータス</param>
        public override bool UpdateState(CharacterState stat)
        {
            // Only an exactly empty name takes this branch; null does not. StopSound is called
            // with that empty name, and PlaySE below still runs for every name.
            if (this.SoundName == string.Empty)
            {
                AudioManager.StopSound(this.SoundName);
            }
            AudioManager.PlaySE(this.SoundName);
            return true;
        }

        public override AbstractCommand Clone()
        {
            SoundCommand cmd = new SoundCommand();
            cmd.SoundName = this.SoundName;
            return cmd;
        }

        public override string ToString()
        {
            CommandName cmdType = CommandName.SE;
            return string.Format("{0:D3}：{1} - {2}", Order, cmdType.ToString(), SoundName);
        }
    }
}

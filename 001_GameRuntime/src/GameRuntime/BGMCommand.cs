using System.ComponentModel;

namespace GameRuntime
{
    /// <summary>
    /// BGM実行コマンド
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class BGMCommand : LogicCommand
    {
        /// <summary>
        /// BGM名称
        /// </summary>
        [CategoryAttribute("BGM"), PropertyDisplayName("BGM名称"), DescriptionAttribute("音楽(BGM)のアセット名称(Key)")]
        public string BGMName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BGMCommand()
        {

        }

        /// <summary>
        /// ステータス更新
        /// </summary>
        /// <param name="stat">ステータス</param>
        public override bool UpdateState(CharacterState stat)
        {
            // A missing or empty name, or "STOP", stops the music; any other name is played.
            if (string.IsNullOrEmpty(this.BGMName) || this.BGMName == "STOP")
            {
                AudioManager.StopMusic();
            }
            else
            {
                AudioManager.PlayMusic(this.BGMName);
            }
            return true;
        }

        public override AbstractCommand Clone()
        {
            BGMCommand cmd = new BGMCommand();
            cmd.BGMName = this.BGMName;
            return cmd;
        }

        public override string ToString()
        {
            CommandName cmdType = CommandName.BGM;
            // Order is padded to three digits, so 7 shows as "007".
            return string.Format("{0:D3}：{1} - {2}", Order, cmdType.ToString(), BGMName);
        }
    }
}

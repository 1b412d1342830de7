/*
 * Shows one MSG block. AddMessage takes the script lines that follow and wraps them into rows, and
 * Update reveals the current page character by character into Engine.CurMessage, paced by the
 * engine's message speed. Skip moves the state forward: from Active to the full page, then to the
 * next page or to EndMessage, and from EndMessage to Erase. Update turns Erase into resuming
 * script reading and removing the command. Each shown page goes to the message log when it is
 * skipped past.
 */
namespace Script
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Xna = Microsoft.Xna.Framework;

    /// <summary>
    /// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳ (MSG)
    /// MSG,名前 の後の行を "^^" まで、1行32文字・1ﾍﾟｰｼﾞ4行でﾒｯｾｰｼﾞ窓に流す。
    /// 名前が %CLEAR% なら窓を消し、%LEFT%/%RIGHT% なら吹き出しを左右に出す。
    /// </summary>
    public class MessageCommand : ScriptCommand
    {
        /// <summary>
        /// 折り返し済みの行
        /// </summary>
        private List<string> lines = new List<string>();
        /// <summary>
        /// 表示中ﾍﾟｰｼﾞの先頭行
        /// </summary>
        private int curLine;
        /// <summary>
        /// 表示中ﾍﾟｰｼﾞで表示済みの文字数
        /// </summary>
        private int curStrIdx;
        /// <summary>
        /// Fraction of a character still owed to the reveal; whole units become characters, and the
        /// rest carries over to the next frame.
        /// </summary>
        private float stringTransision;
        private MessageState state;

        public MessageCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            curLine = 0;
            curStrIdx = 0;
            stringTransision = 0;
            state = MessageState.Active;
            Name = initCommand.Length >= 2 ? initCommand[1] : string.Empty;
        }

        /// <summary>
        /// ﾒｯｾｰｼﾞを追加 ("^^" でfalse)
        /// </summary>
        public bool AddMessage(string line)
        {
            if (line.Trim().ToUpper() == ScriptConstant.TXT_END_CODE)
            {
                return false;
            }
            int row = ScriptConstant.TXT_WINDOW_ROW_SIZE;
            // The i == 0 test lets an empty line still add one empty row; with rows of 32, a
            // 70-character line gives rows of 32, 32 and 6.
            for (int i = 0; i == 0 || i < line.Length; i += row)
            {
                lines.Add(line.Substring(i, Math.Min(row, line.Length - i)));
            }
            return true;
        }

        private string PageText()
        {
            // Rows are joined with newlines, and those newlines count as characters during the
            // reveal.
            return string.Join("\n", lines.Skip(curLine).Take(ScriptConstant.TXT_WINDOW_COL_SIZE));
        }

        public override void Update(Xna.GameTime gameTime)
        {
            ActiveTime = TimeSpan.MaxValue;
            // 最初のﾌﾚｰﾑ: 読み進めを止めて窓を出す
            if (curLine == 0 && curStrIdx == 0 && state == MessageState.Active)
            {
                // Holds script reading while the window is up; ResumeNextRead is called only on
                // clear or on erase.
                Engine.StopNextRead();
                if (Name == ScriptConstant.TXT_WINDOW_CLEAR)
                {
                    Engine.IsShowTextWindowByCommand = false;
                    Engine.FukidashiStat = FukidashiStat.None;
                    Engine.CurMessage = new StringBuilder();
                    Engine.ResumeNextRead();
                    Erase();
                    return;
                }
                Engine.IsShowTextWindowByCommand = true;
                Engine.FukidashiStat = Name == ScriptConstant.TXT_WINDOW_LEFT ? FukidashiStat.Left
                    : Name == ScriptConstant.TXT_WINDOW_RIGHT ? FukidashiStat.Right : FukidashiStat.None;
            }

            if (state == MessageState.Active)
            {
                string text = PageText();
                // 1文字あたりのﾐﾘ秒 (ﾉﾍﾞﾙと同じ: 速度8で一気に表示)
                double msPerChar = 100 - Engine.MessageSpeed * 100 / 8;
                // Speed 4 gives 100 - 400 / 8 = 50 ms per character; speed 8 or more gives 0 or
                // less, so the page appears at once.
                if (msPerChar <= 0)
                {
                    curStrIdx = text.Length;
                }
                else
                {
                    // At 50 ms per character, a 16 ms frame adds 0.32, so a character appears
                    // every third or fourth frame as the remainder carries over.
                    stringTransision += (float)(gameTime.ElapsedGameTime.TotalMilliseconds / msPerChar);
                    for (; stringTransision >= 1 && curStrIdx < text.Length; stringTransision--)
                    {
                        curStrIdx++;
                    }
                }
                curStrIdx = Math.Min(curStrIdx, text.Length);
                Engine.CurMessage = new StringBuilder(text.Substring(0, curStrIdx));
                if (curStrIdx == text.Length)
                {
                    // More rows after this page give NextPage; otherwise the state becomes
                    // EndMessage. IsTextWait is raised in both cases.
                    state = curLine + ScriptConstant.TXT_WINDOW_COL_SIZE < lines.Count ? MessageState.NextPage : MessageState.EndMessage;
                    Engine.IsTextWait = true;
                }
            }

            // The Erase state is reached only through Skip from EndMessage.
            if (state == MessageState.Erase)
            {
                Engine.ResumeNextRead();
                this.Erase();
            }
            base.Update(gameTime);
        }

        public override void Skip(float skipValue)
        {
            switch (state)
            {
                // 表示途中ならﾍﾟｰｼﾞを全部出す
                case MessageState.Active:
                    curStrIdx = PageText().Length;
                    break;
                case MessageState.NextPage:
                    // The page is logged before curLine moves on, while CurMessage still holds it.
                    Engine.MessageLogged(Engine.CurMessage.ToString());
                    curLine += ScriptConstant.TXT_WINDOW_COL_SIZE;
                    curStrIdx = 0;
                    state = MessageState.Active;
                    Engine.IsTextWait = false;
                    break;
                case MessageState.EndMessage:
                    Engine.MessageLogged(Engine.CurMessage.ToString());
                    state = MessageState.Erase;
                    break;
            }
            // Cleared in every state, so a new page starts its reveal from zero.
            stringTransision = 0;
        }

        public override string ToString()
        {
            return string.Format("MSG:{0},Line:{1}/{2},Idx:{3},{4}", Name, curLine, lines.Count, curStrIdx, state);
        }

        public override void Erase()
        {
            base.Erase();
            if (!skipFlg)
            {
                Engine.RemoveCommand(this);
                Reset();
            }
        }
    }
}

/*
 * Shows a message one character at a time, run as a small state machine. AddMessage builds the
 * full text line by line, and Initialize copies it into Message. Each Update then moves characters
 * into Engine.CurNovelMessage at a pace set by Engine.MessageSpeed, expanding {n} flag references
 * and wrapping long lines. A backquote, a full page of 22 lines or the end of the text sets a
 * waiting state and Engine.IsTextWait. Skip then either finishes the page at once through
 * MessageSkip or moves past the wait, logging each page through Engine.MessageLogged before the
 * command erases itself.
 */
using System.Globalization;

namespace Script
{
    using System;
    using System.Linq;
    using System.Text;
    using Xna = Microsoft.Xna.Framework;
    using Xnf = Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// ﾉﾍﾞﾙ
    /// </summary>
    public class NovelCommand : ScriptCommand
    {
        /// <summary>
        /// ﾒﾂｾｰｼﾞ
        /// </summary>
        private TimeSpan stringViewTime;
        /// <summary>
        /// Fraction of one character interval that has passed. A character is shown when it reaches
        /// 1 and it then resets to 0, so at most one character appears per Update.
        /// </summary>
        private float stringTransision;
        /// <summary>
        /// Index in Message of the next character; 0 means nothing has been shown yet, which is how
        /// Update runs its one-time setup.
        /// </summary>
        private int curStrIdx;
        /// <summary>
        /// Characters since the last line break; once it passes 32 the line wraps.
        /// </summary>
        private int curStrIdxLine;
        /// <summary>
        /// Lines shown on the current page; reaching 22 ends the page.
        /// </summary>
        private int curColNum;
        /// <summary>
        /// Active reveals text; Pause, NextPage and EndMessage wait for Skip; Erase ends the
        /// command on the next Update.
        /// </summary>
        private MessageState state;
        /// <summary>
        /// Full text as built by AddMessage, kept apart from Message so Initialize can rebuild
        /// Message from it.
        /// </summary>
        private StringBuilder orgMessage;

        /// <summary>
        /// ﾒﾂｾｰｼﾞ
        /// </summary>
        public StringBuilder Message { get; set; }

        /// <summary>
        /// Lines added in the current 22-line block; starting at 0 makes the first AddMessage open
        /// a block.
        /// </summary>
        private int msgLineCount;

        public NovelCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
            orgMessage = new StringBuilder();
        }

        protected override void Initialize()
        {
            base.Initialize();

            stringTransision = 0;
            curColNum = 0;
            curStrIdx = 0;
            curStrIdxLine = 0;
            state = MessageState.Active;
            Message = new StringBuilder();
            Message.Append(orgMessage);
            Name = string.Empty;
            if (initCommand.Length >= 2)
            {
                Name = initCommand[1];
            }
        }

        // 状態Check
        public override void Update(Xna.GameTime gameTime)
        {
            ActiveTime = TimeSpan.MaxValue;
            #region ｺﾏﾝﾄﾞの初期化
            // First Update only: clear the shared buffer and stop the script reading ahead; a
            // %CLEAR% command instead hides the text, resumes reading and erases itself without
            // showing anything.
            if (curStrIdx == 0)
            {
                Engine.CurNovelMessage = new StringBuilder();
                Engine.StopNextRead();
                if (Name == "%CLEAR%")
                {
                    Engine.IsShowNovelTextByCommand = false;
                    Engine.ResumeNextRead();
                    Engine.CurNovelMessage = new StringBuilder();
                    Erase();
                    return;
                }
                Engine.IsShowNovelTextByCommand = true;
            }
            #endregion

            #region ﾒﾂｾｰｼﾞ表示
            if (state == MessageState.Active)
            {
                // The per-character delay in ms falls as speed rises: MessageSpeed 4 gives 100 -
                // 50 = 50 ms, and 8 gives 0, which fills the whole page through MessageSkip in one
                // Update.
                stringViewTime = TimeSpan.FromMilliseconds(100 - Engine.MessageSpeed * 100 / 8);
                float scale;
                if (stringViewTime == TimeSpan.Zero)
                {
                    scale = 1;
                    state = MessageSkip();
                }
                else
                {
                    // With a 16 ms frame and a 50 ms delay, each Update adds 0.32, so a character
                    // appears on every fourth Update.
                    scale = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / stringViewTime.TotalMilliseconds);
                    stringTransision += scale;
                    if (stringTransision >= 1)
                    {
                        if (curStrIdx <= Message.Length - 1)
                        {
                            char data = Message[curStrIdx];
                            // A backquote is not shown, but the index still moves past it below,
                            // so Skip resumes with the next character.
                            if (data == '`')// 改ﾍﾟｰｼﾞ
                            {
                                state = MessageState.Pause;
                                Engine.IsTextWait = true;
                            }
                            else if (data == '{')// ﾌﾗｸﾞ値
                            {
                                // Reads {n} or {nn}: the digits before a closing brace at offset 2
                                // or 3 pick an entry of Engine.Flags, shown as an int. For
                                // example, {12} shows Flags[12] and puts the index on the brace so
                                // the increment below steps past it. With no brace in reach, a bad
                                // number, a failing lookup or an index past the text, only the
                                // brace itself is shown.
                                var tmp = new StringBuilder();
                                try
                                {
                                    tmp.Append(Message[curStrIdx + 1]);
                                    var tekiya = false;
                                    {
                                        for (var i = 2; i < 4; i++)
                                        {
                                            if (Message[curStrIdx + i] == '}')
                                            {
                                                var num = (int)Engine.Flags[int.Parse(tmp.ToString(),CultureInfo.InvariantCulture)];
                                                Engine.CurNovelMessage.Append(num);
                                                curStrIdx += i;
                                                tekiya = true;
                                                break;
                                            }
                                            tmp.Append(Message[curStrIdx + i]);
                                        }
                                        if (!tekiya)
                                        {
                                            Engine.CurNovelMessage.Append(data);
                                        }
                                    }

                                }
                                catch (Exception)
                                {
                                    Engine.CurNovelMessage.Append(data);
                                }
                            }
                            else
                            {
                                Engine.CurNovelMessage.Append(data);
                            }
                            // A newline counts one displayed line and restarts the width count;
                            // the CR before it is shown but is not counted as a line.
                            if (data == '\n')
                            {
                                curColNum++;
                                curStrIdxLine = 0;
                            }
                            else if (curStrIdx > 0 && curStrIdxLine > 32)// 1行の文字数を超えたら折り返す
                            {
                                // A character reached with more than 32 counted since the last
                                // break forces a wrap. It counts as a new line, and a newline is
                                // inserted after it unless the next character is already CR or LF
                                // or the index lies within the last two characters.
                                curColNum++;
                                curStrIdxLine = 0;
                                // 折り返し位置に改行ｺｰﾄﾞを足す
                                if (curStrIdx < Message.Length - 2)
                                {
                                    data = Message[curStrIdx + 1];

                                    // 次の文字が改行であるか
                                    if (data != '\r' && data != '\n')
                                    {
                                        Engine.CurNovelMessage.Append('\n');
                                    }
                                }
                            }
                        }

                        // Clearing the fraction throws away any excess above 1 instead of carrying
                        // it into the next character.
                        curStrIdx++;
                        curStrIdxLine++;
                        stringTransision = 0;
                    }

                    // Checked on every Update, so the page stops as soon as its 22nd line is
                    // counted; wraps and newlines both count.
                    if (curColNum == 22)// ﾒﾂｾｰｼﾞ表示行数
                    {
                        curColNum = 0;
                        state = MessageState.NextPage;
                        Engine.IsTextWait = true;
                    }

                    // AddMessage ends each line with a CR LF pair, so reaching it means every
                    // visible character has been shown.
                    if (curStrIdx >= Message.Length - 2)
                    {
                        // If the last page also reaches 22 lines in this Update, EndMessage
                        // replaces NextPage here.
                        state = MessageState.EndMessage;
                        Engine.IsTextWait = true;
                    }
                }
            }
            #endregion

            // 最終行送り終了待ち:     再生終了
            if (state == MessageState.Erase)
            {
                // Reached only after Skip has logged the final page from EndMessage; reading
                // resumes and the command removes itself.
                Engine.ResumeNextRead();
                this.Erase();
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// ﾒﾂｾｰｼﾞを追加
        /// </summary>
        public bool AddMessage(string line)
        {
            if (line.Trim().ToUpper() == "^^")
            {
                return false;
            }

            // Each 22-line block starts with a 【Name】 header when Name is set and does not start
            // with %. The header counts as the block's first line, so with it a block holds 21
            // text lines. For example, the 22nd call finds msgLineCount at 22 and opens a new
            // block.
            if (msgLineCount % 22 == 0)
            {
                msgLineCount = 1;
                if (Name != string.Empty && !Name.StartsWith("%"))
                {
                    orgMessage.AppendLine(string.Format("【{0}】", Name));
                }
            }
            msgLineCount++;
            // Message is rebuilt from orgMessage so that lines added after Initialize are shown
            // too.
            orgMessage.Append(line).Append("\r\n");
            Message = new StringBuilder();
            Message.Append(orgMessage);
            return true;
        }

        /// <summary>
        /// ｽｷｯﾌﾟ
        /// </summary>
        /// <param name="skipValue"></param>
        public override void Skip(float skipValue)
        {
            // ﾒﾂｾｰｼﾞ表示ﾁｪｯｸ
            switch (state)
            {
                // While text is still appearing, the rest of the page is shown at once.
                case MessageState.Active:
                    {
                        state = MessageSkip();
                    }
                    break;
                // ﾎﾟｰｽﾞ状態ｽｷｯﾌﾟ
                case MessageState.Pause:
                    {
                        // Continues past a backquote on the same page without logging anything.
                        state = MessageState.Active;
                        Engine.IsTextWait = false;
                    }
                    break;
                // ﾒｯｾｰｼﾞ送り待ち:               次ﾍﾟｰｼﾞﾒｯｾｰｼﾞ表示
                case MessageState.NextPage:
                    {
                        // Logs the finished page and starts an empty buffer for the next one, which
                        // counts its 22 lines from zero.
                        state = MessageState.Active;
                        Engine.IsTextWait = false;
                        Engine.MessageLogged(Engine.CurNovelMessage.ToString());
                        Engine.CurNovelMessage = new StringBuilder();
                        curColNum = 0;
                    }
                    break;
                // 最終行送り待ち:               再生終了
                case MessageState.EndMessage:
                    {
                        // The final page is logged, and the Erase state lets the next Update
                        // resume reading and remove the command.
                        Engine.MessageLogged(Engine.CurNovelMessage.ToString());
                        state = MessageState.Erase;
                    }
                    break;
            }
            // Any partial interval is dropped, so the next character waits a full interval.
            stringTransision = 0;
        }

        /// <summary>
        /// Applies the same per-character rules as Update without the timer, stopping at 22 lines
        /// or the end of the text. Returns EndMessage once every character is consumed, Pause
        /// after a backquote, otherwise NextPage with the line count reset.
        /// </summary>
        private MessageState MessageSkip()
        {
            // Every return path leaves IsTextWait true, for Skip to clear later.
            Engine.IsTextWait = true;
            while (curColNum < 22)
            {
                if (curStrIdx <= Message.Length - 1)
                {
                    char data = Message[curStrIdx];
                    if (data == '`') // 改ﾍﾟｰｼﾞ
                    {
                        // Only marks the pause; the check after the increment returns it with the
                        // index already past the backquote.
                        state = MessageState.Pause;
                    }
                    else if (data == '{')// ﾌﾗｸﾞ値
                    {
                        // Same {n} and {nn} flag expansion as in Update, with the brace shown
                        // literally on any failure.
                        var tmp = new StringBuilder();
                        try
                        {
                            tmp.Append(Message[curStrIdx + 1]);
                            var tekiya = false;
                            {
                                for (var i = 2; i < 4; i++)
                                {
                                    if (Message[curStrIdx + i] == '}')
                                    {
                                        var num = (int)Engine.Flags[int.Parse(tmp.ToString(),CultureInfo.InvariantCulture)];
                                        Engine.CurNovelMessage.Append(num);
                                        curStrIdx += i;
                                        tekiya = true;
                                        break;
                                    }
                                    tmp.Append(Message[curStrIdx + i]);
                                }
                                if (!tekiya)
                                {
                                    Engine.CurNovelMessage.Append(data);
                                }
                            }

                        }
                        catch (Exception)
                        {
                            Engine.CurNovelMessage.Append(data);
                        }
                    }
                    else
                    {
                        Engine.CurNovelMessage.Append(data);
                    }
                    if (data == '\n')
                    {
                        curColNum++;
                        curStrIdxLine = 0;
                    }
                    else if (curStrIdx > 0 && curStrIdxLine > 32)// 1行の文字数を超えたら折り返す
                    {
                        curColNum++;
                        curStrIdxLine = 0;
                        // 折り返し位置に改行ｺｰﾄﾞを足す
                        if (curStrIdx < Message.Length - 2)
                        {
                            data = Message[curStrIdx + 1];

                            // 次の文字が改行であるか
                            if (data != '\r' && data != '\n')
                            {
                                Engine.CurNovelMessage.Append('\n');
                            }
                        }
                    }
                }
                curStrIdx++;
                curStrIdxLine++;
                // A backquote stops here as it does in Update, and Skip resumes after it.
                if (state == MessageState.Pause)
                {
                    return MessageState.Pause;
                }
                // Update stops two characters early, but this ends only after the final CR LF has
                // been consumed.
                if (curStrIdx > Message.Length - 1)
                {
                    return MessageState.EndMessage;
                }
            }
            // A full page of 22 lines ends the loop, and the line count restarts here for the next
            // page.
            curColNum = 0;
            return MessageState.NextPage;

        }

        /// <summary>
        /// message infomation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Debug summary such as NOVEL:,Idx:10/52,Line:1,Active; the total is the orgMessage
            // length, including CR LF pairs and any header.
            return string.Format("NOVEL:{0},Idx:{1}/{2},Line:{3},{4}", Name, curStrIdx, orgMessage.Length, curColNum, state);
        }

        public override void Erase()
        {
            base.Erase();
            // When skipFlg is false, the command also removes itself from the engine and resets.
            if (!skipFlg)
            {
                Engine.RemoveCommand(this);
                Reset();
            }
        }
    }
}

/*
 * Script part that, when updated, passes its EventID to manager.NoticeEvent as long as the
 * manager's FrameIndex has not gone past this part's own FrameIndex. Update returns true in every
 * case.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

//PRILEDEX/Eエンジン用のコマンドかき集め
namespace GameRuntime
{
    public class ScriptEvent : ScriptPart
    {
        /// <summary>
        /// 起動イベント名
        /// </summary>
        [ContentSerializer]
        public String EventID { get; private set; }

        protected ScriptEvent() { }

        public ScriptEvent(String id)
            : this()
        {
            //イベント名
            EventID = id;
        }

        //--------------------------------------------------------------------------
        //スクリプト用の更新
        //--------------------------------------------------------------------------
        public override bool Update(ScriptManager manager, TimeSpan elapsed, TimeSpan totalTime)
        {
            // For example, a part at frame 10 notices its event on any update while the manager is
            // at frame 10 or earlier, and not from frame 11 on.
            if (manager.FrameIndex <= this.FrameIndex)
            {
                manager.NoticeEvent(this.EventID);
            }
            return true;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace GameRuntime
{
    /// <summary>
    /// Plays one named animation from the shared SpriteScript by stepping through its script parts
    /// on a timer. Animation data and textures are owned by SpriteScript; this class keeps only the
    /// playback position and timer.
    /// </summary>
    public class ScriptManager
    {
        #region Variables
        /// <summary>
        /// 有効化フラグ
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// タイマー
        /// </summary>
        private TimeSpan frameChangeTimer = TimeSpan.Zero;
        /// <summary>
        /// 次のフレームまでの時間
        /// </summary>
        private TimeSpan frameChangeInterval = TimeSpan.Zero;

        /// <summary>
        /// 処理上の描画に使用するテクスチャ格納変数
        /// </summary>
        public Dictionary<string, Texture2D> Textures
        {
            // Pass-through to SpriteScript, so every manager sharing one SpriteScript sees the
            // same texture dictionary.
            get { return SpriteScript.Textures; }
        }

        /// <summary>
        /// Reads and writes go straight to SpriteScript, so replacing this dictionary affects every
        /// manager built on the same SpriteScript.
        /// </summary>
        public Dictionary<string, AnimationScript> Animations
        {
            get { return SpriteScript.Animations; }
            set { SpriteScript.Animations = value; }
        }

        /// <summary>
        /// 現在のフレーム識別
        /// </summary>
        [ContentSerializerIgnore]
        public int FrameIndex {get;set;}
       
        /// <summary>
        /// アニメ名
        /// </summary>
        private string frameName;
        /// <summary>
        /// Setting the name restarts the animation at part 0 and restarts the timer on that part's
        /// interval. The name must already be a key in Animations and the animation must have at
        /// least one part, or the setter throws.
        /// </summary>
        [ContentSerializerIgnore]
        public string FrameName
        {
            get { return frameName; }
            set
            {
                frameName = value;
                FrameIndex = 0;
                var part = Animation.ScriptParts[FrameIndex];
                frameChangeInterval = part.FrameChangeInterval;
                // The timer starts at zero, so part 0 is shown for its whole interval before the
                // first timed advance.
                frameChangeTimer = TimeSpan.Zero;
            }
        }
        /// <summary>
        /// 現在のアニメ
        /// </summary>
        [ContentSerializerIgnore]
        public AnimationScript Animation { get { return Animations[FrameName]; } }
        #endregion

        #region Property
        /// <summary>
        /// 座標定義を管理しているクラス。
        /// </summary>
        public SpriteScript SpriteScript { get; set; }
        #endregion

        #region Event

        /// <summary>
        /// スクリプトのアニメイベント発生時イベント
        /// </summary>
        public event EventHandler<AnimationEventArgs> AnimeNotice;
        /// <summary>
        /// オブジェクトイベント
        /// </summary>
        public event EventHandler<ObjectEventArgs> ObjectOccer;

        /// <summary>
        /// スクリプトイベント発生
        /// </summary>
        /// <param name="eventId"></param>
        protected internal virtual void NoticeEvent(string eventId)
        {
            // The copy-free null check raises only when at least one handler is attached; with
            // none the event id is dropped.
            if (AnimeNotice != null)
            {
                AnimeNotice(this, new AnimationEventArgs(eventId));
            }
        }

        /// <summary>
        /// 親オブジェクトへの条件を満たしたというイベントを送る
        /// </summary>
        public void ObjectEvent(ObjectEventArgs evt)
        {
            if (ObjectOccer != null)
            {
                ObjectOccer(this, evt);
            }
        }
        #endregion
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScriptManager(SpriteScript spScript)
        {
            // A new manager starts active, but FrameName must still be set before Update or Draw,
            // since Animation looks up Animations[FrameName].
            IsActive = true;
            SpriteScript = spScript;
        }

        /// <summary>
        /// 読み込み
        /// </summary>
        /// <param name="contentManager"></param>
        public void Initialize(ContentManager contentManager)
        {
            // Passes this manager to SpriteScript so the script can call back into it during
            // setup.
            SpriteScript.Initialize(contentManager, this);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Forwards the elapsed and total game time to the TimeSpan overload, so callers can
            // drive playback without a GameTime.
            Update(gameTime.ElapsedGameTime, gameTime.TotalGameTime);
        }

        /// <summary>
        /// バージョン違いで処理バグるのを考慮に入れて追加の告示式
        /// </summary>
        /// <param name="elapsed">経過時間</param>
        /// <param name="totalTime">累積時間</param>
        public void Update(TimeSpan elapsed, TimeSpan totalTime)
        {
            if (IsActive)
            {
                // Time accumulates only while active; once a non-looping animation ends, the timer
                // stops growing.
                frameChangeTimer += elapsed;
                // At most one timed advance happens per call, even if elapsed covers several
                // intervals. For example, with a 100 ms interval and a 250 ms frame, only one part
                // is skipped here.
                if (frameChangeTimer >= frameChangeInterval)
                {
                    ProcessNextFrame();
                }

                try
                {
                    // Only an index strictly greater than Count is reset here. An index equal to
                    // Count falls through, throws on the lookup below and is recovered by the
                    // catch.
                    if (FrameIndex > Animation.ScriptParts.Count)
                        FrameIndex = 0;
                    // A part's Update returning true asks to move on at once, so several instant
                    // parts can run within one call, until a non-looping animation stops.
                    while (IsActive && Animation.ScriptParts[FrameIndex].Update(this, elapsed, totalTime))
                    {
                        ProcessNextFrame();
                    }
                }
                catch (Exception)
                {
                    // Any exception from the indexing or from a part's Update restarts from part
                    // 0. An exception thrown again here is not caught and leaves Update.
                    FrameIndex = 0;
                    while (IsActive && Animation.ScriptParts[FrameIndex].Update(this, elapsed, totalTime))
                    {
                        ProcessNextFrame();
                    }
                }
            }
        }

        /// <summary>
        /// 次のフレームを進める
        /// </summary>
        private void ProcessNextFrame()
        {
            // The timer restarts on every advance, whether it came from the interval or from a
            // part's request.
            frameChangeTimer = TimeSpan.Zero;
            FrameIndex++;

            if (FrameIndex >= Animation.ScriptParts.Count)
            {
                // Looping animations wrap to part 0; others stop on their last part so Draw keeps
                // showing the final frame.
                if (Animation.IsLoop)
                {
                    FrameIndex = 0;
                }
                else
                {
                    IsActive = false;
                    // Clamping to Count - 1 keeps later Draw calls within the part list after
                    // playback stops.
                    FrameIndex = Animation.ScriptParts.Count - 1;
                    return;
                }
            }

            // The next part's interval takes effect only after the index is final, so the wrap
            // case reads part 0's interval.
            ScriptPart part = Animation.ScriptParts[FrameIndex];
            frameChangeInterval = part.FrameChangeInterval;
        }

        #region Drawer
      
        /// <summary>
        /// デフォルトの描画を行う
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="position"></param>
        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            Draw(spriteBatch, position, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// オリジナルの描画を行う
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <param name="origin"></param>
        /// <param name="scale"></param>
        /// <param name="spriteEffect"></param>
        /// <param name="layerDepth"></param>
        public void Draw(SpriteBatch spriteBatch, Vector2 position, float rotation, Vector2 origin, float scale, SpriteEffects spriteEffect, float layerDepth)
        {
            Draw(spriteBatch, position, Color.White, rotation, origin, scale, spriteEffect, layerDepth);
        }

        /// <summary>
        /// カラー変更付き描画を行う
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <param name="origin"></param>
        /// <param name="scale"></param>
        /// <param name="spriteEffect"></param>
        /// <param name="layerDepth"></param>
        public void Draw(SpriteBatch spriteBatch, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects spriteEffect, float layerDepth)
        {
            // A negative index skips drawing. There is no upper-bound check, so an index at or
            // past Count throws here.
            if(FrameIndex>=0)
            Animation.ScriptParts[FrameIndex].Draw(spriteBatch, this, position, color, rotation, origin, scale, spriteEffect, layerDepth);
        }
        #endregion

        /// <summary>
        /// 指定フレームから再生する
        /// </summary>
        /// <param name="frameIndex"></param>
        public void PlayFromFrameIndex(int frameIndex)
        {
            // Sets the index and reactivates playback without resetting the timer or the interval,
            // so the next advance follows the previous part's timing.
            FrameIndex = frameIndex;
            IsActive = true;
        }

        /// <summary>
        /// 強制的にフレームインターバルを変更する
        /// </summary>
        /// <param name="interval"></param>
        public void SetFrameInterval(TimeSpan interval)
        {
            // The override lasts only until the next advance, which reloads the interval from the
            // next part.
            frameChangeInterval = interval;
        }
    }
}

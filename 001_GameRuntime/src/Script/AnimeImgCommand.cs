/*
 * Draw command that shows one animation from the engine's Animations dictionary, looked up by
 * DrawName. AnimeName and FrameIndex pass straight through to that ScriptManager, so commands
 * using the same key read and move the same frame state. Initialize binds the manager and sets it
 * to the frame name START. Each Update looks the manager up again and advances it, and Draw
 * renders the current frame with the command's position, rotation, scale, sprite effect and faded
 * colour. An exception while drawing is printed and ends the command through Erase.
 */
using System;
using System.Linq;
using GameRuntime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Script
{
    // スプライトアニメーションを行うコマンド
    public class AnimeImgCommand : DrawCommand
    {
        /// <summary>
        /// Cached ScriptManager taken from Engine.Animations; it is the same object any other
        /// command with this key uses.
        /// </summary>
        private ScriptManager animation;      // 管理しているアニメーション

        //========================================================================
        /// <summary>
        /// アニメーションマネジャー表示名称(get/set)
        /// </summary>
        //========================================================================
        public override string DrawName
        {
            set
            {
                base.DrawName = value;
                // Rebinds to the manager stored under the new name; the dictionary indexer throws
                // KeyNotFoundException when nothing was loaded under that key, for example by
                // LOAD_ANIME.
                this.animation = this.Engine.Animations[this.DrawName];
            }
        }

        //========================================================================
        /// <summary>
        /// アニメーション名称(get/set)
        /// </summary>
        //========================================================================
        public override string AnimeName
        {
            // Reading or writing this changes the shared manager's FrameName, not state kept in
            // this command.
            get { return this.animation.FrameName; }
            set { this.animation.FrameName = value; }
        }

        //========================================================================
        /// <summary>
        /// フレーム名称(get/set)
        /// </summary>
        //========================================================================
        public override int FrameIndex
        {
            // Frame index lives on the shared manager as well, and Draw uses it to pick the part's
            // offset.
            get { return this.animation.FrameIndex; }
            set { this.animation.FrameIndex = value; }
        }

        public AnimeImgCommand(IEngine engine, String[] command) : base(engine,command) { }

        //========================================================================
        /// <summary>
        /// 初期化
        /// </summary>        
        //========================================================================
        protected override void Initialize()
        {
            // base.Initialize runs first; the lookup below then uses whatever DrawName holds after
            // it.
            base.Initialize();

            this.animation = this.Engine.Animations[this.DrawName];
            // Every initialization restarts the shared animation at START, which also affects
            // other commands bound to the same manager.
            this.animation.FrameName = "START";            
        }

        //========================================================================
        /// <summary>
        /// 更新
        /// </summary>        
        /// <param name="gameTime">現在のゲームタイム</param>
        //========================================================================
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // 再取得
            this.animation = this.Engine.Animations[this.DrawName];
            // The shared manager is advanced here, so if two active commands use one key it is
            // advanced once for each of them per engine frame.
            this.animation.Update(gameTime);                
        }

        //========================================================================
        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="sb">スプライトバッチ</param>
        //========================================================================
        public override void Draw(SpriteBatch sb)
        {
            // Alpha is fade times colour alpha: TransitionPosition 0.25 with A 255 gives 0.75.
            // It scales all four channels of the colour taken as opaque, so its alpha counts once.
            float alpha = (1 - this.TransitionPosition) * (this.Color.A/255f);

            // org is assigned inside the try because a FrameIndex outside ScriptParts throws while
            // the offset is read.
            Vector2 org;
            try
            {
                // 描画オフセット
                org = this.animation.Animation.ScriptParts[this.FrameIndex].DrawOffset;
                
                // 描画
                this.animation.Draw(sb,
                    this.Position, new Color(this.Color.R, this.Color.G, this.Color.B) * alpha, this.Rotation,
                    org, this.Scale, this.SpriteEffect, 0);
            }
            catch (Exception ex)
            {
                // Any exception, such as a bad frame index, is printed and the command is erased,
                // so one faulty animation does not abort the rest of the draw loop.
                Console.WriteLine(ex);
                this.Erase();
            }            
        }

        /// <summary>
        /// Debug text listing name, texture key, animation, frame, position, order, scale,
        /// rotation, colour, sprite effect, and the State and TransitionPosition pair.
        /// </summary>
        public override string ToString()
        {
            String stat =  "ANIME:[{0}], Tex:[{1}], Ani:[{2}], Frame[{3}], Pos:[{4},{5}], Order:{6}, Scale:{7}, Rotate:{8}, Color:{9}, Sprite:{10}, {11}:{12}";

            return String.Format(stat,
                    this.Name,
                    this.DrawName,
                    this.AnimeName,
                    this.FrameIndex,
                    this.Position.X,
                    this.Position.Y,
                    this.Order,
                    this.Scale,
                    this.Rotation,
                    this.Color,
                    this.SpriteEffect,
                    State,
                    this.TransitionPosition
                );
        }
    }
}

/*
 * Holds the runtime state of one on-screen object and steps it through one script of its
 * CharacterData. Update first lets UpdateFrame run commands until one sets a wait or ends the
 * script, then applies any pending collision reaction and moves the object. After that it lets a
 * running effect override position, rotation, scale and color, and finally copies a few values
 * into VarStat. The CheckCollision overloads only raise a flag, which the next Update consumes
 * through CollCmd.Reaction. Dispose unlinks the object from its parent and marks its children for
 * removal. GameState adds an extra draw pass for scene objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace GameRuntime
{
    /// <summary>
    /// キャラクターの現在の状態
    /// </summary>
    public class CharacterState : IComparable
    {
        /// <summary>
        /// サービスの参照
        /// このオブジェクトへの参照が変わることは無い
        /// </summary>
        public GameTaskService Service { get; set; }
        /// <summary>
        /// 描画Order
        /// 小さい方が奥
        /// </summary>
        public int Order { get; set; }
        /// <summary>
        /// キャラクターデータの参照
        /// </summary>
        public CharacterData Data { get; set; }

        /// <summary>
        /// 親から構築されたものならば親側の状態
        /// </summary>
        public CharacterState ParentStat { get; set; }

        /// <summary>
        /// 親の座標に苦しむかどうか
        /// </summary>
        public bool IsParentSync { get; set; }

        /// <summary>
        /// Offset from ParentStat.Position, used only when IsParentSync is set. It is rotated by
        /// the parent's rotation each Update, and Move is added to it in place of Position.
        /// </summary>
        public Vector2 ParentOffsetPos { get; set; }

        /// <summary>
        /// 自分が持っている子供のリスト
        /// 親の方は子供のリストを持たないから要らないけど
        /// </summary>
        public List<CharacterState> ChildStatList { get; set; }


        /// <summary>
        /// 現在位置
        /// </summary>
        public Vector2 Position { get; set; }
        /// <summary>
        /// 現在の向き
        /// 上方向を０度として、反時計周りが＋
        /// </summary>
        public float CurRotation { get; set; }

        /// <summary>
        /// Set by either CheckCollision overload and cleared only by Update after CollCmd.Reaction
        /// runs. A hit found between two updates is therefore handled once, on the next Update.
        /// </summary>
        public bool isHitCollision;

        /// <summary>
        /// フリップの描画設定
        /// </summary>
        public SpriteEffects SpriteEffects;

        /// <summary>
        /// スプライトシート
        /// </summary>
        public Dictionary<string, SpriteSheet> SpriteSheets;

        /// <summary>
        /// フォント
        /// </summary>
        public Dictionary<string, SpriteFont> SpriteFonts;

        private int drawFrame;
        /// <summary>
        /// Assigning the frame count starts a wait that stops UpdateFrame's command loop. The wait
        /// is frames times ElapsedTick; for example, 3 gives 499998 ticks, about 50 ms.
        /// </summary>
        public int DrawFrame
        {
            get { return drawFrame; }
            set
            {
                drawFrame = value;
                this.frameChangeTimer = new TimeSpan(CharacterState.ElapsedTick * drawFrame);
            }
        }

        private int effectFrame;
        /// <summary>
        /// Sets how long an effect lasts. UpdateTransPos divides elapsed time by this span, so 30
        /// frames (about 500 ms) moves EffectTransPos by about 0.033 per 16.7 ms step.
        /// </summary>
        public int EffectFrame
        {
            get { return effectFrame; }
            set
            {
                effectFrame = value;
                this.effectChangeTimer = new TimeSpan(CharacterState.ElapsedTick * this.effectFrame);
            }
        }

        /// <summary>
        /// 消去予約フラグ
        /// </summary>
        public bool IsDisposing { get; set; }


        /*
         * From CharacterActionスクリプトに依存
         */

        public string CurrentScriptName { get; set; }

        /// <summary>
        /// 現在のCharacterActionスクリプト参照
        /// </summary>
        public int CurrentScriptIdx { get; set; }

        /// <summary>
        /// 現在のCharacterActionコマンド参照
        /// </summary>
        public int CurrentCmdIdx { get; set; }


        /// <summary>
        /// キャラクターの描画方法に関する現在参照中のコマンド
        /// </summary>
        public DrawCommand DrawCmd { get; set; }
        /// <summary>
        /// キャラクターの当たり判定に関する現在参照中のコマンド
        /// </summary>
        public CollisionCommand CollCmd { get; set; }

        /// <summary>
        /// 移動量
        /// </summary>
        public Vector2 Move { get; set; }
        /// <summary>
        /// 加速度
        /// </summary>
        public Vector2 MoveAcc { get; set; }

        /// <summary>
        /// エフェクト中の目標地点
        /// </summary>
        public Vector2 MoveTrg { get; set; }

        /// <summary>
        /// 回転速度
        /// </summary>
        public float Rotation { get; set; }
        /// <summary>
        /// 回転加速度
        /// 移動値と同等
        /// </summary>
        public float RotationAcc { get; set; }
        public float RotationTrg { get; set; }

        /// <summary>
        /// 拡大率増減
        /// そのまんま掛けると死ねるので加算と乗算は色々注意
        /// </summary>
        public float CurScale { get; set; }
        public float ScaleTrg { get; set; }

        /// <summary>
        /// 色彩
        /// </summary>
        public Color CurColor { get; set; }
        public Color ColorTrg { get; set; }

        /// <summary>
        /// フリップの設定
        /// </summary>
        public bool ReverseX { get; set; }
        public bool ReverseY { get; set; }

        /// <summary>
        /// エフェクト中のタイマ
        /// </summary>
        private TimeSpan frameChangeTimer = TimeSpan.Zero;
        private TimeSpan effectChangeTimer = TimeSpan.Zero;

        /// <summary>
        /// 遷移中の補完率を算出
        /// </summary>
        public float EffectTransPos { get; set; }

        /// <summary>
        /// Start values for an effect. Each non-inherited channel is interpolated from these toward
        /// MoveTrg, RotationTrg, ScaleTrg or ColorTrg.
        /// </summary>
        public Vector2 OrgPotision { get; set; }
        public float OrgRotation { get; set; }
        public float OrgScale { get; set; }
        public Color OrgColor { get; set; }

        /// <summary>
        /// When a flag is true, that channel keeps the value physics gave it during an effect. When
        /// it is false, the interpolation overwrites that value.
        /// </summary>
        public bool InheritMove { get; set; }
        public bool InheritRotation { get; set; }
        public bool InheritScale { get; set; }
        public bool InheritColor { get; set; }

        /// <summary>
        /// 遷移する
        /// </summary>
        public bool EnableEffect { get; set; }

        /// <summary>
        /// Per-object script variables. Update overwrites indexes 22 to 25 every step, so scripts
        /// see those as read-only.
        /// </summary>
        public int[] VarStat { get; set; }

        public CharacterState()
        {
        }

        public CharacterState(CharacterData data)
        {
            this.Initialize(data);
        }

        /// <summary>
        /// Resets transform, color and effect targets to neutral values and creates an empty child
        /// list. It allocates 26 variables, which Update needs because it writes index 25. The
        /// default Order is 100.
        /// </summary>
        public virtual void Initialize(CharacterData data)
        {
            this.Data = data;
            this.CurColor = Color.White;
            this.CurRotation = .0f;
            this.CurScale = 1.0f;
            this.Position = Vector2.Zero;

            this.ChildStatList = new List<CharacterState>();

            this.OrgPotision = this.Position;
            this.OrgRotation = this.CurRotation;
            this.OrgScale = this.CurScale;
            this.OrgColor = Color.White;

            this.ColorTrg = Color.White;
            this.ScaleTrg = 1.0f;
            this.RotationTrg = .0f;

            this.VarStat = new int[26];
            this.Order = 100;
        }

        /// <summary>
        /// TimeSpan ticks are 100 ns, so 166666 ticks is about 16.67 ms, one step at 60 per second.
        /// DrawFrame and EffectFrame multiply their frame counts by this value.
        /// </summary>
        public static long ElapsedTick = 166666L;

        /// <summary>
        /// ゲームの経過時間を取得して更新
        /// CharacterDataへの変更はしない
        /// </summary>
        /// <param name="gameTime"></param>
        public virtual void Update(GameTime gameTime)
        {
            Update(gameTime.ElapsedGameTime, gameTime.TotalGameTime);
            
            
        }

        /// <summary>
        /// The order matters. Commands run first, so a collision reaction and any Move, MoveAcc or
        /// effect values they set take effect in this same step. VarStat is written last so it
        /// shows the final values.
        /// </summary>
        public void Update(TimeSpan elapsed, TimeSpan totalTime)
        {
            if (UpdateFrame(elapsed) == false)
            {
                return;
            }

            // A flag set by CheckCollision runs the reaction of the CollCmd in effect at that
            // time. CollCmd is then dropped, so no further hits register until a command sets a
            // new one.
            if (isHitCollision)
            {
                // 当たり反応
                CollCmd.Reaction(this);
                isHitCollision = false;
                CollCmd = null;
            }

            this.Move += MoveAcc;

            if (!IsParentSync)
            {
                this.Position += this.Move;
            }
            else
            {
                // Rotating the offset by the parent's angle keeps the child attached as the parent
                // turns. For example, offset (10, 0) with parent rotation π/2 becomes (0, 10).
                // Move is added to the offset after the rotation, so the change shows one step
                // later.
                Matrix mat = Matrix.CreateRotationZ(ParentStat.CurRotation);
                Vector2 rotPos = Vector2.Transform(ParentOffsetPos, mat);
                ParentOffsetPos += Move;
                this.Position = ParentStat.Position + rotPos;
            }
            this.Rotation += RotationAcc;
            this.CurRotation += Rotation;

            // エフェクトが終わってない間は値を補正する
            if (EnableEffect)
            {
                // The effect can end inside this call, and its last step uses EffectTransPos
                // clamped to exactly 1, which puts each interpolated value on its target.
                UpdateTransPos(elapsed);

                if (!InheritMove)
                {
                    this.Position = Vector2.Lerp(OrgPotision, MoveTrg, EffectTransPos);
                }

                if (!InheritRotation)
                {
                    this.CurRotation = MathHelper.Lerp(OrgRotation, RotationTrg, EffectTransPos);
                }

                if (!InheritScale)
                {
                    this.CurScale = MathHelper.Lerp(OrgScale, ScaleTrg, EffectTransPos);
                }

                if (!InheritColor)
                {
                    this.CurColor = Color.Lerp(OrgColor, ColorTrg, EffectTransPos);
                }
            }

            // Publishes Order, truncated position and child count so script commands can read them
            // as variables; casting to int drops the fraction toward zero.
            VarStat[23] = this.Order;
            VarStat[24] = (int)this.Position.X;
            VarStat[25] = (int)this.Position.Y;

            VarStat[22] = this.ChildStatList.Count;
        }

        /// <summary>
        /// 当たり判定チェックと、当たり反応リアクション
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void CheckCollision(int x, int y)
        {
            if (CollCmd == null) return;

            // The collision box is CollisionRect shifted by the truncated position. XNA's Contains
            // includes the left and top edges but not the right and bottom ones.
            Rectangle srcRect = new Rectangle(CollCmd.CollisionRect.X + (int)Position.X,
                        CollCmd.CollisionRect.Y + (int)Position.Y,
                        CollCmd.CollisionRect.Width,
                        CollCmd.CollisionRect.Height
                        );

            if (srcRect.Contains(x, y))
            {
                this.isHitCollision = true;
            }
        }

        /// <summary>
        /// 当たり判定チェックと、当たり反応リアクション
        /// </summary>
        /// <param name="trg"></param>
        public bool CheckCollision(CharacterState trg)
        {
            // Both objects need a collision command, and only this object's flag is set on
            // overlap. The return value is the flag itself, so it stays true if an earlier check
            // raised it before Update cleared it.
            if (this.CollCmd == null) return false;
            if (trg.CollCmd == null) return false;

            Rectangle srcRect = new Rectangle(CollCmd.CollisionRect.X + (int)Position.X,
                        CollCmd.CollisionRect.Y + (int)Position.Y,
                        CollCmd.CollisionRect.Width,
                        CollCmd.CollisionRect.Height
                        );
            Rectangle trgRect = new Rectangle(trg.CollCmd.CollisionRect.X + (int)trg.Position.X,
                        trg.CollCmd.CollisionRect.Y + (int)trg.Position.Y,
                        trg.CollCmd.CollisionRect.Width,
                        trg.CollCmd.CollisionRect.Height
                        );
            if (srcRect.Intersects(trgRect))
            {
                this.isHitCollision = true;
            }

            return this.isHitCollision;
        }

        /// <summary>
        /// While the wait is longer than elapsed, it only counts down. For example, a 50 ms wait at
        /// 16.67 ms per step drops to 33.3, then 16.7, and on the third step it is no longer above
        /// elapsed, so commands run. Commands then run one after another until one assigns
        /// DrawFrame (a nonzero wait) or returns true. Every path returns true.
        /// </summary>
        public bool UpdateFrame(TimeSpan elapsed)
        {
            if (this.frameChangeTimer <= elapsed)
            {
                // The script index is read once, so a command that changes CurrentScriptIdx only
                // takes effect on the next pass.
                CharacterScript currentScript = this.Data.Scripts[this.CurrentScriptIdx];
                List<AbstractCommand> cmds = this.Data.Scripts[this.CurrentScriptIdx].Commands;
                this.frameChangeTimer = TimeSpan.Zero;
                do
                {
                    // ループフラグが立っていればインデックスを最初に戻す
                    // ループ立っていない場合には、消滅予約フラグを立てて返す
                    if (cmds.Count - 1 < this.CurrentCmdIdx)
                    {
                        // もう一度最初から再生するならコマンドの位置をリセットして継続
                        if (currentScript.IsLoop)
                        {
                            // A looping script wraps to its first command within this same pass.
                            this.CurrentCmdIdx = 0;
                        }
                        else
                        {
                            // Past the end of a non-looping script, the object is only flagged for
                            // removal; the owner is left to dispose it.
                            this.IsDisposing = true;
                            return true;
                        }
                    }

                    // The index moves past the command before its UpdateState runs, so a command
                    // that writes CurrentCmdIdx itself picks the next command.
                    if (cmds[this.CurrentCmdIdx++].UpdateState(this) == true)
                    {
                        break;
                    }
                } while (this.frameChangeTimer == TimeSpan.Zero);
            }
            else
            {
                this.frameChangeTimer -= elapsed;
            }

            return true;
        }

        /// <summary>
        /// 描画の終了処理
        /// </summary>
        public virtual void Dispose()
        {
            // Removes this object from its parent's list. Children are only flagged IsDisposing,
            // so their own removal happens wherever that flag is acted on.
            if (ParentStat != null)
                ParentStat.ChildStatList.Remove(this);

            if (ChildStatList != null)
            {
                foreach (CharacterState child in ChildStatList)
                {
                    child.IsDisposing = true;
                }
            }
        }

        protected void UpdateTransPos(TimeSpan elapsedTime)
        {
            float rate;
            // A zero-length effect jumps straight to its end. Otherwise the rate is the fraction
            // of the effect's duration covered by this step. EffectTransPos is not reset here, so
            // it must start below 1 for an effect to play.
            if (effectChangeTimer == TimeSpan.Zero)
                rate = 1.0f;
            else
                rate = (float)(elapsedTime.TotalMilliseconds / effectChangeTimer.TotalMilliseconds);
            this.EffectTransPos += rate;

            // エフェクトが終わってない間は値を補正する
            if (this.EffectTransPos >= 1.0f)
            {
                // Clamping stops overshoot, so the final interpolation lands exactly on the
                // target. Clearing EnableEffect ends the effect.
                this.EffectTransPos = MathHelper.Clamp(this.EffectTransPos, 0.0f, 1.0f);
                this.EnableEffect = false;
            }
        }

        /// <summary>
        /// Objects without a DrawCmd are skipped, so nothing is drawn until a command assigns one.
        /// </summary>
        public void Draw(SpriteBatch sb, float depth)
        {
            if (this.DrawCmd != null)
            {
                this.DrawCmd.Draw(this, sb, depth);
            }
        }

        public void DrawCollision(PrimitiveBatch pb)
        {
            if (CollCmd != null)
            {
                // The outline uses RectX, RectY, RectWidth and RectHeight offset by the exact
                // float position. Each pair of vertices is one edge, running top, right, bottom,
                // left.
                Vector2 srcPos = new Vector2(this.Position.X + this.CollCmd.RectX, this.Position.Y + this.CollCmd.RectY);
                Vector2 trgPos = new Vector2(srcPos.X + CollCmd.RectWidth, srcPos.Y + this.CollCmd.RectHeight);
                pb.AddVertex(new Vector2(srcPos.X, srcPos.Y), Color.White);
                pb.AddVertex(new Vector2(trgPos.X, srcPos.Y), Color.White);

                pb.AddVertex(new Vector2(trgPos.X, srcPos.Y), Color.White);
                pb.AddVertex(new Vector2(trgPos.X, trgPos.Y), Color.White);

                pb.AddVertex(new Vector2(trgPos.X, trgPos.Y), Color.White);
                pb.AddVertex(new Vector2(srcPos.X, trgPos.Y), Color.White);

                pb.AddVertex(new Vector2(srcPos.X, trgPos.Y), Color.White);
                pb.AddVertex(new Vector2(srcPos.X, srcPos.Y), Color.White);
            }
        }

        #region IComparable メンバー

        /// <summary>
        /// Sorts by ascending Order, so lower values, drawn further back, come first; a null or
        /// non-state argument makes this one compare as greater.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (!(obj is CharacterState)) return 1;

            return this.Order - ((CharacterState)obj).Order;
        }

        #endregion

        /// <summary>
        /// Returns the first script whose Name matches exactly, or -1 if none does, in which case
        /// callers get an invalid index.
        /// </summary>
        public int GetScriptIdx(String key)
        {
            int ret = -1;
            for (int i = 0; i < Data.Scripts.Count; i ++ )
            {
                if (Data.Scripts[i].Name == key) return i;
            }

            return ret;
        }
    }


    /// <summary>
    /// Base for objects that also draw something of their own through DrawEx, outside the DrawCmd
    /// path.
    /// </summary>
    public abstract class GameState : CharacterState
    {
        protected GameState()
        {
        }
        public abstract void DrawEx(SpriteBatch sb);
    }

}

/*
 * Holds one drawable element built from a script command. The name, draw name, position and
 * timings come from the command arguments, and scale, rotation and color start at fixed defaults.
 * Each frame, Update keeps an unlimited element alive, runs its queued effect commands through
 * UpdateEffects and then calls the base update. Skip runs the same effect pass with a synthetic
 * time step. AddEffect queues an effect and points it back at this element, which counts as busy
 * while any queued effect reports processing. Reset reruns Initialize, which also replaces the
 * effect list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;

namespace Script
{
    public class DrawCommand : ScriptCommand, IEffectable
    {

        #region コンストラクタ

        public DrawCommand(IEngine engine, String[] command) : base(engine, command) { }

        #endregion

        #region プロパティ

        /// <summary>
        /// そのスクリプトで動かすエフェクトを纏めたリスト
        /// </summary>
        public List<EffectCommand> EffectCommands { get; set; }

        /// <summary>
        /// 「フォント、画像の名前」
        /// スクリプトエンジンではDrawNameで名前を制御して、
        /// GameRuntimeで名前にリンクした画像を表示する
        /// </summary>
        public virtual string DrawName { get; set; }

        /// <summary>
        /// 「アニメーション、アニメーションの名前」
        /// スクリプトエンジンではAnimeNameで名前を制御して、
        /// GameRuntimeで名前にリンクしたアニメーションを表示する
        /// </summary>
        public virtual String AnimeName { get; set; }

        /// <summary>
        /// 「アニメーション、アニメーションフレーム設定」
        /// AnimeNameで指定したアニメーションの中で
        /// 何秒に何コマ目を表示するかを管理する
        /// </summary>
        public virtual Int32 FrameIndex { get; set; }

        /// <summary>
        /// 「表示位置」
        /// スクリーンの左上を0,0としてそこからPositionで指定した座標まで
        /// 要素を作る
        /// </summary>
        public Vector2 Position { get; set; }

        /// <summary>
        /// 「拡大縮小」
        /// 画像にかかる拡大縮小比を指定する
        /// </summary>
        public float Scale { get; set; }

        /// <summary>
        /// 「回転」
        /// 画像にかかる回転角度を指定する
        /// </summary>
        public float Rotation { get; set; }

        /// <summary>
        /// 「色」
        /// 画像にかかる色の比率を指定する
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// 「描画順」
        /// 画像をコンポジットするオーダー
        /// </summary>
        public int DrawOrder { get { return Order; } set { Order = value; } }

        /// <summary>
        /// 「左右反転」
        /// 画像の左右反転情報を格納する
        /// </summary>
        public SpriteEffects SpriteEffect { get; set; }

        /// <summary>
        /// True when at least one queued effect reports IsProcessing, and false for an empty list.
        /// It enumerates EffectCommands, which Initialize creates, so it needs Initialize to have
        /// run first.
        /// </summary>
        public override bool IsProcessing
        {
            get
            {
                bool bOR = false;
                foreach (EffectCommand ec in EffectCommands)
                {
                    bOR |= ec.IsProcessing;
                }
                return bOR;
            }
        }

        #region 使用箇所整理中の互換用プロパティ
        public TimeSpan TransOnTime
        {
            get { return TransitionOnTime; }
            set { TransitionOnTime = value; }
        }

        /// <summary>
        /// Setting the fade-out time also zeroes the fade-in and active times and clears the
        /// unlimited flag, so Update stops restoring ActiveTime. For example, assigning 1 s leaves
        /// the element with no active time and only the 1 s fade-out.
        /// </summary>
        public TimeSpan TransOffTime
        {
            get { return TransitionOffTime; }
            set
            {
                TransitionOffTime = value;
                TransitionOnTime = TimeSpan.Zero;
                ActiveTime = TimeSpan.Zero;
                activateUnlimited = false;
            }
        }
        #endregion

        #endregion

        #region プライベート変数
        /// <summary>
        /// アップデート処理用変数
        /// </summary>
        private List<EffectCommand> effectToUpdate = new List<EffectCommand>();
        /// <summary>
        /// 永久に存在するかどうかを判別する
        /// </summary>
        private bool activateUnlimited;
        #endregion

        #region メソッド

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            try
            {
                // Arguments are read by position: 1 is the name, 2 the draw name, 3 and 4 are x
                // and y, 5 is the active seconds, 6 the fade-in seconds and 7 the fade-out
                // seconds. With fewer than five entries, indexing element 4 throws and control
                // goes to the catch.
                Name       = initCommand[1];
                DrawName   = initCommand[2];
                // Each coordinate is an expression expanded against Engine.Flags before the cast,
                // so a position can depend on script flags.
                Position   = new Vector2((float)ConditionalExpression.expand(initCommand[3], Engine.Flags), (float)ConditionalExpression.expand(initCommand[4], Engine.Flags));

                // フェードインアウトコマンドは省略できる
                // そのため、引数がない場合はデフォルト値を代入する
                if (initCommand.Length >= 6)
                {
                    // The invariant culture makes "1.5" parse as one and a half seconds whatever
                    // the machine locale is.
                    ActiveTime = TimeSpan.FromSeconds(float.Parse(initCommand[5], CultureInfo.InvariantCulture));
                    // Zero seconds and a missing argument both mean the element never expires.
                    // ActiveTime becomes MaxValue and activateUnlimited is set, and Update depends
                    // on that flag.
                    if (ActiveTime == TimeSpan.Zero)
                    {

                        ActiveTime = TimeSpan.MaxValue;
                        activateUnlimited = true;

                    }
                }
                else
                {
                    ActiveTime = TimeSpan.MaxValue;
                    activateUnlimited = true;
                }
                // Omitted fades default to zero. For example, arguments ending with "3" and "0.5"
                // at positions 5 and 6 give 3 s active, a 0.5 s fade-in and no fade-out.
                if (initCommand.Length >= 7) TransitionOnTime = TimeSpan.FromSeconds(float.Parse(initCommand[6], CultureInfo.InvariantCulture));
                else TransitionOnTime = TimeSpan.Zero;
                if (initCommand.Length >= 8) TransitionOffTime = TimeSpan.FromSeconds(float.Parse(initCommand[7], CultureInfo.InvariantCulture));
                else TransitionOffTime = TimeSpan.Zero;
            }
            catch (Exception e)
            {
                // ScriptEngineに渡すための文を作成
                ShowScriptError();
                // After a short or unparsable argument list, the name and draw name are empty and
                // the position is the origin. Any timings assigned before the failing argument
                // keep their values.
                Console.WriteLine(e);
                //引数不足における変数の初期化
                Name = String.Empty;
                DrawName = String.Empty;
                Position = Vector2.Zero;
            }

            // These defaults come after the try, so they apply whether parsing succeeded or
            // failed, and each Initialize call, Reset included, restores them.
            Scale = 1.0f;
            Rotation = 0.0f;
            Color = Color.White;
            // A new list on every Initialize means Reset drops any effects queued before it.
            EffectCommands = new List<EffectCommand>();
        }

        /// <summary>
        /// スクリプトファイルの処理に従い、表示するイメージ、座標、透明度を変化させる。
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // 永久存在流用
            if (activateUnlimited)
            {
                // ActiveTime is restored at the start of every frame, before the effect pass and
                // base.Update, so an unlimited element always begins the frame at MaxValue.
                ActiveTime = TimeSpan.MaxValue;
            }
            // Effects are applied before base.Update, so the base logic sees this frame's effect
            // changes.
            UpdateEffects(gameTime);
            base.Update(gameTime); // super.update
        }

        /// <summary>
        /// エフェクトのアップデート処理
        /// </summary>
        protected void UpdateEffects(GameTime gameTime)
        {
            #region エフェクト更新処理
            // With no queued effects, nothing runs.
            if (EffectCommands.Count > 0)
            {
                // The head of these kinds runs here, and not again in the pass below.
                EffectCommand head = EffectCommands[0];
                // When a wait is first in the list, it is the only effect updated this frame. The
                // return gives no update to any effect behind it while the wait stays first.
                if (EffectCommands[0] is WaitCommand)
                {
                    EffectCommands[0].Update(gameTime);
                    return;
                }
                else if (EffectCommands[0] is SoundCommand)
                {
                    EffectCommands[0].Update(gameTime);
                }
                else if (EffectCommands[0] is FlipCommand)
                {
                    EffectCommands[0].Update(gameTime);
                }
                else if (EffectCommands[0] is ChangeCommand)
                {
                    EffectCommands[0].Update(gameTime);
                }
                else if (EffectCommands[0] is VibrationCommand)
                {
                    EffectCommands[0].Update(gameTime);
                }
                else if (EffectCommands[0] is OrderCommand)
                {
                    EffectCommands[0].Update(gameTime);
                }
                else if (EffectCommands[0] is SwitchAnimeCommand)
                {
                    EffectCommands[0].Update(gameTime);
                }
                else if (EffectCommands[0] is AnimeIndexCommand)
                {
                    EffectCommands[0].Update(gameTime);
                }
                else
                {
                    // Any other kind in the first slot, such as a move, is not run here. The loop
                    // below runs it with the rest.
                    head = null;
                }
                // The loop walks a copy, so an effect whose Update changes EffectCommands does not
                // invalidate the foreach enumerator.
                effectToUpdate.Clear();
                
                foreach (EffectCommand ic in EffectCommands)
                {
                    effectToUpdate.Add(ic);
                }
                bool bExecMove = false;
                bool bExecScale = false;
                bool bExecRotate = false;
                bool bExecColor = false;
                bool bExecTransOn = false;
                bool bExecTransOff = false;
                // Each pass stops at the first wait; before it, only the first effect of each kind
                // runs, so two moves run one after the other. Other kinds run every time, but a
                // head effect of those kinds has already run this frame.
                foreach (EffectCommand ic in effectToUpdate)
                {
                    // Every effect before the first wait, other than the head, gets one update.
                    // The flags only choose which branch makes the call: an effect whose kind flag
                    // is already set fails that test and reaches the Update at the end. For [Move
                    // A, Move B, Color C, Wait, Move D], A runs in the move branch, B falls
                    // through to the last line, C runs in the color branch, the wait ends the pass
                    // and D is not updated.
                    if (ic is WaitCommand) break;
                    // The head was already updated above when it is one of the listed kinds.
                    // Otherwise head is null, so this never skips an effect.
                    if (ic == head) continue;
                    if (ic is MoveCommand && bExecMove == false) { ic.Update(gameTime); bExecMove = true; continue; }
                    if (ic is ScaleCommand && bExecScale == false) { ic.Update(gameTime); bExecScale = true; continue; }
                    if (ic is RotateCommand && bExecRotate == false) { ic.Update(gameTime); bExecRotate = true; continue; }
                    if (ic is ColorCommand && bExecColor == false) { ic.Update(gameTime); bExecColor = true; continue; }
                    if (ic is TransOnCommand && bExecTransOn == false) { ic.Update(gameTime); bExecTransOn = true; continue; }
                    if (ic is TransOffCommand && bExecTransOff == false) { ic.Update(gameTime); bExecTransOff = true; continue; }
                    ic.Update(gameTime);
                }
            }
            #endregion
        }

        /// <summary>
        /// Skip用のハンドリング
        /// </summary>
        /// <param name="skipValue"></param>
        public override void Skip(float skipValue)
        {
            base.Skip(skipValue);

            // base.Skip runs first. The synthetic GameTime sets both total and elapsed time to
            // skipSpeed times skipValue milliseconds, so a skipValue of 2 advances the effects by
            // twice skipSpeed in one call.
            UpdateEffects(new GameTime(TimeSpan.FromMilliseconds(ScriptCommand.skipSpeed * skipValue), TimeSpan.FromMilliseconds(ScriptCommand.skipSpeed * skipValue)));
        }

        /// <summary>
        /// セーブ時に使用する、
        /// セーブ地点から再開するため
        /// </summary>
        public override void Reset()
        {
            // The stored arguments are parsed again, so position, timings, look values and the
            // effect list all go back to their initial state.
            Initialize();
        }

        #region 特殊処理系
        /// <summary>
        /// エフェクトの追加
        /// </summary>
        /// <param name="trans">追加をしたいエフェクトのインスタンス</param>
        public void AddEffect(EffectCommand trans)
        {
            // Target is set before the effect is queued so it points at this element. The list
            // accepts the same instance more than once.
            trans.Target = this;
            EffectCommands.Add(trans);
        }

        /// <summary>
        /// エフェクトの削除
        /// </summary>
        /// <param name="trans">削除をしたいエフェクトのインスタンス</param>
        public void RemoveEffect(EffectCommand trans)
        {
            // Only the first matching entry is removed, and an effect that is not in the list
            // leaves it unchanged.
            EffectCommands.Remove(trans);
        }

        /// <summary>
        /// エフェクトのクリア処理
        /// </summary>
        public void ClearEffect()
        {
            // The list is replaced rather than cleared, so any code still holding the old list
            // keeps its entries.
            EffectCommands = new List<EffectCommand>();
        }
        #endregion

        #endregion
    }
}

/*
 * Runs one timed stage: the player character is steered around a 1280x720 field while prey,
 * hazards, one time-extending pickup and decorative stars spiral in toward the screen centre.
 * GeroNekoArange01.Update drives each frame in a fixed order: death or time-up handling, gauge
 * refresh, timed spawning and level-ups, motion of every object, collision checks, then input and
 * player movement. The helper classes share one pattern: Initialize picks a random radius and
 * phase, and Update places the object on a circle around the centre and shrinks the radius by a
 * fixed step per call. Tuning values come from the static GeroConstArange fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Screen;
using Screen.Input;
using Screen.UI;

namespace GameRuntime
{
    /// <summary>
    /// Static, writable tuning values; time values ending in Sec are seconds, the other times are
    /// milliseconds, and distances are radii measured from the screen centre.
    /// </summary>
    public static class GeroConstArange
    {
        public static int Width = 1280;
        public static int Height = 720;

        /// <summary>
        /// Stars start at StarDistance2 plus a random fraction of StarDistance, so here at a radius
        /// from 0 to just under 1000.
        /// </summary>
        public static int StarDistance = 1000;
        public static int StarDistance2 = 0;

        /// <summary>
        /// Prey, hazards and Chikuwa start at UpetDistance2 plus up to UpetDistance, that is 700 to
        /// just under 800; the pickup always uses the midpoint, 750.
        /// </summary>
        public static int UpetDistance = 100;
        public static int UpetDistance2 = 700;

        /// <summary>
        /// These are Order bases; each new prey or hazard adds its list count, so the first prey
        /// gets 401 and the first hazard 451, and later spawns sit above earlier ones within each
        /// band.
        /// </summary>
        public static int LayerDepthUpet = 400 ;
        public static int LayerDepthAry = 450;
        public static int LayerDepthGeroNeko = 1000 ;

        /// <summary>
        /// Length of the countdown in seconds, and also the divisor that turns the remaining time
        /// into the 0..1 gauge ratio.
        /// </summary>
        public static int GameLimitSec = 60;
        public static int NextSporn = 1000;
        public static int NextSpornAry = 30000;
        public static int NextSpornTuna = 10000;
        public static int NextLevelUp = 15000;
        public static int TunaExtendTime = 8 * 1000 ;
        public static int MaxStarAmount = 60;
        public static int MaxUpetAmount = 30;
        public static int MaxAryAmount = 5;
        public static int MaxTunaAmount = 1;

        /// <summary>
        /// Added to each of the three spiral speeds on every level-up.
        /// </summary>
        public static float LevelUpVolume = 0.1f;
    }

    /// <summary>
    /// Initialize must run before Update so that the lists, the player and the timers exist; DrawEx
    /// draws nothing until the first live Update has loaded the gauge sprite sheet.
    /// </summary>
    public class GeroNekoArange01 : GameState
    {
        // -------------------------------------------------------
        //      Check
        // -------------------------------------------------------
        #region 外部チェック用
        private bool enableDrawEx = false;
        #endregion


        #region ランダムお星様
        List<CyclonStar2> cyclonStar;
        /// <summary>
        /// Update loops up to starAmount rather than up to the list count, so this must match the
        /// number of stars created in Initialize.
        /// </summary>
        int starAmount = GeroConstArange.MaxStarAmount;
        #endregion

        #region ウ兎追跡
        List<Upet2> uPets;
        List<Ary> arys;
        List<TunaKan> tunaKan;

        /// <summary>
        /// Player velocity built up from input and decayed by 10% each frame.
        /// </summary>
        Vector2 movePower;
        /// <summary>
        /// Passed to objects when they spawn; prey and hazards keep the value they were given, so a
        /// level-up only speeds up objects spawned after it.
        /// </summary>
        float petSpeed = 0.1f;
        float arySpeed = 0.2f;
        float tunaSpeed = 0.2f;
        float moveSpeed = 1.0f;

        #endregion

        #region プレイヤー
        private Vector2 nekoPos = new Vector2(0.0f, 360f);
        private CharacterState player;
        /// <summary>
        /// Script index of the trailing effect that Update spawns every frame; stays -1 until
        /// Initialize looks it up.
        /// </summary>
        private int geroBirn = -1;

        /// <summary>
        /// The three ENEMY objects; touching any of them ends the run.
        /// </summary>
        List<CharacterState> blackHole;
        public List<CharacterState> playerBullet = new List<CharacterState>();
        #endregion

        #region リソース
        private SpriteSheet upet;
        /// <summary>
        /// Source rectangle of the gauge fill; Update rewrites its width every frame to show the
        /// remaining time.
        /// </summary>
        private Rectangle rectTuna;
        /// <summary>
        /// Fraction of the distance to the screen centre that the player is pulled back each frame.
        /// </summary>
        private float gravity = 0.01f;
        private string keyTuna = "tsuna_gauge";
        private string keyTunaBg = "tsuna_gaug_bg";
        private float tunaScale = 0.75f;
        #endregion

        #region ゲームルール変数
        /// <summary>
        /// Once set, Update only runs the miss countdown and never resumes play.
        /// </summary>
        private bool isDead = false;
        private bool isBgmChanged = false;
        private Random rand = new Random();
        #endregion

        #region  タイムリミット
        bool isTimeUp = false;
        private TimeSpan nextScene = new TimeSpan(0, 0, 3);

        private TimeSpan gameLimit;
        private TimeSpan nextSporn;
        private TimeSpan nextSpornAry;
        private TimeSpan nextSpornTuna;
        private TimeSpan nextLevelUp;
        #endregion




        #region Initialize
        public GeroNekoArange01()
        {
        }

        public override void Initialize( CharacterData data )
        {
            base.Initialize( data );

            enableDrawEx = true;
            gameLimit = new TimeSpan(0, 0, GeroConstArange.GameLimitSec);

            cyclonStar = new List<CyclonStar2>();
            // All 60 stars share one script index and are created only once; CyclonStar2 recycles
            // them instead of spawning new ones.
            int currentBg0ScriptIdx = GetScriptIdx("SUIKOMISTAR");
            for (int i = 0; i < starAmount; i++)
            {
                cyclonStar.Add(new CyclonStar2(Service.AddObject(Data, currentBg0ScriptIdx, 0)));
            }

            uPets = new List<Upet2>();
            arys = new List<Ary>();
            tunaKan = new List<TunaKan>();
            nextSpornTuna = new TimeSpan(0, 0, 0, 0, GeroConstArange.NextSpornTuna);
            nextSpornAry = new TimeSpan(0, 0, 0, 0, GeroConstArange.NextSpornAry);
            nextLevelUp = new TimeSpan(0, 0, 0, 0, GeroConstArange.NextLevelUp);

            int playerScriptIdx = GetScriptIdx("GERONEKO");
            player = Service.AddObject(Data, playerScriptIdx, 0);
            player.Order = GeroConstArange.LayerDepthGeroNeko;
            player.Position = nekoPos;

            // Looked up once here because Update spawns this object on every frame.
            geroBirn = GetScriptIdx("GERO_BARNIA");

            blackHole = new List<CharacterState>();
            blackHole.Add(Service.AddObject(Data, GetScriptIdx("ENEMY1"), 0));
            blackHole.Add(Service.AddObject(Data, GetScriptIdx("ENEMY2"), 0));
            blackHole.Add(Service.AddObject(Data, GetScriptIdx("ENEMY3"), 0));

            isBgmChanged = false;

            // 非常に重要 ---------------------------------------
            Service.NextSceneName = "GAME_02";

            // Sorted after every object of the scene has been added above.
            Service.activeObjects.Sort();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Clearing the flag stops DrawEx from drawing the gauge after base cleanup.
            enableDrawEx = false;
        }
        #endregion

        #region Update
        InputState input = new InputState();

        public override void Update(GameTime gameTime )
        {
            // Refreshed first so that every key and button check below sees this frame's input.
            input.Update();

            // These two VarTask slots are written every frame before the death check, so they hold
            // -9000 even while the miss countdown runs.
            Service.VarTask[ 24 ] = -9000 ;
            Service.VarTask[ 25 ] = -9000 ;

            if (isDead)
            {
                // Counts the 3 s delay down, then spawns the miss text once and resets the delay
                // to 10 min 10 s so the text is not spawned again on the next frame; the early
                // return freezes everything else.
                nextScene -= gameTime.ElapsedGameTime;
                if (nextScene.TotalSeconds <= 0)
                {
                    enableDrawEx = false;

                    int fontMiss = GetScriptIdx("FONT_MISSED");
                    CharacterState fontScript = Service.AddObject(Data, fontMiss, 0);
                    fontScript.Order = 100000;
                    nextScene = new TimeSpan(0, 10, 10);
                }

                return;
            }

            #region ゲージ対策処理
            // The sprite sheet is fetched on the first live frame; the width scaled by tunaScale
            // is replaced by the gauge width on the same frame.
            if (upet == null)
            {
                SpriteSheets.TryGetValue("Upet", out upet);
                rectTuna = new Rectangle(upet.SourceRectangle(keyTuna).X, upet.SourceRectangle(keyTuna).Y, (int)(upet.SourceRectangle(keyTuna).Width * tunaScale), upet.SourceRectangle(keyTuna).Height);
            }

            // After time-up, Update returns before spawning, motion, collisions and input, so play
            // freezes.
            if (isTimeUp)
            {
                return;
            }

            // The ratio is taken before this frame's time is subtracted: with 30 s left it is 0.5
            // and Lerp gives a width of 370 out of 740. A pickup can push gameLimit above 60 s,
            // giving a ratio over 1 and a width over 740, since this Lerp is not clamped.
            var limitSec =(float) (gameLimit.TotalSeconds / GeroConstArange.GameLimitSec);
            gameLimit -= gameTime.ElapsedGameTime;

            var width = (int)MathHelper.Lerp(0.0f, 740f, limitSec);
            rectTuna = new Rectangle(rectTuna.X, rectTuna.Y, width, rectTuna.Height);

            // Triggers on the first frame whose ratio, measured before the subtraction, is zero or
            // less.
            if (limitSec <= 0.0f)
            {
                enableDrawEx = false;

                int fontMiss = GetScriptIdx("FONT_TIMEUP");
                CharacterState fontScript = Service.AddObject(Data, fontMiss, 0);
                fontScript.Order = 100000;
                isTimeUp = true;

                return;
            }
            #endregion

            #region ウサギと毒 生成 更新
            // nextSporn starts at zero, so the first prey spawns on the first frame. The cap allows
            // MaxUpetAmount prey in total. Prey are never removed from the list.
            if (nextSporn.TotalSeconds <= 0 && uPets.Count < GeroConstArange.MaxUpetAmount)
            {
                nextSporn = new TimeSpan(0, 0, 0, 0, GeroConstArange.NextSporn);

                // The upper bound of Random.Next is exclusive, so this picks 1 to 5 and the script
                // names run from Upet01 to Upet05.
                var numRand = rand.Next(1, 6 );
                var upetName = string.Format( "Upet0{0}", numRand );
                int currentBg0ScriptIdx = GetScriptIdx(upetName);
                var state = Service.AddObject(Data, currentBg0ScriptIdx, 0);
                uPets.Add(new Upet2(state, petSpeed ));

                state.Order = GeroConstArange.LayerDepthUpet + uPets.Count;
            }
            else
            {
                nextSporn -= gameTime.ElapsedGameTime;
            }

            // The first hazard waits the full NextSpornAry interval of 30 s, and at most
            // MaxAryAmount hazards are made.
            if (nextSpornAry.TotalSeconds <= 0 && arys.Count < GeroConstArange.MaxAryAmount)
            {
                nextSpornAry = new TimeSpan(0, 0, 0, 0, GeroConstArange.NextSpornAry);

                int currentScriptIdx = GetScriptIdx("ARY");
                var state = Service.AddObject(Data, currentScriptIdx, 0);
                arys.Add(new Ary(state, arySpeed ));

                state.Order = GeroConstArange.LayerDepthAry + arys.Count;
            }
            else
            {
                nextSpornAry -= gameTime.ElapsedGameTime;
            }

            // With MaxTunaAmount at 1 only one pickup is ever created; after that the timer keeps
            // counting down and the same object is recycled.
            if (nextSpornTuna.TotalSeconds <= 0 && tunaKan.Count < GeroConstArange.MaxTunaAmount)
            {
                nextSpornTuna = new TimeSpan(0, 0, 0, 0, GeroConstArange.NextSpornTuna);

                int scriptIdx = GetScriptIdx("TUNA2");
                var state = Service.AddObject(Data, scriptIdx, 0);
                state.Order = GeroConstArange.LayerDepthAry + 50 ;

                tunaKan.Add(new TunaKan(state, tunaSpeed));
            }
            else
            {
                nextSpornTuna -= gameTime.ElapsedGameTime;
            }

            // Every 15 s the difficulty counter VarTask[18] rises and each speed grows by 0.1, so
            // petSpeed goes 0.1, 0.2, 0.3 and so on. When the counter reaches 5 the music switches
            // and VarSystem[9] is set, and isBgmChanged keeps that from happening again.
            if (nextLevelUp.TotalSeconds <= 0)
            {
                nextLevelUp = new TimeSpan(0, 0, 0, 0, GeroConstArange.NextLevelUp);

                // 難易度上げていく
                Service.VarTask[18]++;

                arySpeed += GeroConstArange.LevelUpVolume;
                petSpeed += GeroConstArange.LevelUpVolume;
                tunaSpeed += GeroConstArange.LevelUpVolume;

                if (Service.VarTask[18] >= 5 && !isBgmChanged)
                {
                    AudioManager.PlayMusic("pft");
                    isBgmChanged = true;

                    AudioManager.PlaySE("SE_NIN_START_0");
                    GameTaskService.VarSystem[9] = 999;
                }
            }
            else
            {
                nextLevelUp -= gameTime.ElapsedGameTime;
            }
            #endregion

            #region 各キャラクター の更新
            for (int i = 0; i < starAmount; i++)
            {
                cyclonStar[i].Update(gameTime.ElapsedGameTime);
            }

            for (int i = 0; i < uPets.Count; i++)
            {
                var state = uPets[i].stat;
                // VarStat[0] picks the handling: above 900 it is reset to 0 and the prey restarts
                // at the outer radius; at 100 or less the prey keeps spiralling and ends the run
                // when it reaches the centre; from 101 to 900 it stays where it is this frame.
                if (state.VarStat[0] > 900)
                {
                    state.VarStat[0] = 0;
                    uPets[i].Initialize();
                }
                else if ( state.VarStat[0] <= 100)
                {
                    if (uPets[i].Update(gameTime.ElapsedGameTime) == false)
                    {
                        isDead = true;
                    }
                }

                // Prey in the left half (X below 640) are mirrored, so each sprite's facing
                // depends on its side of the screen; prey with no DrawCmd are skipped.
                if (state.DrawCmd != null)
                {
                    state.SpriteEffects =
                        state.Position.X < GeroConstArange.Width >> 1 ?
                        SpriteEffects.FlipHorizontally :
                        SpriteEffects.None;
                }
            }

            for (int i = 0; i < arys.Count; i++)
            {
                var state = arys[i].stat;
                // A hazard with VarStat[0] above 900 restarts and does not move this frame.
                if (state.VarStat[0] > 900)
                {
                    state.VarStat[0] = 0;
                    arys[i].Initialize();
                    continue;
                }

                arys[i].Update(gameTime.ElapsedGameTime);
            }

            for (int i = 0; i < tunaKan.Count; i++)
            {
                var state = tunaKan[i].stat;

                // A pickup flagged as collected by the collision pass is restarted on the next
                // frame; a VarStat[0] above 100 also restarts it, and otherwise it moves.
                if (tunaKan[i].isDisposed)
                {
                    tunaKan[i].Initialize();
                }

                if (state.VarStat[0] > 100)
                {
                    tunaKan[i].Initialize();
                }
                else
                {
                    tunaKan[i].Update(gameTime.ElapsedGameTime);
                }
            }
            #endregion

            #region Collitioncheck
            // Touching any ENEMY sets isDead, but the flag is only read at the top of the next
            // Update, so the rest of this frame still runs.
            foreach (var h in blackHole)
            {
                if (player.CheckCollision(h))
                {
                    isDead = true;
                }
            }

            // Prey collisions are checked from the prey's side with the player as argument, and
            // they do not end the run here.
            for (int i = 0; i < uPets.Count; i++)
            {
                var state = uPets[i].stat;
                state.CheckCollision(player);
            }

            for (int i = 0; i < arys.Count; i++)
            {
                var state = arys[i].stat;
                // A hazard hit ends the run and writes 10000 into the player's VarStat[1].
                if (player.CheckCollision(state))
                {
                    isDead = true;
                    player.VarStat[1] = 10000;
                }
            }

            for (int i = 0; i < tunaKan.Count; i++)
            {
                // Each touch adds 8 s and flags the pickup; the next frame's Initialize moves it
                // back to radius 750, so one contact adds the time once.
                if (tunaKan[i].stat.CheckCollision(player))
                {
                    gameLimit += new TimeSpan(0, 0, 0, 0, GeroConstArange.TunaExtendTime);
                    tunaKan[i].isDisposed = true ;
                }
            }
            #endregion

            #region
            // A new effect object is spawned every frame. Unflipped, the offset (30, -12) * 1.5
            // puts it at the player position plus (-45, 18); flipped, at plus (45, 18). Its Order,
            // player.Order - 100, is 900.
            var birn = Service.AddObject(Data, geroBirn, 0);
            if (player.SpriteEffects == SpriteEffects.None)
            {
                birn.Position = player.Position - new Vector2(30, -12.0f) * 1.5f;
            }
            else
            {
                birn.Position = player.Position - new Vector2(-30, -12.0f) * 1.5f;
            }
            birn.Order = player.Order - 100;

            // 移動力に反映　-------------------------------------------------
            {
                // Held directions add moveSpeed to the velocity; left and right also set the
                // player's facing, which the effect placement above reads on the next frame.
                var playerIndex = PlayerIndex.One;
                if (input.IsKeyPress(Microsoft.Xna.Framework.Input.Keys.Up, null, out playerIndex) ||
                    input.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.DPadUp, null, out playerIndex) ||
                    input.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickUp, null, out playerIndex))
                {
                    movePower += new Vector2(0, -moveSpeed);
                }
                if (input.IsKeyPress(Microsoft.Xna.Framework.Input.Keys.Down, null, out playerIndex) ||
                    input.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.DPadDown, null, out playerIndex) ||
                    input.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickDown, null, out playerIndex))
                {
                    movePower += new Vector2(0, moveSpeed);
                }
                if (input.IsKeyPress(Microsoft.Xna.Framework.Input.Keys.Left, null, out playerIndex) ||
                    input.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.DPadLeft, null, out playerIndex) ||
                    input.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickLeft, null, out playerIndex))
                {
                    movePower += new Vector2(-moveSpeed, 0);
                    player.SpriteEffects = SpriteEffects.FlipHorizontally;
                }
                if (input.IsKeyPress(Microsoft.Xna.Framework.Input.Keys.Right, null, out playerIndex) ||
                    input.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.DPadRight, null, out playerIndex) ||
                    input.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickRight, null, out playerIndex))
                {
                    movePower += new Vector2(moveSpeed, 0);
                    player.SpriteEffects = SpriteEffects.None;
                }

                // Face buttons only play a sound.
                if (input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.A, null, out playerIndex) ||
                    input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.B, null, out playerIndex) ||
                    input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.X, null, out playerIndex) ||
                    input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.Y, null, out playerIndex))
                {
                    AudioManager.PlaySE("resultgerogero");
                }

                // Writes code 7 into VarSystem[25]; Escape or pause below writes 2.
                if (input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.RightStick, null, out playerIndex))
                {
                    GameTaskService.VarSystem[25] = 7;
                }

                if ( input.IsNewKeyPress( Microsoft.Xna.Framework.Input.Keys.Escape, null, out playerIndex) ||
                    input.IsPauseGame( null ) )
                {
                    GameTaskService.VarSystem[25] = 2 ;
                }

                // Add, move, then decay by 0.9: holding one direction settles at 10 units of
                // movement per frame (velocity 9 after decay). Lerp then pulls the player 1% of
                // the way toward (640, 360), and Clamp keeps the position within 0..1280 by
                // 0..720.
                player.Position += movePower;
                player.Position = Vector2.Lerp(player.Position, new Vector2(GeroConstArange.Width, GeroConstArange.Height) * 0.5f, gravity);
                movePower *= 0.9f;

                player.Position = Vector2.Clamp(player.Position, new Vector2(0, 0), new Vector2(GeroConstArange.Width, GeroConstArange.Height));
            }
            #endregion
        }
        #endregion

        #region Transition
        /// <summary>
        /// Adds the elapsed seconds to EffectTransPos, so it rises by 1 per second (a 16 ms frame
        /// adds 0.016); once it reaches or passes 1 it is clamped to 1.
        /// </summary>
        protected void UpdateTrans(TimeSpan elapsedTime)
        {
            float sceneLength = (float)(elapsedTime.TotalMilliseconds / 1000);
            EffectTransPos += sceneLength;
            if (EffectTransPos >= 1.0f)
            {
                this.EffectTransPos = MathHelper.Clamp(EffectTransPos, 0.0f, 1.0f);
            }
        }
        #endregion

        #region Draw
        override public void DrawEx(SpriteBatch sb)
        {
            if (upet == null)
            {
                return;
            }

            if (enableDrawEx == false)
            {
                return;
            }

            // Both layers are drawn at the same spot at scale 0.75. The background uses its full
            // source rectangle and the fill uses rectTuna, so a full 740-wide fill shows as 555 on
            // screen.
            var pos = new Vector2(344, 634);
            sb.Draw(upet.Texture, pos, upet.SourceRectangle(keyTunaBg), Color.White, 0.0f, Vector2.Zero, tunaScale, SpriteEffects.None, 0.0f);
            sb.Draw(upet.Texture, pos, rectTuna, Color.White, 0.0f, Vector2.Zero, tunaScale, SpriteEffects.None, 0.0f);
            // After the gauge is drawn, the "GameRender" entry is replaced with the render target
            // the service returns.
            Service.SpriteSheets["GameRender"] = Service.GetRenderTrgFromSpriteSheet();
        }
        #endregion
    }

    #region Peon collition? class
    /// <summary>
    /// Decorative star that spirals inward and, on reaching the centre, restarts with a new random
    /// radius and phase, so the same 60 stars stay in play.
    /// </summary>
    class CyclonStar2
    {
        public CharacterState stat;

        private float distance;
        private TimeSpan updateTime;
        private double timeRate;
        private bool isDisposed;

        /// <summary>
        /// One Random is shared by every instance, so stars built in the same loop draw different
        /// values from a single sequence.
        /// </summary>
        private static Random rand = new Random();

        public CyclonStar2(CharacterState ch)
        {
            stat = ch;
            Initialize();
        }

        public void Initialize()
        {
            distance = (float)rand.NextDouble() * GeroConstArange.StarDistance + GeroConstArange.StarDistance2;
            // rand.Next() yields at most int.MaxValue ticks, about 214.7 s, which gives each star
            // a random starting angle.
            updateTime = new TimeSpan((long)rand.Next());
            // Turn-rate multiplier from 1 to just under 2.
            timeRate = rand.NextDouble() + 1.0;
        }

        public void Update(TimeSpan elapsedTime)
        {
            // 角度
            double theta = updateTime.TotalSeconds * 2.1 * timeRate;
            float x = (float)Math.Cos(theta) * distance;
            float y = (float)Math.Sin(theta) * distance;
            stat.Position = new Vector2(x, y) + new Vector2(GeroConstArange.Width, GeroConstArange.Height) * 0.5f;

            // The radius shrinks 0.4 per call whatever the elapsed time, so the frame rate sets
            // the inward speed; a star starting at 1000 needs 2500 calls. Math.Max makes it land
            // on exactly 0, which the test below relies on.
            distance = Math.Max(distance - 0.4f, 0);
            updateTime += elapsedTime;

            // 粒が消えたら初期化
            if (!isDisposed && (distance == 0.0f))
            {
                Initialize();
            }
        }
    }

    /// <summary>
    /// Prey that spirals inward; Update returns false when it reaches the centre while its
    /// VarStat[0] is 100 or less.
    /// </summary>
    class Upet2
    {
        // 粒子の速度(rad/s)
        public float speed = 0.1f;

        public CharacterState stat;

        private float distance;
        private TimeSpan updateTime;
        private double timeRate;
        private bool isDisposed;



        static Random rand = new Random();
        public Upet2(CharacterState ch, float spd )
        {
            stat = ch;
            speed = spd;
            Initialize();
        }

        public void Initialize()
        {
            isDisposed = false;
            // Starts 700 to 800 out, which at 0.4 per call takes 1750 to 2000 calls to reach the
            // centre.
            distance = (float)rand.NextDouble() * GeroConstArange.UpetDistance + GeroConstArange.UpetDistance2;
            updateTime = new TimeSpan((long)rand.Next());
            timeRate = rand.NextDouble() + 1.0;
            stat.CurrentCmdIdx = 0;
            // Places the sprite at its new start at once; zero elapsed time does not advance the
            // angle.
            Update(TimeSpan.Zero);
        }

        public bool Update(TimeSpan elapsedTime)
        {
            // 角度
            double theta = updateTime.TotalSeconds * speed * timeRate;
            float x = (float)Math.Cos(theta) * distance;
            float y = (float)Math.Sin(theta) * distance;
            stat.Position = new Vector2(x, y) + new Vector2(GeroConstArange.Width, GeroConstArange.Height) * 0.5f;

            distance = Math.Max(distance - 0.4f, 0);
            updateTime += elapsedTime;

            // 粒が消えたら初期化
            if (!isDisposed && (distance == 0.0f))
            {
                // At the centre, VarStat[0] above 100 restarts the prey; otherwise it plays "Hunt"
                // and returns false, which the stage treats as death.
                if (stat.VarStat[0] > 100)
                {
                    isDisposed = true;
                    Initialize();
                }
                else
                {
                    AudioManager.PlaySE("Hunt");
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Same spiral as Upet2, but the radius shrinks 0.8 per call and it always restarts at the
    /// centre; Update always returns true.
    /// </summary>
    class Chikuwa
    {
        // 粒子の速度(rad/s)
        public float speed = 0.7f;

        public CharacterState stat;

        private float distance;
        private TimeSpan updateTime;
        private double timeRate;
        private bool isDisposed;

        static Random rand = new Random();
        public Chikuwa(CharacterState ch, float spd)
        {
            stat = ch;
            speed = spd;
            Initialize();
        }

        public void Initialize()
        {
            isDisposed = false;
            distance = (float)rand.NextDouble() * GeroConstArange.UpetDistance + GeroConstArange.UpetDistance2;
            updateTime = new TimeSpan((long)rand.Next());
            timeRate = rand.NextDouble() + 1.0;
            stat.CurrentCmdIdx = 0;
            Update(TimeSpan.Zero);
        }

        public bool Update(TimeSpan elapsedTime)
        {
            // 角度
            double theta = updateTime.TotalSeconds * speed * timeRate;
            float x = (float)Math.Cos(theta) * distance;
            float y = (float)Math.Sin(theta) * distance;
            stat.Position = new Vector2(x, y) + new Vector2(GeroConstArange.Width, GeroConstArange.Height) * 0.5f;

            distance = Math.Max(distance - 0.8f, 0);
            updateTime += elapsedTime;

            // 粒が消えたら初期化
            if (!isDisposed && (distance == 0.0f))
            {
                Initialize();
            }

            return true;
        }
    }

    /// <summary>
    /// Hazard: speed is its inward step per call, while its turn rate is fixed at 0.3 times
    /// timeRate.
    /// </summary>
    class Ary
    {
        // 粒子の速度(rad/s)
        public float speed = 0.2f;

        public CharacterState stat;

        private float distance;
        private TimeSpan updateTime;
        private double timeRate;
        private bool isDisposed;



        static Random rand = new Random();
        public Ary(CharacterState ch, float spd)
        {
            stat = ch;
            // Initialize runs before speed is assigned, so its placing Update steps inward by the
            // field's 0.2 default.
            Initialize();
            speed = spd;
        }

        public void Initialize()
        {
            distance = (float)rand.NextDouble() * GeroConstArange.UpetDistance + GeroConstArange.UpetDistance2;
            updateTime = new TimeSpan((long)rand.Next());
            timeRate = rand.NextDouble() + 1.0;
            stat.CurrentCmdIdx = 0;
            Update(TimeSpan.Zero);
        }

        public void Update(TimeSpan elapsedTime)
        {
            // 角度
            double theta = updateTime.TotalSeconds * 0.3f * timeRate;
            float x = (float)Math.Cos(theta) * distance;
            float y = (float)Math.Sin(theta) * distance;
            stat.Position = new Vector2(x, y) + new Vector2(GeroConstArange.Width, GeroConstArange.Height) * 0.5f;

            // At speed 0.2, a start radius of 700 takes 3500 calls to reach the centre; each
            // level-up shortens this for hazards spawned later.
            distance =  Math.Max(distance - speed, 0);
            updateTime += elapsedTime;

            // 先端にくると攻撃判定を
            if (!isDisposed && distance <= 200)
            {
                stat.CollCmd.CheckCollision(new Rectangle(0, 0, GeroConst.Width, GeroConst.Height));
            }

            // 粒が消えたら初期化
            if (!isDisposed && (distance <= 0.0f))
            {
                Initialize();
            }
        }
    }

    /// <summary>
    /// Pickup that always starts at radius 750, turns at 0.4 times timeRate and moves 0.4 inward
    /// per call; isDisposed is public so the stage can flag it as collected.
    /// </summary>
    class TunaKan
    {
        // 粒子の速度(rad/s)
        public float speed = 0.5f;

        public CharacterState stat;

        private float distance;
        private TimeSpan updateTime;
        private double timeRate;
        public bool isDisposed;

        static Random rand = new Random();
        public TunaKan(CharacterState ch, float spd)
        {
            stat = ch;
            Initialize();
        }

        public void Initialize()
        {
            distance = 0.5f * GeroConstArange.UpetDistance + GeroConstArange.UpetDistance2;
            updateTime = new TimeSpan((long)rand.Next());
            timeRate = rand.NextDouble() + 1.0;
            stat.CurrentCmdIdx = 0;
            // Resets VarStat[0] so the stage's above-100 test does not restart the pickup again on
            // the next frame.
            stat.VarStat[0] = 0;
            Update(TimeSpan.Zero);
            // Cleared after the placing Update, so the object is live again for the next frame.
            isDisposed = false;
        }

        public void Update(TimeSpan elapsedTime)
        {
            // 角度
            double theta = updateTime.TotalSeconds * 0.4f * timeRate;
            float x = (float)Math.Cos(theta) * distance;
            float y = (float)Math.Sin(theta) * distance;
            stat.Position = new Vector2(x, y) + new Vector2(GeroConstArange.Width, GeroConstArange.Height) * 0.5f;

            distance = Math.Max(distance - 0.4f, 0);
            updateTime += elapsedTime;

            // 粒が消えたら初期化
            if (!isDisposed && (distance == 0.0f))
            {
                Initialize();
                isDisposed = false;
            }
        }
    }

    #endregion

}

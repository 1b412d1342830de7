/*
 * Runs a bonus stage in which a player-steered character dodges dumbbell objects that spiral in
 * toward the screen center while a life gauge drains. Initialize spawns the player and three enemy
 * objects through Service. Update then handles spawning, collisions, input and drift each frame,
 * and DrawEx paints the gauge from the rectangle Update last cropped. Each Dumbel wraps one
 * spawned CharacterState and moves it on its own shrinking orbit. Both ending branches add
 * Service.VarTask[7] into GameTaskService.VarSystem[3] and stop the stage logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Script;

namespace GameRuntime
{
    public static class GeroNekoConstBonus
    {
        public static int Width = 1280;
        public static int Height = 720;
        public static int StarDistance = 1000;
        public static int StarDistance2 = 0;
        public static int UpetDistance = 100;
        public static int UpetDistance2 = 700;
        public static int LayerDepthUpet = 400;
        public static int LayerDepthAry = 450;
        public static int LayerDepthGeroNeko = 1000;
        public static int GameLimitSec = 55;
        public static int NextSporn = 1000;
        public static int NextSpornAry = 2000;
        public static int MaxChikuwaAmount = 30;
        public static int MaxAryAmount = 15;
        public static float LevelUpVolume = 0.1f;
        /// <summary>
        /// Subtracted from the gauge for each frame a dumbbell overlaps the third enemy; from a
        /// full life of 1, about 100 such frames empty it.
        /// </summary>
        public static float AryDamage = 0.01f;
    }

    /// <summary>
    /// グロ猫ボーナスゲームクラス
    /// </summary>
    public class GeroNekoBonusGame : GameState
    {
        System.Collections.Generic.List<Chikuwa> chikuwas;

        System.Collections.Generic.List<Dumbel> arys;

        Vector2 movePower;

        System.Random rand = new System.Random();

        Screen.Input.InputState input = new Screen.Input.InputState();

        public System.Collections.Generic.List<CharacterState> playerBullet = new List<CharacterState>();

        CharacterState player;

        List<CharacterState> blackHole;

        CharacterState handLeft;

        CharacterState handRight;

        float petSpeed = 0.9f;

        float arySpeed = 0.9f;

        float moveSpeed = 1f;

        Vector2 nekoPos = new Vector2(640, 360);

        SpriteSheet upet;

        bool enableDrawEx;

        int geroBirn = -1;

        float gravity = 0.01f;

        Rectangle rectTuna;

        TimeSpan gameLimit;

        bool isDead;
        
        bool isTimeUp;

        string keyTuna = "N_A";

        string keyTunaBg = "N_B";

        float tunaScale = 0.75f;

        /// <summary>
        /// Gauge fill from 1 (full) to 0; reaching 0 ends the stage through the time-up branch.
        /// </summary>
        float ninjaLife = 1f;

        TimeSpan nextSporn;

        TimeSpan nextSpornAry;

        TimeSpan nextScene = new TimeSpan(0, 0, 3);
        
        int ninDamageIdx;

        public GeroNekoBonusGame() { }

        public override void Initialize(CharacterData data)
        {
            base.Initialize(data);

            enableDrawEx = true;

            ninjaLife = 1f;

            gameLimit = new TimeSpan(0, 0, GeroNekoConstBonus.GameLimitSec);

            chikuwas = new List<Chikuwa>();

            arys = new List<Dumbel>();

            nextSpornAry = new TimeSpan(0, 0,0, 0, GeroNekoConstBonus.NextSpornAry);

            int idx = GetScriptIdx("GERONEKO");
            
            // The player starts at (640,360), the center of the 1280x720 area, and its order of
            // 1000 puts it above the dumbbells, whose orders start at 451.
            player = Service.AddObject(Data, idx, 0);

            player.Order = GeroNekoConstBonus.LayerDepthGeroNeko;

            player.Position = nekoPos;

            geroBirn = GetScriptIdx("GERO_BARNIA");

            blackHole = new List<CharacterState>();

            // The order of blackHole matters: Update treats entries 0 and 1 as lethal to the
            // player, and entry 2 as the spot that drains the gauge when a dumbbell touches it.
            blackHole.Add(Service.AddObject(Data, GetScriptIdx("ENEMY1"), 0));
            
            blackHole.Add(Service.AddObject(Data, GetScriptIdx("ENEMY2"), 0));

            blackHole.Add(Service.AddObject(Data, GetScriptIdx("ENEMY3"), 0));

            int enemy1Idx = GetScriptIdx("ENEMY1");
            
            int enemy2Idx = GetScriptIdx("ENEMY2");

            // Scans all active objects, not only those just added, so when several run the ENEMY1
            // or ENEMY2 script the last one found becomes handLeft or handRight.
            for (int i = 0; i < Service.activeObjects.Count; i++)
            {
                if (enemy1Idx == Service.activeObjects[i].CurrentScriptIdx)
                {
                    handLeft = Service.activeObjects[i];
                }

                if (enemy2Idx == Service.activeObjects[i].CurrentScriptIdx)
                {
                    handRight = Service.activeObjects[i];
                }
            }
            Service.NextSceneName = "GAME_02";

            Service.activeObjects.Sort();
        }

        public override void Dispose()
        {
            base.Dispose();
            enableDrawEx = false;
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            input.Update();

            Service.VarTask[24] = -9000;

            Service.VarTask[25] = -9000;

            // Once dead, the rest of Update is skipped and only the countdown to the miss banner
            // runs.
            if (isDead)
            {
                nextScene -= gameTime.ElapsedGameTime;
                
                if (nextScene.TotalSeconds <= 0)
                {
                    enableDrawEx = false;
                    int idx = GetScriptIdx("FONT_MISSED");
                    CharacterState chara = Service.AddObject(Data, idx, 0);
                    chara.Order = 100000;

                    // Pushing the timer out to 10 min 10 s keeps this branch from adding the
                    // banner and the reward again on the following frames.
                    nextScene = new TimeSpan(0, 10, 10);
                    int rate = Service.VarTask[7];
                    GameTaskService.VarSystem[3] += rate;
                }

                return;
            }

            // Until this first live frame loads the sheet, DrawEx returns early; rectTuna starts
            // as the full gauge source, and every crop below keeps its X and Y.
            if (upet == null)
            {
                SpriteSheets.TryGetValue("Upet", out upet);
                rectTuna = upet.SourceRectangle(keyTuna);
            }

            if (isTimeUp)
            {
                return;
            }

            // Life maps to a source width: 1 gives 400 px, 0.5 gives 200 and 0 gives 0, so the
            // gauge empties from the right.
            int ninjaX = (int)MathHelper.Lerp(0, 400, ninjaLife);

            rectTuna = new Rectangle(rectTuna.X, rectTuna.Y, ninjaX, rectTuna.Height);

            // An empty gauge shows FONT_TIMEUP and sets isTimeUp, which makes every later Update
            // return before this point, so the reward is added once.
            if (ninjaLife <= 0)
            {
                enableDrawEx = false;

                int idx = GetScriptIdx("FONT_TIMEUP");

                CharacterState chara = Service.AddObject(Data, idx, 0);
                
                chara.Order = 100000;

                isTimeUp = true;
                int rate = Service.VarTask[7];
                GameTaskService.VarSystem[3] += rate;

                return;
            }

            // A dumbbell spawns every 2000 ms while the count is at most 15, so the list can reach
            // 16; the timer resets on spawn and otherwise counts down.
            if (nextSpornAry.TotalSeconds <= 0 & arys.Count <= GeroNekoConstBonus.MaxAryAmount)
            {
                nextSpornAry = new TimeSpan(0, 0, 0, 0, GeroNekoConstBonus.NextSpornAry);

                int arySrc = GetScriptIdx("ARY");

                CharacterState aryC = Service.AddObject(Data, arySrc, 0);
                
                arys.Add(new Dumbel(aryC, arySpeed));

                aryC.Order = GeroNekoConstBonus.LayerDepthAry + arys.Count;
            }
            else
            {
                nextSpornAry -= gameTime.ElapsedGameTime;
            }

            for (int i = 0; i < arys.Count; i++)
            {
                var state = arys[i].stat;
                // A dumbbell whose object reports VarStat[0] above 900 gets a fresh random orbit
                // instead of moving this frame.
                if (state.VarStat[0] > 900)
                {
                    state.VarStat[0] = 0;
                    arys[i].Initialize();
                }
                else
                {
                    arys[i].Update(gameTime.ElapsedGameTime);
                }
            }

            if (player.CheckCollision(blackHole[0]) || player.CheckCollision(blackHole[1]))
            {
                isDead = true;
            }

            for (int i = 0; i < chikuwas.Count; i++)
            {
                var chikuwasState = chikuwas[i].stat;
                chikuwasState.CheckCollision(player);
            }

            for (int i = 0; i < arys.Count; i++)
            {
                var state = arys[i].stat;
                // Death is acted on at the next Update, so the rest of this frame, including input
                // and movement, still runs.
                if (player.CheckCollision(state))
                {
                    isDead = true;
                    player.VarStat[1] = 10000;
                }
                // Damage is applied per frame of overlap, so a dumbbell that stays on the target
                // keeps draining the gauge.
                if (state.CheckCollision(blackHole[2]))
                {
                    Service.VarTask[14] = 100;
                    
                    ninjaLife -= GeroNekoConstBonus.AryDamage;
                }
            }
            // A new object is added every live frame behind the player, opposite its last
            // horizontal input: unflipped at player + (-45, 18), flipped at player + (45, 18), and
            // 100 orders below the player.
            CharacterState geroWight = Service.AddObject(Data, geroBirn, 0);
            if (player.SpriteEffects == SpriteEffects.None)
            {
                geroWight.Position = player.Position - new Vector2(30, -12) * 1.5f;
            }
            else
            {
                geroWight.Position = player.Position - new Vector2(-30, -12)* 1.5f;
            }
            geroWight.Order = player.Order - 100;

            PlayerIndex pi;

            if (input.IsKeyPress(Keys.Up, null, out pi)
                || input.IsButtonPress(Buttons.DPadUp, null, out pi) || input.IsButtonPress(Buttons.LeftThumbstickUp, null, out pi))
            {
                movePower += new Vector2(0, -moveSpeed);
            }
            if (input.IsKeyPress(Keys.Down, null, out pi) || input.IsButtonPress(Buttons.DPadDown, null, out pi)
                || input.IsButtonPress(Buttons.LeftThumbstickDown, null, out pi))
            {
                movePower += new Vector2(0, moveSpeed);
            }
            if (input.IsKeyPress(Keys.Left, null, out pi) || input.IsButtonPress(Buttons.DPadLeft, null, out pi)
                || input.IsButtonPress(Buttons.LeftThumbstickLeft, null, out pi))
            {
                movePower += new Vector2(-moveSpeed, 0);
                player.SpriteEffects = SpriteEffects.FlipHorizontally;
            }
            if (input.IsKeyPress(Keys.Right, null, out pi) || input.IsButtonPress(Buttons.DPadRight, null, out pi) || 
                input.IsButtonPress(Buttons.LeftThumbstickRight, null, out pi))
            {
                movePower += new Vector2(moveSpeed, 0);
                player.SpriteEffects = SpriteEffects.None;
            }
            if (input.IsNewButtonPress(Buttons.A, null, out pi) ||
                input.IsNewButtonPress(Buttons.B, null, out pi) ||
                input.IsNewButtonPress(Buttons.X, null, out pi) ||
                input.IsNewButtonPress(Buttons.Y, null, out pi))
            {
                AudioManager.PlaySE("resultgerogero");
            }

            // These write codes into the shared VarSystem[25]; this class does not react to them
            // itself.
            if (input.IsNewButtonPress(Buttons.RightStick, null, out pi))
            {
                GameTaskService.VarSystem[25] = 7;
            }
            if (input.IsNewKeyPress(Keys.Escape, null, out pi) || input.IsPauseGame(null))
            {
                GameTaskService.VarSystem[25] = 2;
            }

            // Order per frame: move by velocity, pull 1% of the way toward the center, decay
            // velocity, then clamp. Holding right from rest settles at 10 px per frame, since v =
            // 0.9(v + 1) gives 9 before each press adds 1; once released, the player drifts back
            // toward (640,360).
            player.Position += movePower;
            player.Position = Vector2.Lerp(player.Position, new Vector2(GeroNekoConstBonus.Width, GeroNekoConstBonus.Height) * 0.5f, gravity);

            movePower *= 0.90f;
            player.Position =
                Vector2.Clamp(player.Position, new Vector2(0, 0), new Vector2(GeroNekoConstBonus.Width, GeroNekoConstBonus.Height));
        }

        protected void UpdateTrans(TimeSpan elapsedTime)
        {
            float seconds = (float)(elapsedTime.TotalMilliseconds / 1000f);
            EffectTransPos += seconds;
            if (EffectTransPos >= 1.0f)
                EffectTransPos = MathHelper.Clamp(EffectTransPos, 0f, 1f);
        }

        /// <summary>
        /// Draws nothing until Update has loaded the sheet, and nothing after death, time-up or
        /// Dispose clears enableDrawEx.
        /// </summary>
        public override void DrawEx(SpriteBatch sb)
        {
            if (upet == null)
            {
                return;
            }
            if (!enableDrawEx)
            {
                return;
            }

            // The background bar is drawn first, then the cropped fill at the same spot and 0.75
            // scale, so a full 400 px source shows 300 px wide and the background shows where life
            // is lost.
            Vector2 tuna = new Vector2(490, 624);

            sb.Draw
               (upet.Texture, tuna, upet.SourceRectangle(keyTunaBg),
               Color.White, 0, Vector2.Zero, tunaScale, SpriteEffects.None, 0f);

            sb.Draw
               (upet.Texture, tuna, rectTuna,
               Color.White, 0, Vector2.Zero, tunaScale, SpriteEffects.None, 0f);
            
            Service.SpriteSheets["GameRender"] = Service.GetRenderTrgFromSpriteSheet();

        }

    }
    
    /// <summary>
    /// Moves one CharacterState on a spiral around the center of GeroConstArange's area. The angle
    /// grows with time, the radius shrinks by speed on each call, and a new random orbit starts
    /// when the radius reaches 0.
    /// </summary>
    class Dumbel
    {
        private static Random rand = new Random();

        public CharacterState stat;

        private float distance;

        private TimeSpan updateTime;

        private double timeRate;

        private bool isDisposed;

        public float speed = 0.6f;

        /// <summary>
        /// Initialize runs before spd is assigned, so the first positioning step shrinks the radius
        /// by the default 0.6.
        /// </summary>
        public Dumbel(CharacterState ch, float spd)
        {
            this.stat = ch;
            this.Initialize();
            this.speed = spd;
        }

        public void Initialize()
        {
            this.distance = (float)rand.NextDouble() * GeroConstArange.UpetDistance + GeroConstArange.UpetDistance2;

            // A random tick count up to int.MaxValue, about 214.7 s, gives each orbit a random
            // start angle; timeRate in [1, 2) varies its turning rate.
            this.updateTime = new TimeSpan(rand.Next());

            timeRate = rand.NextDouble() + 1d;

            stat.CurrentCmdIdx = 0;

            Update(TimeSpan.Zero);
        }

        public void Update(TimeSpan elapsedTime)
        {
            try
            {
                // The angle in radians is seconds × 0.3 × timeRate: 10 s at timeRate 1.5 gives 4.5
                // rad.
                double rad = this.updateTime.TotalSeconds * 0.3f * timeRate;

                float X = (float)Math.Cos(rad) * distance;

                float Y = (float)Math.Sin(rad) * distance;

                stat.Position = new Vector2(X, Y) + new Vector2(GeroConstArange.Width, GeroConstArange.Height) * 0.5f;

                // The radius shrinks per call, not per second: 450 at speed 0.9 reaches 0 after
                // 500 calls.
                distance = Math.Max(distance - speed, 0);

                updateTime += elapsedTime;

                // Within 200 of the center, the object's collision command is checked against the
                // full GeroConst screen rectangle on each call.
                if (!isDisposed && distance <= 200 && stat.CollCmd != null)
                {
                    stat.CollCmd.CheckCollision(new Rectangle(0, 0, GeroConst.Width, GeroConst.Height));
                }
                if (!isDisposed && distance <= 0)
                {
                    Initialize();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.InnerException);
                Console.WriteLine(e.StackTrace);
            }
        }
    }
}

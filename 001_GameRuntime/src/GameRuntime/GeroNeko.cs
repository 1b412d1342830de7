/*
 * Runs one timed round of a game scene as a scene object. Initialize spawns the orbiting stars,
 * the player and three enemies through the task service. Each Update counts down the round and
 * shortens the gauge; when time is up it ends the scene. Otherwise it spawns Upets, steers stars
 * and Upets along shrinking spirals toward the screen center and runs collisions. Unless the
 * player is dead, it also leaves a trail object and turns input into damped movement. DrawEx draws
 * the time gauge. CyclonStar and Upet hold only orbit data and write positions into their
 * CharacterState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Screen.Input;

namespace GameRuntime
{
    public class GeroNeko : GameState
    {
        const float moveSpeed = 1.0f;
        private bool enableDrawEx = false;
        private List<CyclonStar> cyclonStar;
        private List<Upet> uPets;
        private Rectangle rectTuna;

        Random rand = new Random();

        /// <summary>
        /// Velocity built up from held directions. It decays by a factor of 0.9 each update, so
        /// movement eases out after release.
        /// </summary>
        private Vector2 movePower;

        CharacterState player;

        InputState input = new InputState();

        private TimeSpan gameLimit;
        int starAmount = GeroConst.StarAmount;
        int petAmount = GeroConst.UpetAmount;

        Vector2 nekoPos = new Vector2(160, 540);

        SpriteSheet upet;

        bool isDead = false;
        /// <summary>
        /// Script index of the trail object spawned at the player each update. It stays -1 until
        /// Initialize looks it up.
        /// </summary>
        int geroBirn = -1;

        String keyTuna = "tsuna_gauge";
        String keyTunaBg = "tsuna_gaug_bg";


        /// <summary>
        /// Starts at zero, so the first Upet appears on the first Update.
        /// </summary>
        TimeSpan nextSporn;

        public List<CharacterState> playerBullet = new List<CharacterState>();

        List<CharacterState> blackHole;

        public GeroNeko()
        {
        }

        public override void Initialize(CharacterData data)
        {
            // The base call must come first. It sets Data, which GetScriptIdx reads, and the rest
            // of this method also needs Service to be set before it is called.
            base.Initialize(data);

            this.enableDrawEx = true;
            this.gameLimit = new TimeSpan(0, 0, GeroConst.GameLimitSec);
            cyclonStar = new List<CyclonStar>();
            int starlIdx = GetScriptIdx("SUIKOMISTAR");
            int uPetIdx = GetScriptIdx("GERONEKO");
            for (int i = 0; i < starAmount; i ++)
            {
                // Creates starAmount stars, and Update later loops to that same count.
                cyclonStar.Add(new CyclonStar(Service.AddObject(this.Data, starlIdx, 0)));
            }
            uPets = new List<Upet>();

            player = Service.AddObject(this.Data, uPetIdx, 0);
            player.Order = GeroConst.LayerDepthGeroNeko;
            player.Position = nekoPos;

            this.geroBirn = GetScriptIdx("GERO_BARNIA");


            blackHole = new List<CharacterState>();
            blackHole.Add(Service.AddObject(this.Data, GetScriptIdx("ENEMY1"), 0));
            blackHole.Add(Service.AddObject(this.Data, GetScriptIdx("ENEMY2"), 0));
            blackHole.Add(Service.AddObject(this.Data, GetScriptIdx("ENEMY3"), 0));


            Service.NextSceneName = "GAME_01";
            // Sorts the service's active list after the new objects are added, so CharacterState
            // entries come back in Order.
            Service.activeObjects.Sort();
        }

        public override void Dispose()
        {
            base.Dispose();
            this.enableDrawEx = false;
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();
            // Overwrites two task variables at the start of every update.
            this.Service.VarTask[24] = -9000;
            this.Service.VarTask[25] = -9000;

            // The sheet is fetched on the first update, so SpriteSheets must already hold "Upet"
            // by then.
            if (upet == null)
            {
                SpriteSheets.TryGetValue("Upet", out upet);
                rectTuna = upet.SourceRectangle(keyTuna);
            }

            // The rate is taken before this step's time is subtracted, so the gauge lags by one
            // step. For example, 30 s left of 60 gives 0.5 and a width of 370 of 740 pixels.
            float timerRate = (float)(gameLimit.TotalSeconds / GeroConst.GameLimitSec);
            gameLimit -= gameTime.ElapsedGameTime;
            // ゲージ設定
            int newWidt = (int)MathHelper.Lerp(0, 740, timerRate);
            rectTuna = new Rectangle(rectTuna.X, rectTuna.Y, newWidt, rectTuna.Height);

            // Ending the round stops the gauge drawing, sets the next scene, disposes the service
            // and skips all other work for this step.
            if (timerRate <= 0.0f)
            {
                this.enableDrawEx = false;
                Service.NextSceneName = "RESULT";
                Service.Dispose();
                return;
            }

            // The countdown runs only when no spawn happens. Once the cap is reached it keeps
            // falling below zero, so a spawn follows at once when a slot frees up.
            if (this.nextSporn.TotalSeconds <= 0 && uPets.Count < petAmount)
            {
                this.nextSporn = new TimeSpan(0, 0, 0, 0, GeroConst.NextSporn);
                // Random.Next(1, 6) returns 1 to 5, so one of "Upet01" to "Upet05" is chosen.
                int idx = GetScriptIdx(String.Format("Upet0{0}", rand.Next(1, 6)));
                CharacterState stat = Service.AddObject(this.Data, idx, 0);
                uPets.Add(new Upet(stat));
                // Each new Upet gets a higher Order than earlier ones, so later spawns draw in
                // front of them.
                stat.Order = GeroConst.LayerDepthUpet + uPets.Count;
            }
            else
            {
                nextSporn -= gameTime.ElapsedGameTime;
            }

            for (int i = 0; i < starAmount; i++)
            {
                cyclonStar[i].Update(gameTime.ElapsedGameTime);
            }

            for (int i = 0; i < uPets.Count; i ++)
            {
                CharacterState trg = uPets[i].stat;

                // The Upet's own script variable 0 controls it. Above 900 it restarts the Upet on
                // a new spiral. At 100 or less it keeps orbiting. Between those values its
                // position is left to its commands.
                if (trg.VarStat[0] > 900)
                {
                    trg.VarStat[0] = 0;
                    uPets[i].Initialize();
                }
                else if (trg.VarStat[0] <= 100)
                {
                    uPets[i].Update(gameTime.ElapsedGameTime);
                }
                if (trg.DrawCmd != null)
                {
                    // Upets on the left half of the screen are drawn mirrored, by comparing X with
                    // half of Width.
                    trg.SpriteEffects = trg.Position.X < GeroConst.Width >> 1 ? Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally : Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
                }
            }

            foreach (CharacterState bHole in blackHole)
            {
                // Touching any enemy sets isDead; nothing here clears it, so later updates keep
                // stopping at the death check.
                if (player.CheckCollision(bHole))
                {
                    isDead = true;
                }
            }


            for (int i = 0; i < uPets.Count; i++)
            {
                CharacterState pCharacter = uPets[i].stat;
                // Each Upet only raises its own hit flag, so its collision reaction runs on its
                // next Update; the return value is not used.
                pCharacter.CheckCollision(player);
            }

            if (isDead)
            {
                return;
            }

            // One trail object is added every update, 100 Order below the player, so it is drawn
            // behind the player.
            CharacterState gero = Service.AddObject(this.Data, geroBirn, 0);
            gero.Position = player.Position;
            gero.Order = player.Order - 100;

            PlayerIndex playerIndex;
            // Keyboard arrows, D-pad and left stick each count as the same direction. Held
            // directions add moveSpeed to movePower every update, so speed builds up.
            if (input.IsKeyPress(Keys.Up, null, out playerIndex) ||
                input.IsButtonPress(Buttons.DPadUp, null, out playerIndex) ||
                input.IsButtonPress(Buttons.LeftThumbstickUp, null, out playerIndex))
            {
                movePower += new Vector2(0, -moveSpeed);
            }
            if (input.IsKeyPress(Keys.Down, null, out playerIndex) ||
                input.IsButtonPress(Buttons.DPadDown, null, out playerIndex) ||
                input.IsButtonPress(Buttons.LeftThumbstickDown, null, out playerIndex))
            {
                movePower += new Vector2(0, moveSpeed);
            }
            if (input.IsKeyPress(Keys.Left, null, out playerIndex) ||
                input.IsButtonPress(Buttons.DPadLeft, null, out playerIndex) ||
                input.IsButtonPress(Buttons.LeftThumbstickLeft, null, out playerIndex))
            {
                movePower += new Vector2(-moveSpeed, 0);
                player.SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
            }
            if (input.IsKeyPress(Keys.Right, null, out playerIndex) ||
                input.IsButtonPress(Buttons.DPadRight, null, out playerIndex) ||
            input.IsButtonPress(Buttons.LeftThumbstickRight, null, out playerIndex))
            {
                movePower += new Vector2(moveSpeed, 0);
                player.SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
            }
            // A new press of any face button plays a sound effect; holding the button does not
            // repeat it.
            if (input.IsNewButtonPress(Buttons.A, null, out playerIndex) ||
                input.IsNewButtonPress(Buttons.B, null, out playerIndex) ||
                input.IsNewButtonPress(Buttons.X, null, out playerIndex) ||
                input.IsNewButtonPress(Buttons.Y, null, out playerIndex))
            {
                AudioManager.PlaySE("resultgerogero");
            }
            if (input.IsNewButtonPress(Buttons.RightStick, null, out playerIndex))
            {
                // Writes a value into a shared system variable for code outside this class to
                // read; the pause check below writes a different value into the same slot.
                GameTaskService.VarSystem[25] = 7;
            }

            if (input.IsNewKeyPress(Keys.Escape, null, out playerIndex) ||
                input.IsPauseGame(null))
            {
                GameTaskService.VarSystem[25] = 2;
            }


            // The steps run in order: add velocity, pull 1% toward the screen center, damp, then
            // clamp to the screen. Holding one direction settles at 10 pixels per update, because
            // v = 0.9 × (v + 1) is steady when v + 1 = 10.
            player.Position += movePower;
            player.Position = Vector2.Lerp(player.Position, new Vector2(GeroConst.Width, GeroConst.Height) * 0.5f, 0.01f); //ギリギリを狙いたいヽ(´ー｀)ノ
            movePower *= 0.9f;
            //player座標補正
            player.Position = Vector2.Clamp(player.Position, new Vector2(0, 0), new Vector2(GeroConst.Width, GeroConst.Height));

        }

        /// <summary>
        /// Advances EffectTransPos by elapsed seconds, so it reaches 1 after one second in total
        /// and is clamped there; unlike the base version, it does not turn off EnableEffect.
        /// </summary>
        protected void UpdateTrans(TimeSpan elapsedTime)
        {
            float rate = (float)(elapsedTime.TotalMilliseconds / 1000.0);
            this.EffectTransPos += rate;

            // エフェクトが終わってない間は値を補正する
            if (this.EffectTransPos >= 1.0f)
            {
                this.EffectTransPos = MathHelper.Clamp(this.EffectTransPos, 0.0f, 1.0f);
            }
        }
        
        public override void DrawEx(SpriteBatch sb)
        {
            if (upet == null) return;
            if (!enableDrawEx) return;
            // The gauge sits 96 pixels above the bottom edge. The full background is drawn first,
            // then the foreground cut to rectTuna's current width, so the remaining time shows as
            // a shorter bar.
            Vector2 pos = new Vector2(0, GeroConst.Height - 96);
            sb.Draw(upet.Texture, pos, upet.SourceRectangle(keyTunaBg), Color.White);
            sb.Draw(upet.Texture, pos, this.rectTuna, Color.White);
            // Replaces the "GameRender" entry with the service's current render target on every
            // draw call.
            Service.SpriteSheets["GameRender"] = Service.GetRenderTrgFromSpriteSheet();

        }
    }

    /// <summary>
    /// Moves a star along a spiral: a random start angle and radius, a fixed angular rate, and a
    /// radius that shrinks each call. When it reaches the center it restarts from new random
    /// values.
    /// </summary>
    class CyclonStar
    {
        /// <summary>
        /// A single static generator is shared by all stars, so each instance draws different
        /// values.
        /// </summary>
        static Random rand = new Random();
        public CharacterState stat;
        
        private float distance;
        private TimeSpan updateTime;
        private double timeRate;
        private bool isDisposed;

        public CyclonStar(CharacterState ch)
        {
            this.stat = ch;
            Initialize();
        }

        public void Initialize()
        {
            this.distance = (float)rand.NextDouble() * GeroConst.StarDistance + GeroConst.StarDistance2;
            // A random tick count up to int.MaxValue, about 214.7 s, gives each star a random
            // starting angle.
            this.updateTime = new TimeSpan((long)rand.Next());
            this.timeRate = rand.NextDouble() + 1.0;
        }

        public void Update(TimeSpan elapsedTime)
        {
            // The angle in radians is elapsed seconds times 0.1 times a rate from 1 up to 2. For
            // example, 100 s at rate 1.5 gives 15 radians.
            double time = (updateTime.TotalSeconds) * 0.1 * timeRate;
            float x = (float)Math.Cos(time) * distance;
            float y = (float)Math.Sin(time) * distance;

            this.stat.Position = new Vector2(x, y) + new Vector2(GeroConst.Width, GeroConst.Height) * 0.5f;
            // The radius drops 0.4 per call, not per unit of time. A 1000-pixel start reaches the
            // center after 2500 calls, and then Initialize picks a new spiral.
            distance = Math.Max(distance - 0.4f, 0);

            this.updateTime += elapsedTime;
            if (!this.isDisposed && distance == 0) Initialize();
        }
    }

    /// <summary>
    /// Works like CyclonStar, but on a 700 to 800 pixel radius. Restarting also rewinds the Upet's
    /// script.
    /// </summary>
    class Upet
    {
        static Random rand = new Random();
        public CharacterState stat;
        private float distance;
        private TimeSpan updateTime;
        private double timeRate;
        private bool isDisposed;

        public Upet(CharacterState ch)
        {
            this.stat = ch;
            Initialize();
        }

        public void Initialize()
        {
            this.distance = (float)rand.NextDouble() * GeroConst.UpetDistance + GeroConst.UpetDistance2;
            this.updateTime = new TimeSpan((long)rand.Next());
            this.timeRate = rand.NextDouble() + 1.0;
            // Resets the command index so the Upet's script starts over from its first command
            // with each new spiral.
            this.stat.CurrentCmdIdx = 0;
            // Places the Upet right away, before its next Update. This call also takes 0.4 off the
            // new radius.
            Update(TimeSpan.Zero);
        }

        public void Update(TimeSpan elapsedTime)
        {
            double time = (updateTime.TotalSeconds) * 0.1 * timeRate;
            float x = (float)Math.Cos(time) * distance;
            float y = (float)Math.Sin(time) * distance;

            this.stat.Position = new Vector2(x, y) + new Vector2(GeroConst.Width, GeroConst.Height) * 0.5f;
            distance = Math.Max(distance - 0.4f, 0);

            this.updateTime += elapsedTime;
            if (!this.isDisposed && distance == 0) Initialize();
        }
    }
}

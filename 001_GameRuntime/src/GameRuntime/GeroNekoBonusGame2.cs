/*
 * A timed bonus round in which the player character steers with keys or a gamepad while items
 * spawn from a black hole. Touching the hole or an ARY object ends the round. Initialize creates
 * the player and the hole through the service. Each later Update either counts down to the miss
 * message, or shrinks the time gauge, spawns items on two timers, tests collisions and moves the
 * player. Both ways the round can end add the DROP bonus slot into the shared score, and DrawEx
 * draws the gauge over the scene until then.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameRuntime
{
	public class GeroNekoBonusGame2 : GameState
	{
		bool enableDrawEx = false;
		Vector2 movePower = new Vector2();
		CharacterState player = null;
		List<CharacterState> blackHole = null;
		CharacterState handLeft = null;
		CharacterState handRight = null;
		Random rand = new Random();
		int chikuwaCount = 0;
		int aryCount = 0;
		int chikuwaScrIdx = 0;
		int aryScrIdx = 0;

		Screen.Input.InputState input = new Screen.Input.InputState();

		public List<CharacterState> playerBullet = new List<CharacterState>();

		SpriteSheet upet = null;

		Rectangle rectTuna = new Rectangle();
		TimeSpan gameLimit = new TimeSpan();

		float moveSpeed = 1f;
		/// <summary>
		/// Starting position of the player, applied in Initialize.
		/// </summary>
		Vector2 nekoPos = new Vector2(100f, 480f);
		int geroBirn=-1;
		bool isDead = false;
		bool isTimeUp = false;
		float gravity = 0.01f;

		string keyTuna = "tsuna_gauge";
		string keyTunaBg = "tsuna_gaug_bg";
		TimeSpan nextSporn = new TimeSpan();
		TimeSpan nextSpornAry = new TimeSpan();
		float tunaScale = 0.75f;
		/// <summary>
		/// Delay between death and the miss message, counted down in Update.
		/// </summary>
		TimeSpan nextScene=new TimeSpan(0,0,3);
		
		public override void Initialize(CharacterData data)
		{
			base.Initialize(data);
			chikuwaCount = 0;
			aryCount = 0;
			enableDrawEx = true;
			gameLimit = new TimeSpan(0, 0, GeroNekoConstBonus2.GameLimitSec);
			nextSpornAry = new TimeSpan(0, 0, 0,0,GeroNekoConstBonus2.NextSpornAry);

			int _scriptIdx = GetScriptIdx("GERONEKO");

			player = Service.AddObject(Data, _scriptIdx, 0);
			player.Order = GeroNekoConstBonus2.LayerDepthGeroNeko;
			player.Position = nekoPos;

			geroBirn = GetScriptIdx("GERO_BARNIA");

			blackHole = new List<CharacterState>();
			blackHole.Add(Service.AddObject(Data, GetScriptIdx("ENEMY2"), 0));
			int hand=GetScriptIdx("ENEMY1");

			// If several objects run the ENEMY1 script, the last one in the list is kept.
			for (int i = 0; i < Service.activeObjects.Count; i++)
			{
				if (hand == Service.activeObjects[i].CurrentScriptIdx)
				{
					handLeft=Service.activeObjects[i];
				}
			}

			chikuwaScrIdx = GetScriptIdx("Upet01");
			aryScrIdx = GetScriptIdx("ARY");

			// Read back through the NextSceneName getter when the service later switches scenes.
			Service.NextSceneName = "GAME_02";

			Service.activeObjects.Sort();
		}

		public override void Dispose()
		{
			base.Dispose();
			enableDrawEx = false;
		}

		public override void Update(GameTime gameTime)
		{
			input.Update();
			// Both slots are overwritten at the start of every frame, including frames after
			// death.
			Service.VarTask[24] = -9000;
			Service.VarTask[25] = -9000;

			if (isDead)
			{
				// After death, Update only counts down. When the three seconds run out, the miss
				// message is shown and the timer jumps to 10 minutes 10 seconds, so it does not
				// fire again soon.
				nextScene -= gameTime.ElapsedGameTime;
				if (nextScene.TotalSeconds <= 0)
				{
					enableDrawEx = false;
					int _scriptIdx = GetScriptIdx("FONT_MISSED");

					CharacterState timeup;
					timeup = Service.AddObject(Data, _scriptIdx, 0);
					timeup.Order = 100000;
					nextScene = new TimeSpan(0, 10, 10);

					int bonus = Service.VarTask[(int)BonusVar.DROP];
					GameTaskService.VarSystem[(int)SystemVar.SCORE] += bonus;
				}

				return;
			}

			
			// The sheet is looked up on the first live frame, and DrawEx draws nothing until then.
			if (upet == null) {
				SpriteSheets.TryGetValue("Upet", out upet);
				rectTuna = upet.SourceRectangle(keyTuna);
			
			}

			if (isTimeUp)
			{
				return;
			}

			// Fraction of the limit left, taken before this frame's time is subtracted. With half
			// the limit remaining it is 0.5, so the gauge is 370 of 740 pixels wide.
			float time = (float)(gameLimit.TotalSeconds / GeroNekoConstBonus2.GameLimitSec);
			gameLimit -= gameTime.ElapsedGameTime;

			int width = (int)MathHelper.Lerp(0f, 740f, time);
			rectTuna = new Rectangle(rectTuna.X, rectTuna.Y, width, rectTuna.Height);


			// Because the fraction is taken before subtracting, time-up fires on the frame after
			// the limit reaches zero. isTimeUp then stops all later updates early.
			if (time <= 0)
			{
				enableDrawEx = false;
				int _scriptIdx = GetScriptIdx("FONT_TIMEUP");

				CharacterState timeup;
				timeup = Service.AddObject(Data, _scriptIdx, 0);
				timeup.Order = 100000;
				isTimeUp = true;

				int bonus = Service.VarTask[(int)BonusVar.DROP];
				GameTaskService.VarSystem[(int)SystemVar.SCORE] += bonus;

				return;
			}

			// The timer starts at zero, so the first item appears on the first live frame.
			// rand.Next(1, 6) picks Upet01 through Upet05, and each item gets the next layer
			// order.
			if (nextSporn.TotalSeconds <= 0)
			{
				nextSporn = new TimeSpan(0, 0, 0,0,GeroNekoConstBonus2.NextSporn);
				int _scriptIdx = GetScriptIdx("Upet0" + rand.Next(1, 6));

				CharacterState chikuwa = Service.AddObject(Data, _scriptIdx, 0);
				chikuwa.Order = GeroNekoConstBonus2.LayerDepthUpet + chikuwaCount++;

				chikuwa.Position = blackHole[0].Position;

			}
			else
			{
				nextSporn -= gameTime.ElapsedGameTime;
			}


			// Initialize sets this timer to a full interval, so the first ARY waits one interval
			// before appearing at the hole.
			if (nextSpornAry.TotalSeconds <= 0)
			{
				nextSpornAry = new TimeSpan(0, 0, 0, 0, GeroNekoConstBonus2.NextSpornAry);
				int _scriptIdx = GetScriptIdx("ARY");

				CharacterState chikuwa = Service.AddObject(Data, _scriptIdx, 0);
				chikuwa.Order = GeroNekoConstBonus2.LayerDepthAry + aryCount++;
				
				chikuwa.Position= blackHole[0].Position;
			}
			else
			{
				nextSpornAry -= gameTime.ElapsedGameTime;
			}

			foreach (CharacterState _toCheck in blackHole)
			{
				if (player.CheckCollision(_toCheck))
				{
					isDead = true;
				}
			}

			// Items run their own collision against the player, while contact with an ARY ends the
			// round.
			for (int i = 0; i < Service.activeObjects.Count; i++)
			{
				CharacterState _toCheck = Service.activeObjects[i];

				// Items spawned from any of the Upet01 to Upet05 scripts are hit-tested here.
				if (_toCheck.Data.Scripts[_toCheck.CurrentScriptIdx].Name.StartsWith("Upet0", StringComparison.Ordinal))
				{
					_toCheck.CheckCollision(player);
				}
				else if (_toCheck.CurrentScriptIdx == aryScrIdx)
				{
					if (player.CheckCollision(_toCheck))
					{
						isDead = true;
						player.VarStat[1] = 10000;
					}
				}
			}

			// A new GERO_BARNIA object is added every live frame behind the player, 100 orders
			// below it. With the player at (100, 480) facing right it lands at (55, 498); flipped,
			// it lands at (145, 498).
			CharacterState birn=Service.AddObject(Data, geroBirn, 0);
			if (player.SpriteEffects == SpriteEffects.None)
			{
				birn.Position = player.Position - new Vector2(30, -12) * 1.5f;
			}
			else
			{
				birn.Position = player.Position - new Vector2(-30, -12) * 1.5f;
			}
			birn.Order = player.Order - 100;


			// Each held direction adds moveSpeed to the velocity, and left or right also sets
			// which way the sprite faces.
			if (input.IsKeyPress(Keys.Up, null, out PlayerIndex trgIndex) ||
				input.IsKeyPress(Keys.W, null, out trgIndex) ||
				input.IsButtonPress(Buttons.DPadUp, null, out trgIndex) ||
				input.IsButtonPress(Buttons.LeftThumbstickUp, null, out trgIndex))
			{
				movePower += new Vector2(0, -moveSpeed);
			}
			if (input.IsKeyPress(Keys.Down, null, out trgIndex) ||
				input.IsKeyPress(Keys.S, null, out trgIndex) ||
				input.IsButtonPress(Buttons.DPadDown, null, out trgIndex) ||
				input.IsButtonPress(Buttons.LeftThumbstickDown, null, out trgIndex))
			{
				movePower += new Vector2(0, moveSpeed);
			}
			if (input.IsKeyPress(Keys.Left, null, out trgIndex) ||
				input.IsKeyPress(Keys.A, null, out trgIndex) ||
				input.IsButtonPress(Buttons.DPadLeft, null, out trgIndex) ||
				input.IsButtonPress(Buttons.LeftThumbstickLeft, null, out trgIndex))
			{
				movePower += new Vector2(-moveSpeed, 0);
				player.SpriteEffects = SpriteEffects.FlipHorizontally;
			}
			if (input.IsKeyPress(Keys.Right, null, out trgIndex) ||
				input.IsKeyPress(Keys.D, null, out trgIndex) ||
				input.IsButtonPress(Buttons.DPadRight, null, out trgIndex) ||
				input.IsButtonPress(Buttons.LeftThumbstickRight, null, out trgIndex))
			{
				movePower += new Vector2(moveSpeed, 0);
				player.SpriteEffects = SpriteEffects.None;
			}

			// The face buttons only play a sound.
			if (input.IsNewButtonPress(Buttons.A, null, out trgIndex) ||
				input.IsNewButtonPress(Buttons.B, null, out trgIndex) ||
				input.IsNewButtonPress(Buttons.X , null, out trgIndex) ||
				input.IsNewButtonPress(Buttons.Y, null, out trgIndex))
			{ AudioManager.PlaySE("resultgerogero"); }

			// Start and Escape/pause only set the shared FRAG slot; acting on it is left to
			// whatever reads that slot.
			if (input.IsNewButtonPress(Buttons.Start, null, out PlayerIndex trgIndex2))
			{
				GameTaskService.VarSystem[(int)SystemVar.FRAG] = (int)VarFrag.GAMEOVER;
			}
			if (input.IsNewKeyPress(Keys.Escape, null, out PlayerIndex trgIndex1) ||
				input.IsPauseGame(null))
			{
				GameTaskService.VarSystem[(int)SystemVar.FRAG] = (int)VarFrag.CHANGESCENE;
				
			}
			player.Position += movePower;
			// Keeps the player within 0 to Width and 0 to Height of the bonus constants.
			player.Position = Vector2.Clamp(player.Position, Vector2.Zero,
				new Vector2(GeroNekoConstBonus2.Width, GeroNekoConstBonus2.Height));

			// Velocity decays by 10% each frame. Holding Right settles at a step of 10 pixels per
			// frame, since v = 0.9(v + 1) gives 9 after decay, plus 1 added.
			movePower *= 0.9f;
		}

		/// <summary>
		/// Adds elapsed seconds to EffectTransPos, e.g. 0.016 for a 16 ms frame, and once it
		/// reaches 1 clamps it to exactly 1.
		/// </summary>
		protected void UpdateTrans(TimeSpan elapsedTime)
		{
			float elapsedTimeS = (float)(elapsedTime.TotalMilliseconds / 1000.0);
			EffectTransPos += elapsedTimeS;

			if (EffectTransPos >= 1.0f)
			{
				EffectTransPos = MathHelper.Clamp(EffectTransPos, 0, 1);
			}
		}
		/// <summary>
		/// Draws the gauge background, then the shrinking foreground, at (344, 634) scaled by 0.75.
		/// It is skipped before the sheet loads and after the round ends.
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

			Vector2 posTuna = new Vector2(344, 634);
			sb.Draw(upet.Texture, posTuna, upet.SourceRectangle(keyTunaBg), Color.White, 0, Vector2.Zero,
				tunaScale, SpriteEffects.None, 0);
			sb.Draw(upet.Texture, posTuna, rectTuna, Color.White, 0, Vector2.Zero,
				tunaScale, SpriteEffects.None, 0);

			// Indexer assignment replaces the entry that Initialize added with Add, rebuilding it
			// from the current GameStateRender on each draw.
			Service.SpriteSheets["GameRender"] = Service.GetRenderTrgFromSpriteSheet();
		}
	}
}

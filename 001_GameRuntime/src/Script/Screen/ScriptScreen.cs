/*
 * Runs a script engine for a story scene. LoadContent initializes the engine with the script name,
 * reads the volumes from saved data, and clears flags 1 to 200 except 13. While the screen is
 * active, each update steps the engine. When the engine stops processing, flags 201 to 499 go into
 * the saved data and the screen exits, which also saves storage.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Screen;
using Screen.Input;
using GameRuntime;
using System.Globalization;

namespace Script.Screen
{
	/// <summary>
	/// 物語（ビジュアルノベル形式）を表示する画面
	/// </summary>
	public class ScriptScreen : GameScreen
	{
		protected ScriptEngine engine;
		private String scriptName;
		private bool isDirectDraw;

		/// <summary>
		/// 保存データ
		/// </summary>
		public SaveData Config { get; set; }

		/// <summary>
		/// デモ・アトラクトデモを行うかどうか
		/// </summary>
		public bool EnableDemoMode { get; set; }

		#region コンストラクタ

		public ScriptScreen() : base() { }
		public ScriptScreen(string scriptName, ScriptEngine engine) : base()
		{
			// エフェクトの時間
			this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
			// These half-second times drive TransitionPosition in the base Update for fade in and
			// fade out.
			this.TransitionOffTime = TimeSpan.FromSeconds(0.5);

			this.scriptName = scriptName;
			this.engine = engine;
		}

		#endregion

		#region イベント
		
		/// <summary>
		/// ポーズ選択時のイベント
		/// </summary>
		public event EventHandler<PlayerIndexEventArgs> PauseSelect;
		protected internal virtual void OnPauseSelect(PlayerIndexEventArgs playerIdx)
		{
			if (PauseSelect != null)
				PauseSelect(this, playerIdx);
		}

		/// <summary>
		/// 設定選択時のイベント
		/// </summary>
		public event EventHandler<PlayerIndexEventArgs> ConfigSelect;
		protected internal virtual void OnConfigSelect(PlayerIndexEventArgs playerIdx)
		{
			if (ConfigSelect != null)
				ConfigSelect(this, playerIdx);
		}

		#endregion
		
		#region イベント処理
		
		/// <summary>
		/// 画面アクセス時の初期化
		/// </summary>
		public override void LoadContent()
		{
			base.LoadContent();
			
			engine.EnableDemoMode = EnableDemoMode;
			engine.Initialize(this, scriptName);

			// セーブデータ
			Config = StrageManager.SaveData;

			// Stored values are parsed with the invariant culture and divided by 100, so "80"
			// becomes 0.8. A non-numeric value makes float.Parse throw.
			AudioManager.BgmVolume = float.Parse(Config.GetValue("conf.bgm.volume"), CultureInfo.InvariantCulture) / 100.0f;
			AudioManager.SeVolume = float.Parse(Config.GetValue("conf.se.volume"), CultureInfo.InvariantCulture) / 100.0f;

			// 起動時、通常用のスクリプトフラグをリセットする（0と13は除く）
			for (int i = 0; i <= 200; i++)
			{
				if (i == 0) continue;
				if (i == 13) continue;
				engine.Flags[i] = 0;
			}
		}

		/// <summary>
		/// ゲーム更新
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			// The engine steps only after the fade-in ends. base.Update then runs after ExitScreen
			// in the same frame, switching the state to TransitionOff so the save and exit are not
			// repeated.
			if (ScreenState == ScreenState.Active)
			{
				engine.Update(gameTime);

				// 処理終了時、フラグを保存して退場
				if (!engine.Processing)
				{
					// Each flag is stored with its index as the key, for example flag 250 under
					// "250".
					for (int i = 201; i < 500; i++) Config.SetValue(i.ToString(), engine.Flags[i].ToString());
					ExitScreen();
				}
			}

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		/// <summary>
		/// 入力ハンドラ
		/// </summary>
		/// <param name="input"></param>
		public override void HandleInput(InputState input)
		{
			if (input == null)
				return;

			engine.HandleInput(input, ControllingPlayer);
		}

		/// <summary>
		/// 画面描画
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Draw(GameTime gameTime)
		{
			// The fade amount is 1 minus TransitionPosition, so a position of 0.25 gives 0.75.
			ScreenManager.FadeBackBufferToBlack(1f - TransitionPosition);

			if (!isDirectDraw)
			{
				engine.innerDraw(gameTime);
				SpriteBatch sb = ScreenManager.SpriteBatch;
				sb.Begin();
				engine.Draw(sb, gameTime);
				sb.End();
			}
			else
				engine.innerScrMngr.Draw(gameTime);
		}

		/// <summary>
		/// 画面終了時にストレージを保存する
		/// </summary>
		public override void ExitScreen()
		{
			// Storage is saved right after the exit request, whether the screen is removed now or
			// after its fade-out.
			base.ExitScreen();
			StrageManager.SaveStrage();
		}
		#endregion
	}
}

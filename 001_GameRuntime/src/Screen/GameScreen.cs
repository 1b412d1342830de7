using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Screen.Input;

namespace Screen
{
	/// <summary>
	/// 画面（状態）の基底
	/// </summary>
	public abstract class GameScreen
	{
		#region フィールド
		// 上スタックが起動時に状態を隠蔽する場合に指定する
		bool isPopup = false;
		TimeSpan transitionOnTime = TimeSpan.Zero;
		TimeSpan transitionOffTime = TimeSpan.Zero;
		/// <summary>
		/// 1 means fully transitioned off, so a new screen fades in from transparent.
		/// TransitionAlpha is 255 - pos*255 truncated: at 0.5 that gives 127.
		/// </summary>
		float transitionPosition = 1.0f;
		ScreenState screenState = ScreenState.TransitionOn;
		bool isExiting = false;
		bool otherScreenHasFocus;
		ScreenManager screenManager;
		PlayerIndex? controllingPlayer;
		bool isSerializable = true;
		#endregion

		#region プロパティ
		/// <summary>
		/// 上スタックが起動時、内部で画面状態を隠蔽する場合に、上スタック情報で指定する
		/// 例：ポーズ画面や設定画面（情報をダイアログで行う場合）
		/// </summary>
		public bool IsPopup { get { return isPopup; } protected set { isPopup = value; } }

		/// <summary>
		/// 状態遷移秒数
		/// </summary>
		public TimeSpan TransitionOnTime { get { return transitionOnTime; } protected set { transitionOnTime = value; } }

		/// <summary>
		/// 状態遷移秒数
		/// </summary>
		public TimeSpan TransitionOffTime { get { return transitionOffTime; } protected set { transitionOffTime = value; } }

		/// <summary>
		/// 状態遷移処理までの残り秒数
		/// </summary>
		public float TransitionPosition { get { return transitionPosition; } protected set { transitionPosition = value; } }

		/// <summary>
		/// 画面のAlpha値
		/// </summary>
		public byte TransitionAlpha { get { return (byte)(255 - TransitionPosition * 255); } }
		
		/// <summary>
		/// Gets the current screen transition state.
		/// </summary>
		public ScreenState ScreenState { get { return screenState; } protected set { screenState = value; } }

		/// <summary>
		/// Gets whether or not this screen is exiting.
		/// </summary>
		public bool IsExiting { get { return isExiting; } protected internal set { isExiting = value; } }
		/// <summary>
		/// Gets whether or not this screen is active and can respond to user input.
		/// </summary>
		public bool IsActive
		{
			get
			{
				// Only a screen that is coming on or fully active, with no other screen holding
				// focus, counts as active. Hidden or fading-out screens never do.
				return !otherScreenHasFocus &&
					(screenState == ScreenState.TransitionOn ||
					 screenState == ScreenState.Active);
			}
		}
								   
		/// <summary>
		/// Gets the manager that this screen belongs to.
		/// </summary>
		public ScreenManager ScreenManager { get { return screenManager; } internal set { screenManager = value; } }

		/// <summary>
		/// コントロールプレイヤー番号
		/// （内部データ管理は0始まりだが、表示は1オリジンで行うこと）
		/// </summary>
		public PlayerIndex? ControllingPlayer { get { return controllingPlayer; } internal set { controllingPlayer = value; } }

		/// <summary>
		/// 画面共通のContentManager
		/// </summary>
		public ContentManager Content { get; set; }

		/// <summary>
		/// シリアライズ可能かどうか
		/// </summary>
		public bool IsSerializable
		{
			get { return isSerializable; }
			protected set { isSerializable = value; }
		}
		#endregion

		#region メソッド
		/// <summary>
		/// Load graphics content for the screen.
		/// </summary>
		public virtual void LoadContent()
		{
			// ScreenManager must be set before this is called.
			Game game = ScreenManager.Game;

			if (Content == null)
			{
				// A ContentManager assigned before LoadContent is kept. Only a missing one is
				// created, rooted at "Content".
				Content = new ContentManager(game.Services);
				Content.RootDirectory = "Content";
			}
		}

		/// <summary>
		/// Unload content for the screen.
		/// </summary>
		public virtual void UnloadContent()
		{
			if(Content != null)
				Content.Unload();
		}

		/// <summary>
		/// Allows the screen to run logic, such as updating the transition position.
		/// </summary>
		/// <param name="gameTime">ゲーム時間</param>
		/// <param name="otherScreenHasFocus">フォーカスを当てている画面があるかどうか</param>
		/// <param name="coveredByOtherScreen">他の画面の上に覆われているかどうか</param>
		public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			this.otherScreenHasFocus = otherScreenHasFocus;
			
			// Exiting overrides covering: it fades toward 1 using the off time. Removal and Exited
			// happen only once the fade ends.
			if (isExiting)
			{
				// 終了時
				screenState = ScreenState.TransitionOff;
				
				// スタックを取り払う
				if (!UpdateTransition(gameTime, transitionOffTime, 1))
				{
					// The screen is removed before Exited fires, so handlers run after removal.
					ScreenManager.RemoveScreen(this);
					ExitEvent();
				}
			}
			else
			{
				// A covered screen fades out but stays on the stack as Hidden, ready to fade back
				// in when uncovered.
				if (coveredByOtherScreen)
				{
					// 他のスクリーンで覆われている場合
					if (UpdateTransition(gameTime, transitionOffTime, 1))
						screenState = ScreenState.TransitionOff;
					else
						screenState = ScreenState.Hidden;
				}
				else
				{
					// 通常処理時
					if (UpdateTransition(gameTime, transitionOnTime, -1))
						screenState = ScreenState.TransitionOn;
					else
						screenState = ScreenState.Active;
				}
			}
		}

		/// <summary>
		/// Helper for updating the screen transition position.
		/// </summary>
		bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
		{
			// How much should we move by?
			float transitionDelta;

			// A zero duration completes the transition in one update. Otherwise, at 16 ms per
			// frame over 500 ms, each step is 0.032, so it finishes in 32 frames.
			if (time == TimeSpan.Zero)
				transitionDelta = 1.0f;
			else
				transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

			// Update the transition position.
			transitionPosition += transitionDelta * direction;
			
			// Did we reach the end of the transition?
			if (((direction < 0) && (transitionPosition <= 0)) ||
				((direction > 0) && (transitionPosition >= 1)))
			{
				// The last step can overshoot past 0 or 1. Clamping keeps TransitionAlpha in the
				// byte range, and false signals that the transition is finished.
				transitionPosition = MathHelper.Clamp(transitionPosition, 0f, 1f);
				return false;
			}

			// Otherwise we are still busy transitioning.
			return true;
		}

		/// <summary>
		/// 入力状態により画面ロジックを変化させる
		/// </summary>
		public virtual void HandleInput(InputState input)
		{ }

		/// <summary>
		/// 画面描画処理
		/// </summary>
		public virtual void Draw(GameTime gameTime)
		{ }

		/// <summary>
		/// 画面状態のシリアライズ
		/// </summary>
		/// <param name="stream"></param>
		public virtual void Serialize(Stream stream)
		{ }

		/// <summary>
		/// 画面状態のデシリアライズ
		/// </summary>
		/// <param name="stream"></param>
		public virtual void Deserialize(Stream stream)
		{ }

		/// <summary>
		/// アセット情報を読み込む
		/// </summary>
		public virtual void LoadAssets()
		{ }

		/// <summary>
		/// 画面の終了処理
		/// </summary>
		public virtual void ExitScreen()
		{
			// 消える処理を持たない場合、即時終了
			if (TransitionOffTime == TimeSpan.Zero)
			{
				// With no fade-out the screen leaves at once. Otherwise isExiting makes Update run
				// the fade and then remove it.
				ScreenManager.RemoveScreen(this);
				ExitEvent();
			}
			else
				isExiting = true;
		}
		/// <summary>
		/// 終了処理の完了イベント
		/// </summary>
		private void ExitEvent()
		{
			if (Exited != null)
			{
				// With no controlling player, the event reports player index 0.
				var myCtrl = ControllingPlayer;
				Exited(this, new PlayerIndexEventArgs(myCtrl != null ? myCtrl.Value : 0));
			}
		}
		#endregion
		
		#region イベント
		public EventHandler<PlayerIndexEventArgs> Exited;
		#endregion
	}
}

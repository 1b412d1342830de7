/*
 * An options menu with four entries: message speed, BGM volume, SE volume and vibration.
 * LoadContent builds the labels from values in the shared SaveData. Choosing an entry opens a
 * SelectDialog at the current setting, and that dialog's handler writes the new value back, plays
 * a sound and relabels the entry. ViewScriptEngineConfigScreen opens the screen and saves storage
 * when it exits.
 */
using System.Collections.Generic;
using System.Globalization;
using GameRuntime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Screen;
using Screen.Input;
using Screen.UI;

namespace Script.Screen
{
	/// <summary>
	/// Option menu screen
	/// </summary>
	public class ScriptEngineConfigScreen : global::Screen.MenuScreen
	{
		#region Const

		/// <summary>
		/// These are the positions of the entries in menuEntry and the SelectedIndex values handled
		/// in MenuSelected. The Add order in LoadContent must stay in step with them.
		/// </summary>
		private const int CONF_MSG_SPEED = 0;
		private const int CONF_BGM_VOL = 1;
		private const int CONF_SE_VOL = 2;
		private const int CONF_VIBRATION = 3;

		#endregion

		#region Field

		/// <summary>
		/// Used only by the static ViewScriptEngineConfigScreen, which needs it assigned
		/// beforehand.
		/// </summary>
		public static ScreenManager SCREEN_MANAGER;

		List<ListEntry> menuEntry;

		SaveData config;

		#endregion

		#region Initialize
		/// <summary>
		/// Constructor.
		/// </summary>
		public ScriptEngineConfigScreen()
		{
			// This is the shared save object, so the SetValue calls below change the same data
			// that SaveStrage later writes.
			this.config = GameRuntime.StrageManager.SaveData;
			this.menuEntry = new List<ListEntry>();
			this.Selected += MenuSelected;
		}

		/// <summary>
		/// Load graphics content for the screen.
		/// </summary>
		public override void LoadContent()
		{
			base.LoadContent();

			// メニューエントリ(メッセージスピード変更)
			string speed = string.Empty;
			// Only the stored values 0, 4, 7 and 8 have names. Any other value leaves the speed
			// text empty in the label.
			switch (config.GetValue("conf.msg.speed"))
			{
				case "0":
					speed = MessageTable.Get("Speed.Slow");
					break;
				case "4":
					speed = MessageTable.Get("Speed.Normal");
					break;
				case "7":
					speed = MessageTable.Get("Speed.Fast");
					break;
				case "8":
					speed = MessageTable.Get("Speed.Immidiate");
					break;
			}
			// The four entries share the same rectangle and colours and differ only in their text
			// and final offset vector.
			this.menuEntry.Add(new ListEntry(
				string.Format(MessageTable.Get("Config.MessageSpeed"), speed),
				ScreenManager.Font,
				new Rectangle(16, 16, 100, 30),
				UIAlignment.TopLeft,
				Vector2.Zero,
				Color.White,
				Color.Black,
				this.transmsec,
				this.transmsec,
				new Vector2(0f, 0f)));

			// メニューエントリ(BGM音量変更)
			this.menuEntry.Add(new ListEntry(
				string.Format(MessageTable.Get("Config.BgmVolume"), config.GetValue("conf.bgm.volume")),
				ScreenManager.Font,
				new Rectangle(16, 16, 100, 30),
				UIAlignment.TopLeft,
				Vector2.Zero,
				Color.White,
				Color.Black,
				this.transmsec,
				this.transmsec,
				new Vector2(0f, -60f)));

			// メニューエントリ(SE音量変更)
			this.menuEntry.Add(new ListEntry(
				string.Format(MessageTable.Get("Config.SeVolume"), config.GetValue("conf.se.volume")),
				ScreenManager.Font,
				new Rectangle(16, 16, 100, 30),
				UIAlignment.TopLeft,
				Vector2.Zero,
				Color.White,
				Color.Black,
				this.transmsec,
				this.transmsec,
				new Vector2(0f, -90f)));

			// メニューエントリ(バイブ有効/無効)
			string onoff = MessageTable.Get("Config.On");
			// Stored value "1" means off, which matches index 1 ("Config.Off") in the vibration
			// dialog.
			if (config.GetValue("conf.vibration.enable") == "1")
			{
				onoff = MessageTable.Get("Config.Off");
			}
			this.menuEntry.Add(new ListEntry(
				string.Format(MessageTable.Get("Config.Vibration"), onoff),
				ScreenManager.Font,
				new Rectangle(16, 16, 100, 30),
				UIAlignment.TopLeft,
				Vector2.Zero,
				Color.White,
				Color.Black,
				this.transmsec,
				this.transmsec,
				new Vector2(0f, -120f)));

			// メニュー
			this.menuList = new ListPanel(
				new Rectangle(440, 245, 400, 30 * menuEntry.Count + 32),
				Color.White,
				new Color(0f, 0f, 0f, 0.7f),
				this.transmsec,
				this.transmsec,
				new Vector2(0f, -50f),
				ExpandType.TopToButtom);
			// With four entries the panel is 30 * 4 + 32 = 152 pixels tall and shows all four
			// rows.
			this.menuList.ListViewSize = menuEntry.Count;
			for (int i = 0; i < menuEntry.Count; i++)
			{
				this.menuList.AddComponent(menuEntry[i]);
			}
		}
		#endregion

		#region Update and Draw

		private void MenuSelected(object sender, SelectEntryEventArgs evt)
		{
			// The selection sound plays before the entry index is checked, so it plays even for an
			// unknown index.
			GameRuntime.AudioManager.PlaySE("SELECT");
			string msgspd = config.GetValue("conf.msg.speed");

			switch (evt.SelectedIndex)
			{
				case ScriptEngineConfigScreen.CONF_MSG_SPEED:
					{
						// メッセージスピード設定
						List<string> selectMenuEntry = new List<string>();
						selectMenuEntry.Add(MessageTable.Get("Speed.Slow"));
						selectMenuEntry.Add(MessageTable.Get("Speed.Normal"));
						selectMenuEntry.Add(MessageTable.Get("Speed.Fast"));
						selectMenuEntry.Add(MessageTable.Get("Speed.Immidiate"));
						int speed = 0;
						// Inverts the storage mapping: stored 7 opens the dialog at index 2
						// (Fast). A non-numeric value throws FormatException, and any other number
						// opens the dialog at index 0.
						switch (int.Parse(msgspd, CultureInfo.InvariantCulture))
						{
							case 0:
								speed = 0;
								break;
							case 4:
								speed = 1;
								break;
							case 7:
								speed = 2;
								break;
							case 8:
								speed = 3;
								break;
						}
						SelectDialog msgSpdMenu = new SelectDialog(
							selectMenuEntry,
							new Vector2(760, 250),
							speed);
						// The dialog is pushed as its own screen, and its choice comes back
						// through MsgSpeedConfigChange.
						msgSpdMenu.Selected += MsgSpeedConfigChange;
						ScreenManager.AddScreen(msgSpdMenu, ControllingPlayer);
						break;
					}
				case ScriptEngineConfigScreen.CONF_BGM_VOL:
					{
						// BGMボリューム設定
						List<string> selectMenuEntry = new List<string>();
						selectMenuEntry.Add("  0");
						selectMenuEntry.Add(" 10");
						selectMenuEntry.Add(" 20");
						selectMenuEntry.Add(" 30");
						selectMenuEntry.Add(" 40");
						selectMenuEntry.Add(" 50");
						selectMenuEntry.Add(" 60");
						selectMenuEntry.Add(" 70");
						selectMenuEntry.Add(" 80");
						selectMenuEntry.Add(" 90");
						selectMenuEntry.Add("100");
						// The starting row is the stored volume divided by 10: "70" gives 7, the "
						// 70" row. The integer division rounds a value like "75" down to the same
						// row.
						SelectDialog bgmVolMenu = new SelectDialog(
							selectMenuEntry,
							new Vector2(760, 310),
							int.Parse(config.GetValue("conf.bgm.volume"), CultureInfo.InvariantCulture) / 10);
						bgmVolMenu.Selected += BgmVolumeConfigChange;
						bgmVolMenu.ViewSize = 1;
						ScreenManager.AddScreen(bgmVolMenu, ControllingPlayer);
						break;
					}
				case ScriptEngineConfigScreen.CONF_SE_VOL:
					{
						// SEボリューム設定
						List<string> selectMenuEntry = new List<string>();
						selectMenuEntry.Add("  0");
						selectMenuEntry.Add(" 10");
						selectMenuEntry.Add(" 20");
						selectMenuEntry.Add(" 30");
						selectMenuEntry.Add(" 40");
						selectMenuEntry.Add(" 50");
						selectMenuEntry.Add(" 60");
						selectMenuEntry.Add(" 70");
						selectMenuEntry.Add(" 80");
						selectMenuEntry.Add(" 90");
						selectMenuEntry.Add("100");
						SelectDialog seVolMenu = new SelectDialog(
							selectMenuEntry, 
							new Vector2(760, 340),
							int.Parse(config.GetValue("conf.se.volume"), CultureInfo.InvariantCulture) / 10);
						seVolMenu.Selected += SeVolumeConfigChange;
						seVolMenu.ViewSize = 1;
						ScreenManager.AddScreen(seVolMenu, ControllingPlayer);
						break;
					}
				case ScriptEngineConfigScreen.CONF_VIBRATION:
					{
						// バイブ個別設定
						List<string> selectMenuEntry = new List<string>();
						selectMenuEntry.Add(MessageTable.Get("Config.On"));
						selectMenuEntry.Add(MessageTable.Get("Config.Off"));
						// The stored flag is used directly as the row index: 0 opens at On and 1
						// at Off.
						SelectDialog vibMenu = new SelectDialog(
							selectMenuEntry,
							new Vector2(760, 370),
							int.Parse(config.GetValue("conf.vibration.enable"), CultureInfo.InvariantCulture));
						vibMenu.Selected += VibrationConfigChange;
						ScreenManager.AddScreen(vibMenu, ControllingPlayer);
						break;
					}
			}
		}

		/// <summary>
		/// Event handler for when メッセージスピード設定 menu entry is selected.
		/// </summary>
		void MsgSpeedConfigChange(object sender, SelectEntryEventArgs evt)
		{
			// 各選択結果を保存して自身に通知
			string msgSpd = string.Empty;
			// Each row maps to a stored speed: index 1 saves "4". An unexpected index saves "0"
			// and leaves the label text blank.
			int spd = 0;
			switch (evt.SelectedIndex)
			{
				case 0:
					spd = 0;
					msgSpd = MessageTable.Get("Speed.Slow");
					break;
				case 1:
					spd = 4;
					msgSpd = MessageTable.Get("Speed.Normal");
					break;
				case 2:
					spd = 7;
					msgSpd = MessageTable.Get("Speed.Fast");
					break;
				case 3:
					spd = 8;
					msgSpd = MessageTable.Get("Speed.Immidiate");
					break;
			}
			// The value is saved with the current culture's ToString but read back with
			// InvariantCulture. For a plain integer both give the same digits.
			config.SetValue("conf.msg.speed", spd.ToString());

			GameRuntime.AudioManager.PlaySE("SELECT");
			menuEntry[ScriptEngineConfigScreen.CONF_MSG_SPEED].Text =
				string.Format(MessageTable.Get("Config.MessageSpeed"), msgSpd);
		}

		/// <summary>
		/// Event handler for when BGM音量設定 menu entry is selected.
		/// </summary>
		void BgmVolumeConfigChange(object sender, SelectEntryEventArgs evt)
		{
			// 各選択結果を保存して自身に通知
			float vol = evt.SelectedIndex * 10;
			// Row 3 gives vol 30, which is saved as "30" and sets BgmVolume to 0.3. Reopening the
			// dialog then gives 30 / 10 = 3, the same row.
			config.SetValue("conf.bgm.volume", vol.ToString());

			// 現在のBGM音量を変更し、選択されたBGMを再生
			GameRuntime.AudioManager.BgmVolume = vol / 100;
			// Music is started after the new volume is set, so the player hears the chosen level.
			GameRuntime.AudioManager.PlayMusic("SELECT");
			menuEntry[ScriptEngineConfigScreen.CONF_BGM_VOL].Text =
				string.Format(MessageTable.Get("Config.BgmVolume"), config.GetValue("conf.bgm.volume"));
		}

		/// <summary>
		/// Event handler for when SE音量設定 menu entry is selected.
		/// </summary>
		void SeVolumeConfigChange(object sender, SelectEntryEventArgs evt)
		{
			// 各選択結果を保存して自身に通知
			float vol = evt.SelectedIndex * 10;
			// Same mapping as the BGM dialog: row 10 saves "100" and sets SeVolume to 1.0.
			config.SetValue("conf.se.volume", vol.ToString());

			// 現在のSE音量を変更し、選択されたSEを再生
			GameRuntime.AudioManager.SeVolume = vol / 100;
			// The sound plays after SeVolume is updated, so it previews the new level.
			GameRuntime.AudioManager.PlaySE("SELECT");
			menuEntry[ScriptEngineConfigScreen.CONF_SE_VOL].Text =
				string.Format(MessageTable.Get("Config.SeVolume"), config.GetValue("conf.se.volume"));
		}

		/// <summary>
		/// Event handler for when バイブ設定 menu entry is selected.
		/// </summary>
		void VibrationConfigChange(object sender, SelectEntryEventArgs evt)
		{
			// 各選択結果を保存して自身に通知
			config.SetValue("conf.vibration.enable", evt.SelectedIndex.ToString());

			// 選択されたSEを再生
			GameRuntime.AudioManager.PlaySE("SELECT");
			// The label is rebuilt from the value just saved, so "1" shows Off, as in LoadContent.
			string onoff = MessageTable.Get("Config.On");
			if (config.GetValue("conf.vibration.enable") == "1")
			{
				onoff = MessageTable.Get("Config.Off");
			}
			menuEntry[ScriptEngineConfigScreen.CONF_VIBRATION].Text =
				string.Format(MessageTable.Get("Config.Vibration"), onoff);
		}

		/// <summary>
		/// Draws the screen.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			// The fade amount is 0.5 minus TransitionPosition: a fully shown screen (0) gets 0.5,
			// and halfway through its transition (0.5) gets 0.
			ScreenManager.FadeBackBufferToBlack(1 - (TransitionPosition + 0.5f));
			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			spriteBatch.Begin();
			// menuList is only built in LoadContent, and this check keeps a draw that comes
			// earlier from throwing.
			if (menuList != null)
			{
				menuList.Draw(spriteBatch);
			}
			spriteBatch.End();

			base.Draw(gameTime);
		}

		#endregion

		#region Get config screen method

		/// <summary>
		/// Builds a fresh screen and hooks its exit to a save. It adds the screen for the shared
		/// manager's current controlling player, so SCREEN_MANAGER must be set first.
		/// </summary>
		public static GameScreen ViewScriptEngineConfigScreen(SaveData config)
		{
			GameScreen cfgScreen = new ScriptEngineConfigScreen();
			cfgScreen.Exited += ScriptEnginConfigExited;
			SCREEN_MANAGER.AddScreen(cfgScreen, SCREEN_MANAGER.ControllingPlayer);
			return cfgScreen;
		}

		/// <summary>
		/// コンフィグ画面を閉じたらセーブデータを保存する
		/// </summary>
		static void ScriptEnginConfigExited(object sender, PlayerIndexEventArgs evt)
		{
			// Settings changed by the dialog handlers are written to storage in one call here,
			// when the screen exits.
			GameRuntime.StrageManager.SaveStrage();
		}

		#endregion
	}
}

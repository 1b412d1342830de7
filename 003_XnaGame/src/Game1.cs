/*
 * Shows a title image first and only then loads the rest of the game's resources, so the screen is
 * not blank during the slow load. LoadContent loads just the title texture. The first Draw shows
 * it and sets isLoading, and the next Update calls LoadContent2 once. LoadContent2 reads every
 * .prj script project, then loads Default.prj's characters, sprite sheets, fonts and audio into
 * dictionaries shared by GamePlayer's system task and main game task. After that, Update and Draw
 * only call the base methods, so the registered GamePlayer component runs the game. ProjectData is
 * the XML-deserialized list of content entries for each category.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using GameRuntime;
using Screen.Input;
using System.Xml.Serialization;

namespace XnaGame
{
	/// <summary>
	/// アプリケーション クラス。
	/// </summary>
	public class Game1 : Microsoft.Xna.Framework.Game
	{
		protected static System.Random rand = new System.Random();
		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;
		GamePlayer gamePlayer;
		InputState input;
		ProjectData prjData;

		static string key1 = "CREDIT";
		static string key2 = "PAGE_CHECK";

		/// <summary>
		/// Holds project paths with the "Application/" prefix removed, so they open through
		/// TitleContainer like "Content/Default.prj".
		/// </summary>
		List<string> prjList = new List<string>();

		Texture2D title_wakai;
		Vector2 title_wakai_pos;
		Vector2 title_wakai_org;
		float title_wakai_scale = 2.5f;
		/// <summary>
		/// isLoading is set by Draw after the title is shown, and isLoaded is set after
		/// LoadContent2 finishes. Together they make LoadContent2 run exactly once.
		/// </summary>
		bool isLoading;
		bool isLoaded;

		Texture2D tex;
		Rectangle rect;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public Game1() : base()
		{
			graphics = new GraphicsDeviceManager( this );
			
			// GraphicsDeviceManager, GraphicsDevice の初期化
			graphics.PreferredBackBufferWidth = 960;
			graphics.PreferredBackBufferHeight = 544;
			// 10,000,000 ticks per second divided by 60 gives 166,666 ticks, about 16.67 ms per
			// frame.
			TargetElapsedTime = TimeSpan.FromTicks(10000000L/60); // 60Hz

			IsMouseVisible = true;
			Content.RootDirectory = "Content";
		}

		/// <summary> 
		/// リソースなどの初期化（非グラフィック）。
		/// </summary>
		protected override void Initialize()
		{
			// 内部で LoadContent() を呼び出す
			base.Initialize();
		}

		/// <summary>
		/// グラフィック リソースをロードする
		/// </summary>
		protected override void LoadContent()
		{
			// 描画クラスの初期化
			spriteBatch = new SpriteBatch( GraphicsDevice );
			title_wakai = Content.Load<Texture2D>("title_wakai");
			// This is the screen centre: 960x544 gives (480, 272).
			title_wakai_pos = new Vector2(graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight) / 2.0f;
			// The origin is the texture centre, so at scale 2.5 the title grows around the screen
			// centre instead of from its top-left corner.
			title_wakai_org = new Vector2(title_wakai.Width, title_wakai.Height) / 2;
		}

		/// <summary>
		/// グラフィック リソースをロードする
		/// </summary>
		void LoadContent2()
		{
			// 音の管理クラスの初期化
			AudioManager.InitializeAudio(Content);

			// GamePlayer クラス
			gamePlayer = new GamePlayer(this);
			// As a component, the player is updated and drawn through base.Update and base.Draw.
			// It only exists after loading.
			Components.Add(gamePlayer);

			// キー関連の状態を取得するクラス
			input = new InputState();

			string[] prjFiles = System.IO.Directory.GetFiles("Application/Content/Script/", "*.prj");
			

			// プロジェクトファイル
			foreach(string s in prjFiles)
			{
				// For example, "Application/Content/Script/A.prj" becomes "Content/Script/A.prj".
				prjList.Add(s.Replace("Application/", ""));
			}

			ProjectData tmpData;
			List<string> Plist;
			foreach(string s in prjList)
			{
				tmpData = ProjectData.LoadFile(s);
				Plist = new List<string>();
				foreach(ContentMapping cp in tmpData.SpriteList)
				{
					Plist.Add(cp.ContentName);
				}

				// The key is the bare file name, for example "A". Both tasks get the same Plist
				// instance, and Add throws if the key already exists.
				gamePlayer.SystemTask.LoadSpriteList.Add(System.IO.Path.GetFileNameWithoutExtension(s), Plist);
				gamePlayer.GameTaskMain.LoadSpriteList.Add(System.IO.Path.GetFileNameWithoutExtension(s), Plist);
			}


			// デフォルトのプロジェクトファイルを読み込む
			prjData = ProjectData.LoadFile("Content/Default.prj");

			//キャラクタースクリプトファイルの読み込み
			CharacterData cdTmp;
			foreach(ContentMapping cp in prjData.CharacterList)
			{
				cdTmp = GamePlayer.LoadCharactorScriptFile(cp.FilePath);
				cdTmp.Initialize();		// テクスチャ設定のみここで実施
				// Both tasks share the same CharacterData object. A repeated ContentName makes Add
				// throw.
				gamePlayer.SystemTask.Animations.Add(cp.ContentName, cdTmp);
				gamePlayer.GameTaskMain.Animations.Add(cp.ContentName, cdTmp);
			}

			// スプライトテクスチャなどの読み込み
			Dictionary<string, SpriteSheet> ssTmp = new Dictionary<string, SpriteSheet>();
			foreach(ContentMapping cp in prjData.SpriteList)
			{
				// The sheet is loaded by its ContentName, not by its FilePath.
				ssTmp.Add(cp.ContentName, Content.Load<SpriteSheet>(cp.ContentName));
			}

			// Both tasks receive the same dictionary instance, so a change made through one task
			// is seen by the other.
			gamePlayer.SystemTask.SpriteSheets = ssTmp;
			gamePlayer.GameTaskMain.SpriteSheets = ssTmp;

			// スプライトフォントの読み込み
			Dictionary<string, SpriteFont> fontTmp = new Dictionary<string, SpriteFont>();
			foreach(ContentMapping cp in prjData.SpriteFont)
			{
				fontTmp.Add(cp.ContentName, Content.Load<SpriteFont>(cp.ContentName));
			}

			gamePlayer.SystemTask.Fonts = fontTmp;
			gamePlayer.GameTaskMain.Fonts = fontTmp;
			foreach(ContentMapping cp in prjData.SeList)
			{
				// The asset is loaded from "Audio/<name>" and registered under the bare name.
				AudioManager.LoadSound("Audio/"+cp.ContentName, cp.ContentName);	// SE
			}
			foreach(ContentMapping cp in prjData.BgmList)
			{
				AudioManager.LoadSong("Audio/"+cp.ContentName, cp.ContentName);			// BGM
			}

			// ここまで来れば、データのロードとトランスレータの初期化は完了なので、
			// デフォルトのScriptを実行する。
			CharacterState cs = new CharacterState(gamePlayer.SystemTask.Animations["STORY"]);
			gamePlayer.SystemTask.NextSceneName = "STORY";	//プロジェクト制作途中はここを変更してもらえればとりあえず開始位置が変わります。
			cs = new CharacterState(gamePlayer.GameTaskMain.Animations["SCR_GAME_00"]);
			gamePlayer.GameTaskMain.NextSceneName = "SCR_GAME_00";	//プロジェクト制作途中はここを変更してもらえればとりあえず開始位置が変わります。
			gamePlayer.GameTaskMain.IsPlaying = false;
			// The saved score is stored in shared variable slot 4.
			GameTaskService.VarSystem[4] = GamePlayer.LoadScore();
			
		}



		/// <summary> 
		/// グラフィック リソースのアンロード
		/// </summary>
		protected override void UnloadContent()
		{
			Content.Unload();
		}

		/// <summary>
		/// ゲームのロジックを実行
		/// </summary>
		/// <param name="gameTime">ゲームの実時間</param>
		protected override void Update(GameTime gameTime)
		{
			// The base call comes first, so components keep updating once loading has completed.
			base.Update( gameTime );

			if(isLoaded)
			{
				return;
			}

			// タイトルを一度描画してから残りのリソースを読み込む
			if(isLoading)
			{
				// Draw sets isLoading once it has shown the title, so the slow resource load runs
				// on the Update after the first Draw.
				isLoading = false;
				// Loading blocks this Update, and no Draw runs until it returns, so the title
				// frame stays on screen the whole time.
				LoadContent2();
				isLoaded = true;
			}

		}

		/// <summary>
		/// シーンの描画
		/// </summary>
		/// <param name="gameTime">ゲームの実時間</param>
		protected override void Draw(GameTime gameTime)
		{

			GraphicsDevice.Clear( Microsoft.Xna.Framework.Color.Black );

			base.Draw(gameTime);

			if(isLoaded)
			{
				return;
			}
			
			spriteBatch.Begin();
			spriteBatch.Draw(title_wakai, title_wakai_pos, null, Microsoft.Xna.Framework.Color.White, 0, title_wakai_org, title_wakai_scale, SpriteEffects.None, 0);
			spriteBatch.End();
			// The flag is set only after the title has been submitted, so loading never starts
			// before the first title frame.
			isLoading = true;

		}

	}

	public class ProjectData
	{
		/// <summary>
		/// Each list element is read as a ContentMapping element.
		/// </summary>
		[XmlArrayItem(Type = typeof(ContentMapping))]
		public List<ContentMapping> CharacterList
		{
			get;
			set;
		}

		[XmlArrayItem(Type = typeof(ContentMapping))]
		public List<ContentMapping> SpriteList
		{
			get;
			set;
		}

		[XmlArrayItem(Type = typeof(ContentMapping))]
		public List<ContentMapping> SpriteFont
		{
			get;
			set;
		}

		[XmlArrayItem(Type = typeof(ContentMapping))]
		public List<ContentMapping> SeList
		{
			get;
			set;
		}

		[XmlArrayItem(Type = typeof(ContentMapping))]
		public List<ContentMapping> BgmList
		{
			get;
			set;
		}
		
		/// <summary>
		/// The lists start empty, so a category missing from the XML gives an empty list rather
		/// than null.
		/// </summary>
		public ProjectData()
		{
			CharacterList = new List<ContentMapping>();
			SpriteList = new List<ContentMapping>();
			SpriteFont = new List<ContentMapping>();

			SeList = new List<ContentMapping>();
			BgmList = new List<ContentMapping>();
		}

		public static ProjectData LoadFile(string fileName)
		{
			ProjectData result = null;
			// The path is resolved relative to the title's location, and the using block disposes
			// the stream even when deserialization throws.
			using(Stream src = TitleContainer.OpenStream(fileName))
			{
                XmlSerializer serializer = new XmlSerializer(typeof(ProjectData));
                result = (ProjectData)serializer.Deserialize(src);
			}

			return result;
		}
	}
}

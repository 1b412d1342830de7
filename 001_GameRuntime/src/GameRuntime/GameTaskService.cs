/*
 * Runs one scene of script-driven characters. Update advances and hit-tests a sorted snapshot of
 * the active objects. It drops any object that leaves the play region or is flagged for disposal,
 * and it switches scenes once the list empties or Dispose is called. Draw and DrawCollision walk
 * that same snapshot, so they show what the last Update processed. Shared integer slots live in a
 * static array seen by every instance, and per-scene slots live in VarTask. Initialize must run
 * before sprite sheets can load, and AddObject connects each object to this service and its shared
 * resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using System.ComponentModel;
using Microsoft.Xna.Framework.Storage;
using Screen.Input;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;

namespace GameRuntime
{
	public class GameTaskService
	{
		/// <summary>
		/// Sizes both the static system array and each VarTask array, so every enum index used with
		/// them must stay below 26.
		/// </summary>
		public const int VAR_COUNT = 26;
		/// <summary>
		/// システム全体で利用する変数
		/// </summary>
		static int[] varSystem = new int[VAR_COUNT];

		/// <summary>
		/// システム全体で利用する変数の参照
		/// </summary>
		public static int[] VarSystem
		{
			get { return GameTaskService.varSystem; }
		}
		public int[] VarTask { get; set; }
		public System.Collections.Generic.List<CharacterState> activeObjects;
		public System.Collections.Generic.List<CharacterState> objectsToUpdate;

		public ContentManager Content { get; set; }
		public Dictionary<string, SpriteSheet> SpriteSheets { get; set; }
		public Dictionary<string, SpriteFont> Fonts { get; set; }
		public Dictionary<string, CharacterData> Animations { get; set; }

		private bool isPlaying;
		public bool IsPlaying { get { return isPlaying; } set { isPlaying = value; } }
		public int ObjectCount { get { return this.activeObjects.Count; } }

		public Rectangle PlayRegion { get; set; }

		private string nextSceneName = string.Empty;

		static bool isTrial = false;
		public string NextSceneName
		{
			// A non-Japanese build reads scene names with an "ENG_" prefix. An empty name stays
			// empty, so the IsNullOrEmpty check in Update sees that no scene is asked for.
			get { return IsJapanase || string.IsNullOrEmpty(nextSceneName) ? nextSceneName : "ENG_" + nextSceneName; }
			set { nextSceneName = value; }
		}
		ContentManager content;

		public GraphicsDevice GraphicsDevice { get; set; }

		public RenderTarget2D RenderTarget { get; set; }

		public RenderTarget2D GameStateRender { get; set; }


		public GameState GameState { get; set; }

		Screen.Input.InputState input = new Screen.Input.InputState();

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string name)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		public Dictionary<string, List<string>> LoadSpriteList { get; set; }

		public static bool IsJapanase {get;set;}

		/// <summary>
		/// The value lives in the shared system slot, not in isTrial, so writing that slot directly
		/// also changes what this getter returns.
		/// </summary>
		public static bool IsTrial { get{
			return VarSystem[(int)SystemVar.ISTRIAL] == 1 ? true : false; }
			set { isTrial = value;
				if (isTrial)
				{ VarSystem[(int)SystemVar.ISTRIAL] = 1; }
				else
				{ VarSystem[(int)SystemVar.ISTRIAL] = 0; }
			}
		}

		public GameTaskService()
		{
			// Objects are flagged for disposal once their position leaves this area, which spans x
			// from -2000 up to but not including 3280, and y from -2000 up to but not including
			// 2720.
			PlayRegion = new Rectangle(-2000, -2000, 5280, 4720);
			SpriteSheets = new Dictionary<string, SpriteSheet>();
			Animations = new Dictionary<string, CharacterData>();
			Fonts = new Dictionary<string, SpriteFont>();

			this.activeObjects = new List<CharacterState>();
			this.objectsToUpdate = new List<CharacterState>();
			LoadSpriteList = new Dictionary<string, List<string>>();
			IsPlaying = true;

			VarTask = new int[VAR_COUNT];
		}


		public void Initialize(Game game,bool isUseRenderTrg)
		{
			content = new ContentManager(game.Services ,"Content");
			NextSceneName = string.Empty;

			GraphicsDevice = game.GraphicsDevice;
			if (isUseRenderTrg)
			{
				// GameStateRender must exist before the next line, because the sprite sheet built
				// there takes its size from it. Dictionary.Add throws if "GameRender" is already
				// present, so a second call with true fails.
				GameStateRender = new RenderTarget2D(GraphicsDevice, GeroConst.Width, GeroConst.Height, false, SurfaceFormat.Color, DepthFormat.None);
	 			SpriteSheets.Add("GameRender",GetRenderTrgFromSpriteSheet());
			}
		}

		int x;
		int y;
		bool isClicked = false;
		/// <summary>
		/// Only stores the click. The next Update copies it into VarTask, hit-tests every object at
		/// that point and then clears the flag, so each click counts for one Update.
		/// </summary>
		public void UpdateMouseClick(int mx, int my)
		{
			x = mx;
			y = my;
			isClicked = true;
		}

		public void Update(GameTime gameTime)
		{
			// Written before the IsPlaying check, so the count stays current even while play is
			// stopped.
			VarTask[(int)MouseVarTask.CHARCOUNT] = this.activeObjects.Count;

			if (!IsPlaying)
				return;

			input.Update();

			if (isClicked)
			{
				VarTask[(int)MouseVarTask.MOUSE_X] = x;
				VarTask[(int)MouseVarTask.MOUSE_Y] = y;
			}
			// Counts consecutive frames the pause input is held, e.g. 3 after three held frames,
			// and resets to 0 on the first frame it is released.
			if (input.IsPauseGame(null))
			{
				VarTask[(int)MouseVarTask.CUR_KEY_PUSH]++;
			}
			else
			{
				VarTask[(int)MouseVarTask.CUR_KEY_PUSH] = 0;
			}

			this.activeObjects.Sort();
			// Iterating a copy lets objects be removed from activeObjects inside the loop without
			// breaking the enumeration.
			this.objectsToUpdate.Clear();
			foreach (CharacterState state in this.activeObjects)
				objectsToUpdate.Add(state);

			foreach (CharacterState state in this.objectsToUpdate)
			{
				// ゲーム進行
				state.Update(gameTime);

				if (isClicked)
				{
					state.CheckCollision(x, y);
				}

				// プレイ領域の更新
				if (!this.PlayRegion.Contains((int)state.Position.X, (int)state.Position.Y))
					state.IsDisposing = true;

				// 削除フラグ
				if (state.IsDisposing)
				{
					this.activeObjects.Remove(state);
					state.Dispose();
				}
			}

			// 次のステート生成
			if (this.activeObjects.Count == 0 && this.objectsToUpdate.Count == 0)
			{
				Dispose();
			}

			if (isDisposing)
			{
				isDisposing = false;

				this.activeObjects.Clear();

				if (!String.IsNullOrEmpty(NextSceneName))
				{
					// The lookup goes through the NextSceneName getter, so in a non-Japanese build
					// the Animations key must carry the "ENG_" prefix.
					System.GC.Collect();
					CharacterData nextScene;
					if (!this.Animations.TryGetValue(NextSceneName, out nextScene))
						this.IsPlaying = false;

					CharacterState nextChara = new CharacterState(nextScene);
					this.AddObject(nextChara);
					NextSceneName = string.Empty;
				}
			}
			isClicked = false;
		}

		public void Draw(SpriteBatch sb)
		{
			for (int i = 0; i < this.objectsToUpdate.Count; i++)
			{
				CharacterState state = objectsToUpdate[i];
				state.Draw(sb, 0);
			}
		}
		public void DrawCollision(PrimitiveBatch pb)
		{
			for (int i = 0; i < this.objectsToUpdate.Count; i++)
			{
				CharacterState state = objectsToUpdate[i];
				state.DrawCollision(pb);
			}
		}

		bool isDisposing = false;
		public void Dispose()
		{
			isDisposing = true;
		}

		public bool nextFlg = false;

		public void InitTask()
		{
		}


		/// <summary>
		/// Builds a one-frame sheet whose single rectangle, named "dummy" at index 0, covers all of
		/// GameStateRender. The texture assigned last, and so kept, is GameStateRender.
		/// </summary>
		public SpriteSheet GetRenderTrgFromSpriteSheet()
		{
			SpriteSheet sprShe = new SpriteSheet();
			
			sprShe.texture = this.RenderTarget;

			sprShe.spriteRectangles = new List<Rectangle>();
			sprShe.spriteRectangles.Add(new Rectangle(0, 0, this.GameStateRender.Width, this.GameStateRender.Height));

			sprShe.spriteNames = new Dictionary<string, int>();
			sprShe.spriteNames.Add("dummy", 0);

			sprShe.texture = this.GameStateRender;

			return sprShe;
		}

		public void UnloadContent()
		{
			// Skipped before Initialize. Otherwise the "GameRender" entry is dropped along with
			// the loaded sheets.
			if (content != null)
			{
				SpriteSheets.Clear();

				content.Unload();
			}
		}

		/// <summary>
		/// Each name serves as both dictionary key and asset name, and listeners are told once,
		/// after every sheet has loaded. A name already loaded makes Dictionary.Add throw.
		/// </summary>
		public void LoadSpriteSheets(List<string> trg)
		{
			foreach (string keyName in trg)
				this.LoadSpriteSheet(keyName, keyName);

			OnPropertyChanged("SpriteSheet");
		}
		
		public void LoadSpriteSheet(string key, string name)
		{
			// Returns silently while Initialize has not yet created the content manager.
			if (content == null)
				return;

			this.SpriteSheets.Add(key, content.Load<SpriteSheet>(name));
		}

		public void LoadSpriteFont(string key, string name)
		{
		}

		public void LoadObjectData(string key, string name)
		{
		}

		public void PlayBgm(string key)
		{
			AudioManager.PlayMusic(key);
		}

		public void PlaySe(string key)
		{
			AudioManager.PlaySE(key);
		}

		/// <summary>
		/// A null argument is ignored. When several GameState objects are added, the last one
		/// becomes the service's GameState.
		/// </summary>
		public void AddObject(CharacterState stat)
		{
			if (stat == null)
				return;

			stat.Service = this;
			stat.SpriteSheets = this.SpriteSheets;
			stat.SpriteFonts = this.Fonts;
			if (stat is GameState)
				this.GameState = (GameState)stat;

			this.activeObjects.Add(stat);
		}

		public void RemoveObject(CharacterState stat)
		{
			if (stat == null)
				return;

			stat.Service = null;
			stat.IsDisposing = true;

			this.activeObjects.Remove(stat);

			// Same end-of-scene rule as in Update. Setting nextFlg beforehand makes any removal
			// dispose every object and end the scene.
			if (this.activeObjects.Count == 0 && this.objectsToUpdate.Count == 0)
			{
				this.Dispose();
			}

			if (nextFlg)
			{
				nextFlg = false;
				this.ClearObjects();
				this.Dispose();
			}
		}

		public void ClearObjects()
		{
			foreach (CharacterState entity in this.activeObjects)
				entity.Dispose();
			// A new list replaces the old one instead of clearing it, so code holding the earlier
			// list reference keeps its disposed entries.
			this.activeObjects = new List<CharacterState>();
		}

		/// <summary>
		/// キャラを呼びだすときは
		/// これを使おう。
		/// 必要な情報を与えて自動で呼びだし。
		/// </summary>
		/// <param name="data"></param>
		/// <param name="ScriptIdx"></param>
		/// <param name="CmdIdx"></param>
		/// <returns></returns>
		public CharacterState AddObject(CharacterData data, int ScriptIdx, int CmdIdx)
		{
			// The script and command positions are set before the state is registered, and the
			// state is returned so the caller can set its Order and Position.
			CharacterState state = new CharacterState(data);
			state.CurrentScriptIdx = ScriptIdx;
			state.CurrentCmdIdx = CmdIdx;
			this.AddObject(state);

			return state;
		}
	}
}

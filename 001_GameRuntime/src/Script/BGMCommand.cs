using System;

namespace Script
{
	/// <summary>
	/// Script Command:BGM
	/// </summary>
	public class BGMCommand : ScriptCommand
	{
		/// <summary>
		/// BGMのキー名
		/// </summary>
		private string bgmKey = string.Empty;

		/// <summary>
		/// Constructor
		/// </summary>
		public BGMCommand(IEngine engine, string[] command)
			: base(engine, command)
		{
			try
			{
				// A command with no second token throws IndexOutOfRangeException. It is then
				// reported and runs with an empty key and no transition time.
				this.bgmKey = command[1];
			}
			catch (Exception e)
			{
				ShowScriptError();
				Console.WriteLine(e);
				this.bgmKey = string.Empty;
				this.TransitionOnTime = TimeSpan.Zero;
			}
		}

		/// <summary>
		/// Allows the screen to run logic, such as updating the transition position. 
		/// Unlike HandleInput, this method is called regardless of whether the screen 
		/// is active, hidden, or in the middle of a transition.
		/// </summary>
		public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
		{
			// BGMを再生して削除
			this.Engine.PlayBgm(this.bgmKey);
			// PlayBgm and Erase run in the same update, and an empty key is still passed to
			// PlayBgm.
			this.Erase();
			base.Update(gameTime);
		}
	}
}

/*
 * Creates one Game1, then calls its Run method repeatedly while the flag stays true, checking
 * PlayStation system events before each call.
 */
using System;

namespace XnaGame
{
	public class AppMain
	{
		static Game1 game = null;
		private static bool welneriaFennerelIsLame = true;

		public static void Main(string[] args)
		{
			game = new Game1();

			while(welneriaFennerelIsLame)
			{
				Sce.PlayStation.Core.Environment.SystemEvents.CheckEvents();
				game.Run();
			}
		}


	}
}

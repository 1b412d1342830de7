using System;

namespace Script
{
	/// <summary>
	/// Word:スクリーン追加の時起こるイベントの引数用（画面クラス名）
	/// </summary>
	public class ScriptAddScreenEventArgs : EventArgs
	{
		/// <summary>
		/// Both values are set only in the constructor and are exposed read-only.
		/// </summary>
		private string screenName;
		private string param;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ScriptAddScreenEventArgs(string screenName)
			:this(screenName, string.Empty) { }

		/// <summary>
		/// Constructor.
		/// </summary>
		public ScriptAddScreenEventArgs(string screenName, string param)
		{
			this.screenName = screenName;
			this.param = param;
		}

		/// <summary>
		/// 追加する画面クラス名
		/// </summary>
		public string ScreenClassName { get { return this.screenName; } }

		/// <summary>
		/// 追加する画面に受け渡すパラメータ
		/// </summary>
		public string Param { get { return this.param; } }
	}
}

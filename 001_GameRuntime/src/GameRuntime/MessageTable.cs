using System.Collections.Generic;
using System.Globalization;

namespace GameRuntime
{
	/// <summary>
	/// メッセージ対応表
	/// </summary>
	public static class MessageTable
	{
		#region プロパティ
		/// <summary>
		/// 使用言語（1:日本語、2:その他）
		/// </summary>
		public static int LocaleIdx { get; set; }
		#endregion

		#region フィールド
		// 日本語テーブル
		private static Dictionary<string, string> messagesJP;

		// 英語テーブル
		private static Dictionary<string, string> messagesEN;
		#endregion

		#region 初期化
		/// <summary>
		/// Constructor.
		/// </summary>
		static MessageTable()
		{
			// 2文字の言語名で判定
			string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			// The culture is read once, when the type initializes. Any language other than "ja"
			// selects table 2.
			LocaleIdx = 1;
			if (language != "ja")
			{
				LocaleIdx = 2;
			}
			messagesJP = new Dictionary<string, string>();
			messagesEN = new Dictionary<string, string>();
		}
		#endregion

		#region メッセージ取得メソッド

		/// <summary>
		/// メッセージを追加
		/// </summary>
		/// <param name="key">メッセージキー</param>
		/// <param name="jp">日本語メッセージ</param>
		/// <param name="en">その他言語メッセージ</param>
		public static void AddMessage(string key, string jp, string en)
		{
			// Dictionary.Add throws ArgumentException on a duplicate key. Because the Japanese
			// entry is added first, a failure there leaves both tables unchanged.
			messagesJP.Add(key, jp);
			messagesEN.Add(key, en);
		}

		/// <summary>
		/// メッセージキーに対応したメッセージを取得
		/// </summary>
		/// <param name="key">メッセージキー</param>
		/// <returns>該当メッセージ</returns>
		public static string Get(string key)
		{
			// Any LocaleIdx other than 1 falls through to the second table. A key that was never
			// added throws KeyNotFoundException.
			switch (LocaleIdx)
			{
				case 1:
					return messagesJP[key];
				case 2:
				default:
					return messagesEN[key];
			}
		}
		#endregion
	}
}

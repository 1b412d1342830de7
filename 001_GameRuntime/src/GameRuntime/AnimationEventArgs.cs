using System;

namespace GameRuntime
{
	/// <summary>
	/// Word:アニメーションイベントの引数用
	/// </summary>
	public class AnimationEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id">識別子</param>
		public AnimationEventArgs(string id)
		{
			// ID has a public setter, so handlers can change it after construction.
			this.ID = id;
		}

		/// <summary>
		/// 識別子
		/// </summary>
		public string ID { get; set; }
	}
}

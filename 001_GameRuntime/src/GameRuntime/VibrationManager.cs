/*
 * Runs timed controller vibrations as a game component. AddVibrationTask queues a task only while
 * EnableVibration is true, aimed at ControllingPlayer or player one when none is set. Each Update
 * advances every queued task and drops those that report inactive. PlayerChanged keeps the target
 * player current, and Initialize must run before either method because it creates both lists.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Screen;
using Screen.Input;
using Screen.UI;

using System.Xml.Serialization;

namespace GameRuntime
{
	/// <summary>
	/// バイブレーショの前面管理
	/// </summary>
	public class VibrationManager : GameComponent
	{
		#region フィールド

		/// <summary>
		/// バイブレーション定義
		/// </summary>
		private List<VibrationTask> vibrationTask;

		/// <summary>
		/// 更新対象リスト
		/// </summary>
		private List<VibrationTask> vibrationTaskToUpdate;

		#endregion

		#region プロパティ

		/// <summary>
		/// バイブレーショの有効性
		/// </summary>
		public bool EnableVibration { get; set; }

		/// <summary>
		/// バイブレーションコントローラになっているプレイヤーの番号
		/// </summary>
		public PlayerIndex? ControllingPlayer { get; set; }

		#endregion
		#region 初期化

		/// <summary>
		/// Constructor.
		/// </summary>
		public VibrationManager(Game game) : base(game) { }

		/// <summary>
		/// Initializes the component.
		/// </summary>
		public override void Initialize()
		{
			// Both lists are null until this runs, so AddVibrationTask or Update called earlier
			// would throw.
			base.Initialize();
			this.vibrationTask = new List<VibrationTask>();
			this.vibrationTaskToUpdate = new List<VibrationTask>();
		}

		#endregion

		#region 更新

		/// <summary>
		/// バイブレーション管理スレッドを更新する
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			
			// 更新対象リストをクリアしてバイブレーションタスクを登録
			vibrationTaskToUpdate.Clear();
			// The snapshot is taken because removing from vibrationTask while enumerating it would
			// throw InvalidOperationException. Tasks added during this Update wait until the next
			// frame.
			foreach (VibrationTask task in vibrationTask)
			{
				vibrationTaskToUpdate.Add(task);
			}

			// バイブレーションタスクを更新
			foreach (VibrationTask taskToUpdate in vibrationTaskToUpdate)
			{
				taskToUpdate.Update(gameTime);
				// A task is advanced once more in the frame it finishes and is removed only
				// afterwards.
				if (!taskToUpdate.IsActive)
				{
					vibrationTask.Remove(taskToUpdate);
				}
			}
		}

		/// <summary>
		/// バイブレーション管理にバイブレーションタスクを追加
		/// </summary>
		/// <param name="time">実行時間</param>
		/// <param name="left">左モーターの強さ</param>
		/// <param name="right">右モーターの強さ</param>
		public void AddVibrationTask(float time, float left, float right)
		{
			// EnableVibration defaults to false, so requests are silently discarded until it is
			// set.
			if (this.EnableVibration)
			{
				VibrationTask task;
				// With no controlling player recorded, the vibration falls back to the first
				// controller.
				if (this.ControllingPlayer != null)
				{
					task = new VibrationTask(this.ControllingPlayer.Value, time, left, right);
				}
				else
				{
					task = new VibrationTask(PlayerIndex.One, time, left, right);
				}

				vibrationTask.Add(task);
			}
		}

		#endregion

		#region Event Handler

		/// <summary>
		/// 操作中のプレイヤーが変更されたとき呼び出されるイベントハンドラ
		/// </summary>
		public void PlayerChanged(object sender, PlayerIndexEventArgs e)
		{
			// Meant to be attached to a PlayerIndex event; only tasks added after the change use
			// the new player.
			this.ControllingPlayer = e.PlayerIndex;
		}

		#endregion
	}
}

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using GameRuntime;
using Screen.Input;

namespace GameRuntime
{
    /// <summary>
    /// ストレージ管理
    /// </summary>
    public static class StrageManager
    {
        /// <summary>
        /// Set to null before each selector request; GetDevice stores the selected device.
        /// </summary>
        private static StorageDevice device;

        /// <summary>
        /// セーブデータ
        /// </summary>
        public static SaveData SaveData { get; set; }
        /// <summary>
        /// ストレージデバイス取得のためのインデックス
        /// </summary>
        public static PlayerIndex? ControllingPlayer { get; set; }

        /// <summary>
        /// ストレージのデバイス選択
        /// </summary>
        /// <returns></returns>
        public static bool StrageSelectRequest()
        {
            // Falls back to player one when no controlling player has been chosen yet.
            PlayerIndex playerIndex = ControllingPlayer ?? PlayerIndex.One;
            bool isWaitSuccess = false;
            // Busy-waits until the Guide is hidden before opening the selector; this blocks the
            // calling thread for as long as the Guide stays visible.
            while(!isWaitSuccess)
            {
                if (!Guide.IsVisible)
                {
                    device = null;
                    IAsyncResult result = StorageDevice.BeginShowSelector(playerIndex, GetDevice, null);
                    // The selector completes asynchronously; its device is read once it has.
                    result.AsyncWaitHandle.WaitOne();
                    isWaitSuccess = true;
                }
            }

            // The device is set by GetDevice when the selector completes.
            if (device == null)
            {
                return false;
            }
            return true;
        }

        static void GetDevice(IAsyncResult result)
        {
            device = StorageDevice.EndShowSelector(result);
        }

        /// <summary>
        /// ストレージ保存要求
        /// </summary>
        public static bool SaveStrage()
        {
            // Returns false when no SaveData is attached, without treating it as an error.
            bool ret = false;
            
            //セーブデータ保存
            if (SaveData != null)
            {
                ret = SaveData.Save();
            }
            return ret;
        }

        /// <summary>
        /// ストレージ読み込み要求
        /// </summary>
        public static bool LoadStrage()
        {
            // As with saving, an absent SaveData gives false rather than an exception.
            bool ret = false;

            //セーブデータ読み込み
            if (SaveData != null)
            {
                ret = SaveData.Load();
            }
            return ret;
        }

        /// <summary>
        /// プレイヤーチェンジ時イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void PlayerChanged(object sender, PlayerIndexEventArgs e)
        {
            //ひとまず引数のプレイヤーIDで
            ControllingPlayer = e.PlayerIndex;
        }

    }
}

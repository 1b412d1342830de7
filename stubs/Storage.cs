// Stand-in for Microsoft.Xna.Framework.Storage, which MonoGame lacks. The console's storage selector becomes
// this machine's user data folder: the selector completes at once and hands back a device for that folder.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>The folder that holds this device's files.</summary>
        public string RootPath { get; private set; }

        StorageDevice(string rootPath)
        {
            RootPath = rootPath;
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "XnaGame", player.ToString());
            Directory.CreateDirectory(root);
            SelectorResult result = new SelectorResult(state, new StorageDevice(root));
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((SelectorResult)result).Device;
        }

        sealed class SelectorResult : IAsyncResult
        {
            public SelectorResult(object state, StorageDevice device)
            {
                AsyncState = state;
                Device = device;
            }

            public StorageDevice Device { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}

// Stand-in for Microsoft.Xna.Framework.Storage, which MonoGame lacks. There is no console storage selector here:
// the selector completes at once and hands back the one device this machine has. SaveData keeps its files in
// isolated storage, so the device carries nothing more.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            SelectorResult result = new SelectorResult(state);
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
            public SelectorResult(object state)
            {
                AsyncState = state;
                Device = new StorageDevice();
            }

            public StorageDevice Device { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}

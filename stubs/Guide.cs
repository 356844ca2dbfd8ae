// Stand-in for the Xbox Guide (LIVE licence, marketplace and storage device selector), which
// MonoGame does not have. No store or licence server can be reached here: the game answers as an
// unpaid trial, and the storage selector hands back the one device this machine has at once.
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// Unpaid, so the game runs as a trial. Only a test's own call may set it otherwise.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// No guide overlay is ever shown here.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// No marketplace can be reached, so nothing is bought and the game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// The selector completes at once with the machine's one storage device.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(int sizeInBytes, int directoryCount,
                                                                  AsyncCallback callback, object state)
        {
            Task<StorageDevice> result = Task.FromResult(new StorageDevice());
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }
}

// Stand-in for the Xbox storage device, which MonoGame does not have. The device is a folder on
// this machine: by default one named after the program under the user's local application data,
// with a folder per container inside it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        /// <summary>
        /// Where the device keeps its containers; a test can point it at a temporary folder.
        /// </summary>
        internal static string RootFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            typeof(StorageDevice).Assembly.GetName().Name);

        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(Path.Combine(RootFolder, titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }

    public class StorageDeviceNotConnectedException : Exception
    {
    }
}

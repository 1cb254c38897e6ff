// Replacement for the EasyStorage library: a save device whose files are kept per container in
// this user's isolated storage, as the high scores are.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public enum Language
    {
        English
    }

    public static class EasyStorageSettings
    {
        /// <summary>
        /// The languages are ignored in this stub; in EasyStorage they choose the language of the
        /// library's own prompts and messages.
        /// </summary>
        public static void SetSupportedLanguages(params Language[] languages)
        {
        }
    }

    public enum SaveDeviceEventResponse
    {
        Nothing,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response = SaveDeviceEventResponse.Nothing;
    }

    public class FileActionCompletedEventArgs : EventArgs
    {
    }

    public delegate void SaveCompletedEventHandler(object sender, FileActionCompletedEventArgs args);

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        void SaveAsync(string containerName, string fileName, Action<Stream> saveAction);
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, Action<Stream> loadAction);
    }

    public class SharedSaveDevice : GameComponent, IAsyncSaveDevice
    {
        bool deviceChosen;

        /// <summary>
        /// This stub never raises either event, while EasyStorage raises them when the player
        /// cancels its device selector or the chosen storage device goes away.
        /// </summary>
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        public event SaveCompletedEventHandler SaveCompleted;

        public SharedSaveDevice()
            : base(null)
        {
        }

        /// <summary>
        /// This machine has one storage device, so asking for one chooses it at once.
        /// </summary>
        public void PromptForDevice()
        {
            deviceChosen = true;
        }

        public bool IsReady
        {
            get { return deviceChosen; }
        }

        /// <summary>
        /// Writes on a worker thread and raises SaveCompleted when the write is over.
        /// </summary>
        public void SaveAsync(string containerName, string fileName, Action<Stream> saveAction)
        {
            Task.Run(() =>
            {
                try
                {
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        store.CreateDirectory(containerName);
                        using (Stream stream = store.OpenFile(PathOf(containerName, fileName), FileMode.Create))
                            saveAction(stream);
                    }
                }
                finally
                {
                    if (SaveCompleted != null)
                        SaveCompleted(this, new FileActionCompletedEventArgs());
                }
            });
        }

        public bool FileExists(string containerName, string fileName)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                return store.FileExists(PathOf(containerName, fileName));
        }

        public void Load(string containerName, string fileName, Action<Stream> loadAction)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.OpenFile(PathOf(containerName, fileName), FileMode.Open))
                loadAction(stream);
        }

        static string PathOf(string containerName, string fileName)
        {
            return containerName + "/" + fileName;
        }
    }
}

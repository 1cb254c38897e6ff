/*
 * Persists a SaveGameData object as XML through an EasyStorage save device, under the container
 * "EscapeFromRobotDoom" and the file "LevelUnlocks". Setup must run before any save or read: it
 * registers a shared save device as a game component, answers a cancelled device selection or a
 * disconnect with Force, prompts for a device and adds the gamer services component. Saving is
 * queued asynchronously. Reading is synchronous and writes a fresh default save whenever no device
 * is ready or the file is missing.
 */
namespace FenriTro.Save {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  using FenriTro;
  using System.IO;
  using System.Xml.Serialization;

  public class SaveUnlockData {
    public EasyStorage.IAsyncSaveDevice saveDevice;
    public bool bSaveDeviceSelected = false;


    public void Setup(EscapeEngine escapeEngine) {
      EasyStorage.EasyStorageSettings.SetSupportedLanguages(EasyStorage.Language.English);

      EasyStorage.SharedSaveDevice saveDevice = new EasyStorage.SharedSaveDevice();
      escapeEngine.Components.Add(saveDevice);
      this.saveDevice = saveDevice;
      saveDevice.DeviceSelectorCanceled += (s, e) => e.Response = EasyStorage.SaveDeviceEventResponse.Force;
      // Handle the device disconnecting
      saveDevice.DeviceDisconnected += (s, e) => e.Response = EasyStorage.SaveDeviceEventResponse.Force;

      saveDevice.PromptForDevice();

      escapeEngine.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(escapeEngine));

      saveDevice.SaveCompleted += new EasyStorage.SaveCompletedEventHandler(saveDevice_SaveCompleted);
    }


    void saveDevice_SaveCompleted(object sender, EasyStorage.FileActionCompletedEventArgs args) 
    {
      // Set only once a save has completed, not when a device is chosen, so it stays false until
      // the first save finishes.
      bSaveDeviceSelected = true;
    }

    public void SaveGameData(SaveGameData saveData, PlayerIndex pIndex) {
        // With no ready device the save is skipped silently, and the PlayerIndex argument is not
        // used.
        if (this.saveDevice.IsReady) {

          saveDevice.SaveAsync(
            "EscapeFromRobotDoom",
            "LevelUnlocks",
            stream => {
              // The serializer writes straight to the stream; the writer matters only because
              // disposing it closes the stream.
              using (StreamWriter writer = new StreamWriter(stream)) {
                XmlSerializer serializer =
                    new XmlSerializer(typeof(SaveGameData));
                serializer.Serialize(stream, saveData);
              }
            });
      }
    }



    /// <summary>
    /// No ready device or no file returns a new default save, which is also queued for writing. A
    /// successful load returns the deserialized data. Any exception while checking or loading
    /// returns null, so callers must handle null.
    /// </summary>
    public SaveGameData ReadGameData(PlayerIndex pIndex) {
      // check the save device
      if (saveDevice.IsReady) {
        try {
          if (saveDevice.FileExists("EscapeFromRobotDoom", "LevelUnlocks")) 
          {
            if (saveDevice.IsReady) {
              try {
                SaveGameData loadData = new SaveGameData();

                saveDevice.Load(
                  "EscapeFromRobotDoom",
                  "LevelUnlocks",
                  stream => {
                    XmlSerializer serializer =
                        new XmlSerializer(typeof(SaveGameData));
                    loadData = (SaveGameData)serializer.Deserialize(stream);
                  });

                  return loadData;

              }
              catch {
                return null;
              }
            } else {
                return SaveBlank(pIndex);
                }
          } else
            return SaveBlank(pIndex);
        } catch {
          return null;
        }
      } else {
        return SaveBlank(pIndex);
      }
    }

    private SaveGameData SaveBlank(PlayerIndex pIndex) {
      SaveGameData data = new SaveGameData();
      data.FreshGame();
      SaveGameData(data, pIndex);
      return data;
    }
  }
}

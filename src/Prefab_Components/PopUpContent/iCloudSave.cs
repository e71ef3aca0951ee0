using System.IO;
using UnityEngine;

// The cloud copy of the save, kept here in a folder under persistentDataPath (the cloud service is not rebuilt).
public class iCloudSave : Singleton<iCloudSave>
{
    private string SavePath
    {
        // The file is persistentDataPath/iCloud/savedata.json.
        get { return Path.Combine(Path.Combine(Application.persistentDataPath, "iCloud"), "savedata.json"); }
    }

    // When the cloud save was written, null when there is none.
    public string GetiCloudSaveDate()
    {
        if (!File.Exists(SavePath))
            return null;
        // This is the local write time, formatted in the current culture.
        return File.GetLastWriteTime(SavePath).ToString();
    }

    public void SaveToCloud()
    {
        Singleton<GameSettings>.Instance.SaveAll();

        // Needed on the first save. CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
        File.WriteAllText(SavePath, Serializer.SerializeObject(Singleton<GameSettings>.Instance.data));
    }

    // Replaces the game's data with the cloud save; save: write it to the local save at once.
    public void LoadFromCloud(bool save)
    {
        // With no cloud file, the game data is left untouched.
        if (!File.Exists(SavePath))
            return;

        Singleton<GameSettings>.Instance.LoadAllWithData(File.ReadAllText(SavePath));

        if (save)
            Singleton<GameSettings>.Instance.SaveAll();
    }
}

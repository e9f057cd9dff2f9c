/*
 * Keeps the one in-memory SaveGame and its files under Application.persistentDataPath, named after
 * an installation id held in PlayerPrefs. Reading Current loads lazily through LoadLocal, and
 * assigning it saves locally only. Save serializes into a shared fixed buffer, hands it to
 * SaveLocal, then optionally to GameServices. Loading prefers the main file, falls back to the
 * second copy, and makes a one-time backup of a main file that parsed without error.
 */
using System;
using System.IO;
using UnityEngine;
using Pomelo.Serialization;

public class SaveManager
{
    public static Action OnSaveError;
    static SaveGame current;
    static string installationId;
    const string INSTALLATION_ID_KEY = "";
    static string saveGamePath;
    static string saveGamePath2;
    static string saveGamePathBak;
    static KeyBasedSerializer keyBasedSerializer;
    public const int CURRENT_VERSION = 1;

    public static SaveGame Current {
        get {
            if(current == null){
                current = LoadLocal();
            }
            return current;
        }
        set {
            current = value;
            Save(false);
        }
    }

    static string InstallationId {
        get {
            if(installationId == null) {
                // A fresh GUID is the fallback, and writing the result back keeps the same id on
                // later launches.
                installationId = PlayerPrefs.GetString(INSTALLATION_ID_KEY, Guid.NewGuid().ToString());
                PlayerPrefs.SetString(INSTALLATION_ID_KEY, installationId);
            }
            return installationId;
        }
    }

    public static string SaveGameKey {
        get {
            return "SaveGame-" + InstallationId;
        }
    }

    /// <summary>
    /// Each path is built once and cached; "_bak" is the second copy written by SaveLocal and
    /// "_backup" the one-time copy made by LoadLocal.
    /// </summary>
    public static string SaveGamePath {
        get {
            if(saveGamePath == null)
                saveGamePath = Application.persistentDataPath + Path.DirectorySeparatorChar + "savegame-" + InstallationId;
            return saveGamePath;
        }
    }

    public static string SaveGamePath2 {
        get {
            if(saveGamePath2 == null)
                saveGamePath2 = Application.persistentDataPath + Path.DirectorySeparatorChar + "savegame-" + InstallationId + "_bak";
            return saveGamePath2;
        }
    }

    public static string SaveGamePathBak {
        get {
            if(saveGamePathBak == null)
                saveGamePathBak = Application.persistentDataPath + Path.DirectorySeparatorChar + "savegame-" + InstallationId + "_backup";
            return saveGamePathBak;
        }
    }

    public static SaveGame LoadLocal(){
        bool withError;
        // If the main file fails to parse, the second copy is tried; if it parses and no backup
        // exists yet, it is copied to the backup path.
        if(File.Exists(SaveGamePath)) {
            SaveGame saveGame = SaveGame.FromData(ReadRaw(), out withError);
            if(withError)
                saveGame = SaveGame.FromData(ReadRaw2(), out withError);
            else if(!File.Exists(SaveGamePathBak))
                File.Copy(SaveGamePath, SaveGamePathBak);
            return saveGame;
        }
        else if(File.Exists(SaveGamePath2)){
            return SaveGame.FromData(ReadRaw2(), out withError);
        }
        return SaveGame.Default();
    }

    public static SaveGame GetBackup(){
        bool withError;
        SaveGame saveGame = SaveGame.FromData(File.ReadAllBytes(SaveGamePathBak), out withError);
        if(!withError) {
            // On success the backup is renamed with a trailing "2", replacing any earlier one, so
            // it can be restored only once.
            File.Move(SaveGamePathBak, SaveGamePathBak + "2", true);
            return saveGame;
        }
        return null;
    }

    public static byte[] ReadRaw(){
        try {
            return File.ReadAllBytes(SaveGamePath);
        }
        catch(System.IO.IOException) {
            // On an IO error the main file is replaced by the second copy and read again; with no
            // second copy an empty array is returned.
            if(File.Exists(SaveGamePath2)){
                File.Delete(SaveGamePath);
                File.Copy(SaveGamePath2, SaveGamePath, true);
                return File.ReadAllBytes(SaveGamePath);
            }
        }
        return new byte[0];
    }

    public static byte[] ReadRaw2(){
        return File.ReadAllBytes(SaveGamePath2);
    }

    /// <summary>
    /// Writes the second copy first and then, once it is whole, copies it over the main file, so
    /// the main file is never the one that gets partly written.
    /// </summary>
    public static void SaveLocal(byte[] data){
        FileStream fileStream = new FileStream(SaveGamePath2, FileMode.Create, FileAccess.Write);
        try {
            fileStream.Write(data, 0, data.Length);
            fileStream.Close();
            File.Copy(SaveGamePath2, SaveGamePath, true);
        }
        catch(System.IO.IOException) {
            // IO errors go to OnSaveError when one is set and are not rethrown.
            if(OnSaveError != null)
                OnSaveError();
        }
        finally {
            // Closing again is harmless for a FileStream and still closes it when Write threw.
            fileStream.Close();
        }
    }

    static KeyBasedSerializer KeyBasedSerializer {
        get {
            if(keyBasedSerializer == null)
                keyBasedSerializer = new KeyBasedSerializer(new Serializer(saveBuffer));
            return keyBasedSerializer;
        }
    }

    /// <summary>
    /// Fixed at 102400 bytes; SaveLocal writes the whole array, so each save file has this size
    /// whatever was serialized.
    /// </summary>
    static byte[] saveBuffer = new byte[1024*100];

    public static void Save(bool remoteSave = true){
        Serializer serializer = KeyBasedSerializer.Serializer;
        serializer.Reset();
        // Version then play time truncated to int, the two ints FromData skips before the keyed
        // data.
        serializer.AddInt(CURRENT_VERSION);
        serializer.AddInt((int) Current.PlayTime);
        KeyBasedSerializer.Start();
        Current.Serialize(KeyBasedSerializer);
        KeyBasedSerializer.Finish();

        SaveLocal(saveBuffer);

        if(remoteSave) {
            // The Current setter passes false, so only explicit Save calls reach GameServices.
            GameServices.Save(saveBuffer, SaveGamePath, Current.PlayTime);
        }
    }

    /// <summary>
    /// Leaves the backup file; the next read of Current goes through LoadLocal, which then finds
    /// neither file and returns Default.
    /// </summary>
    public static void ClearSaveGame(){
        File.Delete(SaveGamePath);
        File.Delete(SaveGamePath2);

        current = null;
    }
}

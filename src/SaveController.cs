/*
 * Stores and loads the game's save slots as binary files under the app's persistent data folder
 * and can also push them to or pull them from a cloud save service. A slot number is turned into
 * file paths through the path helpers. Save serializes the data, then a background thread writes
 * it to a temp file, checks it by reading it back, and rotates it into place while keeping the
 * previous file as an "Old" backup. Cloud calls check login and the market first; if either check
 * fails, they answer their callbacks with null and start a login. The chosen slot is cached in
 * static fields and kept in PlayerPrefs, with a separate slot for low quality mode.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Survival.Interface.Game.Quests;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SaveController
{
    private static bool isDebug = false; // Для отладки синхронизации с облаком
    private const string SAVE_PREFIX = "Save";

    /// <summary>
    /// -1 means "not read yet"; the getters then read PlayerPrefs, whose default is also -1, so an
    /// unsaved slot is re-read on every access.
    /// </summary>
    private static int _currentSlot = -1;
    private static int _currentPixelSlot = -1;

    /// <summary>
    /// Chooses the pixel slot or the normal slot by QualityManager.isLow, so the same call can
    /// return different slots after a quality change. The setter saves PlayerPrefs at once, so the
    /// choice persists even if the app is killed.
    /// </summary>
    public static int CurrentSlot
    {
        get
        {
            if (QualityManager.isLow)
            {
                if (_currentPixelSlot == -1)
                {
                    _currentPixelSlot = PlayerPrefs.GetInt("CurrentPixelSlot", -1);
                }

                return _currentPixelSlot;
            }

            if (_currentSlot == -1)
            {
                _currentSlot = PlayerPrefs.GetInt("CurrentSlot", -1);
            }

            return _currentSlot;
        }
        set
        {
            if (QualityManager.isLow)
            {
                _currentPixelSlot = value;
                PlayerPrefs.SetInt("CurrentPixelSlot", _currentPixelSlot);
                PlayerPrefs.Save();
            }
            else
            {
                _currentSlot = value;
                PlayerPrefs.SetInt("CurrentSlot", _currentSlot);
                PlayerPrefs.Save();
            }
        }
    }
    
    /// <summary>
    /// Read-only views of each cached slot, ignoring the quality mode, e.g. for showing both slots
    /// in a menu.
    /// </summary>
    public static int CurrentPixelSlot
    {
        get
        {
            if (_currentPixelSlot == -1)
            {
                _currentPixelSlot = PlayerPrefs.GetInt("CurrentPixelSlot", -1);
            }

            return _currentPixelSlot;
        }
    }
    public static int CurrentNormalSlot
    {
        get
        {
            if (_currentSlot == -1)
            {
                _currentSlot = PlayerPrefs.GetInt("CurrentSlot", -1);
            }

            return _currentSlot;
        }
    }

    /// <summary>
    /// Serializes the background writers, so two quick saves never write the shared temp file at
    /// the same time.
    /// </summary>
    private static object _lock = new object();

    /// <summary>
    /// Serializes on the calling thread, so the caller may change data right after this returns.
    /// The disk write finishes later on its own thread, so the toast is shown before the file is in
    /// place. A null data does nothing, not even the toast.
    /// </summary>
    public static void Save(int selectSlot, SaveLoad data, bool onCloud = false)
    {
        if (data == null)
        {
            return;
        }

        string path = GetPathData(selectSlot);
        string pngPath = GetPathPNG(selectSlot);
        string oldPath = GetPathOldData(selectSlot);

        if (isDebug)
        {
            MyDebug.Log("Save to data :" + path);
            MyDebug.Log("Save to png :" + pngPath);
        }

        var saveData = ObjectToByteArray(data);

        // A single temp file is shared by all slots; the lock below keeps writers from
        // interleaving.
        string tempSavePath = string.Format("{0}/{1}.bin", Application.persistentDataPath, "tempSaveSlot");

        Thread tr = new Thread((ThreadStart)delegate ()
        {
            lock (_lock)
            {
                SaveByte(
                    saveData,
                    tempSavePath);
                // MoveTempSave takes _lock again; a Monitor lock can be re-entered by the thread
                // that holds it, so this does not deadlock.
                MoveTempSave(tempSavePath, path, oldPath);
            }
        });

        tr.IsBackground = true;
        tr.Start();

        PushController.ToastNotification(Localization.GetText("#GameSaved"));

        if (onCloud)
        {
            Debug.Log("CloudSave");
            // Queued to the main thread because PlayerPrefs and the Unity web request must be used
            // there. saveData is the same byte array that was written to disk.
            DoOnMainThread.AddAction(() =>
            {
                if (GPGSLogin.authenticated && BuildSettings.Market == PlatformMarket.GooglePlay)
                {
                    var cloudFileName = GetCloudFileName(selectSlot);
                    Debug.Log("cloudFileName: " + cloudFileName);
                    if (isDebug)
                    {
                        MyDebug.Log("Save to cloud :" + cloudFileName);
                    }

                    // An unset PlayerPrefs key yields an empty string, so a slot that has never
                    // been linked to a cloud file is not uploaded.
                    if (cloudFileName != string.Empty)
                    {
                        var www = new WWW(Application.streamingAssetsPath + "/logo_cloud.png");
                        while (!www.isDone) ;
                        var fileData = www.bytes;

                        // Playtime from the save statistics, in seconds, is sent with the save as
                        // its played time.
                        var ts = TimeSpan.FromSeconds(data.GetStatisticTime());
                        GPGSSave.SaveToCloud(cloudFileName, saveData, fileData, ts);
                    }
                }
            });
        }
        else
        {
            Debug.Log("NonCloudSave");
        }

    }

    public static bool LoadFromDisk(int selectSlot, out SaveLoad data)
    {
        byte[] Data = LoadByte(GetPathData(selectSlot));
        data = ByteArrayObjectTo(Data);

        return data != null;
    }
    
    public static bool LoadFromDiskOld(int selectSlot, out SaveLoad data)
    {
        byte[] Data = LoadByte(GetPathOldData(selectSlot));
        data = ByteArrayObjectTo(Data);

        return data != null;
    }

    /// <summary>
    /// When not logged in or not on the GooglePlay market, both callbacks get null right away and a
    /// login is started; the caller must retry after login.
    /// </summary>
    public static void LoadFromCloud(int selectSlot, System.Action<SaveLoad> callbackData, System.Action<string> callbackURL)
    {
        if (!GPGSLogin.authenticated || BuildSettings.Market != PlatformMarket.GooglePlay)
        {
            callbackData.Invoke(null);
            callbackURL.Invoke(null);
            GPGSLogin.Login();
        }
        else
        {
            GPGSSave.LoadFromCloud(GetCloudFileName(selectSlot), callbackData, callbackURL);
        }
    }

    public static void SelectSlotToSave(System.Action<string> callbackFileName)
    {
        if (!GPGSLogin.authenticated || BuildSettings.Market != PlatformMarket.GooglePlay)
        {
            callbackFileName.Invoke(null);
            GPGSLogin.Login();
        }
        else
        {
            GPGSSave.SelectSlotToSave(callbackFileName);
        }

    }

    public static void SelectSlotToLoad(System.Action<string> callbackFileName)
    {
        if (!GPGSLogin.authenticated || BuildSettings.Market != PlatformMarket.GooglePlay)
        {
            callbackFileName.Invoke(null);
            GPGSLogin.Login();
        }
        else
        {
            GPGSSave.SelectSlotToLoad(callbackFileName);
        }
    }

    /// <summary>
    /// Reads the temp file back and deserializes it before replacing anything, so a bad write never
    /// overwrites a good save. Example for slot 1: Save1.bin becomes Save1Old.bin, then the temp
    /// file becomes Save1.bin.
    /// </summary>
    private static void MoveTempSave(string tempSavePath, string pathData, string pathOldData)
    {
        lock (_lock)
        {
            var loadedData = ByteArrayObjectTo(LoadByte(tempSavePath));

            if (loadedData != null)
            {
                if (File.Exists(pathData))
                {
                    // File.Move fails if the target exists, so the old backup and the current file
                    // are deleted before each move; File.Delete does not throw for a missing file.
                    File.Delete(pathOldData);
                    File.Move(pathData, pathOldData);
                }
                File.Delete(pathData);
                File.Move(tempSavePath, pathData);
            }
            else
            {
                // On a failed check the existing save and backup stay as they were; the message is
                // shown through the main thread because this runs on the writer thread.
                File.Delete(tempSavePath);
                DoOnMainThread.AddAction(delegate
                {
                    WorldEvents.BigSystemMsg(Localization.GetText("#FileSaveErrorMessage"));
                });
            }
        }
    }

    private static bool IsOldDataExists()
    {
        string path = GetPathOldData(CurrentSlot);
        return File.Exists(path);
    }

    /// <summary>
    /// FileMode.Create overwrites any existing file. Any exception is caught: the message goes to
    /// the main thread, while SaveToDiskError runs on the calling thread, which during Save is the
    /// background thread.
    /// </summary>
    public static void SaveByte(byte[] data, string path)
    {
        try
        {
            using (FileStream Writer = new FileStream(path, FileMode.Create))
            {
                BinaryWriter binWriter = new BinaryWriter(Writer);
                binWriter.Write(data);
                binWriter.Close();
            }
        }
        catch
        {
            DoOnMainThread.AddAction(delegate
            {
                WorldEvents.BigSystemMsg(Localization.GetText("#FileSaveErrorMessage"));
            });
            WorldEvents.SaveToDiskError();
        }
    }
    /// <summary>
    /// A missing file gives null, which ByteArrayObjectTo turns into a null SaveLoad.
    /// </summary>
    public static byte[] LoadByte(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllBytes(path);
    }
    private static byte[] ObjectToByteArray(SaveLoad obj)
    {
        if (obj == null)
        {
            return null;
        }
        BinaryFormatter bf = new BinaryFormatter();
        byte[] result;
        using (MemoryStream ms = new MemoryStream())
        {
            bf.Serialize(ms, obj);
            result = ms.ToArray();
        }
        return result;
    }
    private static byte[] TexToByteArraJPG(Texture2D icon)
    {
        if (icon != null)
        {
            return icon.EncodeToJPG(50);
        }
        return null;
    }
    private static byte[] TexToByteArraPNG(Texture2D icon)
    {
        if (icon != null)
        {
            return icon.EncodeToPNG();
        }
        return null;
    }
    /// <summary>
    /// Returns null for null or empty input and for a SerializationException; other exceptions,
    /// such as an InvalidCastException when the stream holds another type, reach the caller.
    /// </summary>
    public static SaveLoad ByteArrayObjectTo(byte[] arrBytes)
    {
        if (arrBytes == null || arrBytes.Length == 0)
        {
            return null;
        }
        MemoryStream memStream = new MemoryStream();
        BinaryFormatter binForm = new BinaryFormatter();
        memStream.Write(arrBytes, 0, arrBytes.Length);
        memStream.Seek(0, SeekOrigin.Begin);
        SaveLoad obj = null;
        try
        {
            obj = (SaveLoad)binForm.Deserialize(memStream);
        }
        catch (System.Runtime.Serialization.SerializationException ex)
        {
            Debug.Log(ex.ToString());
        }
        return obj;
    }
    
    public static Sprite ByteToSprite(byte[] data)
    {
        if (data == null)
        {
            return null;
        }
        // The screen size is only a starting size; LoadImage resizes the texture to the decoded
        // image, and the sprite uses the texture's final size with a centered pivot.
        Texture2D tex = new Texture2D(Screen.width, Screen.height);
        tex.LoadImage(data);
        return Sprite.Create(tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f,0.5f));
    }

    /// <summary>
    /// Slot 2 gives "Save2", so its paths are Save2.bin, Save2Old.bin and Save2_Screen.png in
    /// persistentDataPath.
    /// </summary>
    public static string GetSlotName(int selectSlot)
    {
        return string.Format("{0}{1}", SAVE_PREFIX, selectSlot);
    }

    public static string GetPathData(int selectSlot)
    {
        return string.Format("{0}/{1}.bin", Application.persistentDataPath, GetSlotName(selectSlot));
    }

    public static string GetPathOldData(int selectSlot)
    {
        return string.Format("{0}/{1}Old.bin", Application.persistentDataPath, GetSlotName(selectSlot));
    }

    public static string GetPathPNG(int selectSlot)
    {
        return string.Format("{0}/{1}_Screen.png", Application.persistentDataPath, GetSlotName(selectSlot));
    }

    public static string GetCloudFileName(int selectSlot)
    {
        return PlayerPrefs.GetString("CloudFileName_" + selectSlot);
    }

    public static void SetCloudFileName(int selectSlot, string fileName)
    {
        MyDebug.Log("SetCloudFileName " + selectSlot + " " + fileName);
        PlayerPrefs.SetString("CloudFileName_" + selectSlot, fileName);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Turns the local time string into a file-name-friendly form: spaces become underscores, and
    /// slashes and colons become dots, so "10:05:30" becomes "10.05.30". The result depends on the
    /// current culture's format.
    /// </summary>
    public static string GetDataTimeToString()
    {
        return DateTime.Now.ToString().Replace(' ', '_').Replace('/', '.').Replace(':', '.');
    }

    /// <summary>
    /// Deletes the data and screenshot files of slots 0 to 2 only; "Old" backups, cloud names and
    /// the stored current slot are left as they are.
    /// </summary>
    public static void Clear()
    {
        for (int i = 0; i < 3; i++)
        {
            string path = string.Empty;

            path = GetPathData(i);
            if (File.Exists(path)) File.Delete(path);

            path = GetPathPNG(i);
            if (File.Exists(path)) File.Delete(path);
        }
    }
}

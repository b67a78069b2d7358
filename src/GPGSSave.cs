/*
 * Saves and loads cloud game data through the Google Play Games saved games API, one operation at
 * a time. A saving run stores the bytes and played time, opens the file with automatic conflict
 * resolution, commits a metadata update and clears the busy flag when the write returns. A loading
 * run opens the file, reports the cover image URL, reads the bytes and passes the decoded SaveLoad
 * to the caller. The slot pickers show the platform's select UI and return a filename through
 * callbackURL. Exceptions inside any step are routed to WorldEvents.LoadfromCloudError.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

    /// <summary>
    /// This is a plain class rather than a component. The lazily created instance holds all pending
    /// data and callbacks shared between the static entry points and the asynchronous platform
    /// callbacks.
    /// </summary>
    public class GPGSSave
    {
        static GPGSSave _instance;
        public static GPGSSave instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GPGSSave();
                }
                return _instance;
            }
        }
    /// <summary>
    /// These fields hold the pending write from SaveToCloud until SavedGameOpened commits it.
    /// </summary>
    public byte[] saveData;
    public byte[] saveIcon;
    public System.TimeSpan playedTime;
    /// <summary>
    /// These are the caller callbacks for load results. SelectSlotToSave and SelectSlotToLoad store
    /// their filename callback in callbackURL.
    /// </summary>
    public System.Action<SaveLoad> callbackData;
    public System.Action<string> callbackURL;
    public System.Action<string> callbackFileName;
    /// <summary>
    /// While this is true, every entry point returns without starting anything and without calling
    /// back.
    /// </summary>
    public bool isBusy;
    public static void SaveToCloud(string filename,byte[] saveData, TimeSpan playedTime)
    {
        try
        {
            if(!instance.isBusy)
            {
                instance.isBusy = true;
                instance.saveData = saveData;
                instance.playedTime = playedTime;
                Debug.Log("Saving progress to the cloud... "+filename);
                // With UseLongestPlaytime, the platform resolves conflicting versions by keeping
                // the one with the longest played time. The result arrives in SavedGameOpened.
                PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
            }
        }
        catch
        {
            // Only exceptions thrown while starting the request land here; failures reported by
            // the platform are handled in the callbacks.
            WorldEvents.LoadfromCloudError();
        }
    }
    /// <summary>
    /// This overload also stores a PNG cover image, which SavedGameOpened attaches to the metadata.
    /// </summary>
    public static void SaveToCloud(string filename, byte[] saveData, byte[] saveIcon, TimeSpan playedTime)
    {
        try
        {
            if (!instance.isBusy)
            {
                instance.isBusy = true;
                instance.saveData = saveData;
                instance.saveIcon = saveIcon;
                instance.playedTime = playedTime;
                Debug.Log("Saving progress to the cloud... " + filename);
                PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
            }
        }
        catch
        {
            WorldEvents.LoadfromCloudError();
        }
    }
    public static void LoadFromCloud(string saveName, Action<SaveLoad> callbackData, Action<string> callbackURL)
    {
        try
        {
            if (!instance.isBusy)
            {
                instance.isBusy = true;
                instance.callbackData = callbackData;
                instance.callbackURL = callbackURL;
                // The two callbacks are stored first because LoadGameOpened and LoadGameLoaded
                // invoke them later.
                PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(saveName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, LoadGameOpened);
            }
        }
        catch
        {
            WorldEvents.LoadfromCloudError();
        }
    }

    public static void SelectSlotToSave(Action<string> callbackFileName)
    {
        try
        {
            if (!instance.isBusy)
            {
                instance.isBusy = true;
                MyAppodeal.SetShow(true);
                // The chosen filename comes back through callbackURL in SavedGameSelected.
                instance.callbackURL = callbackFileName;
                // This shows at most 4 saves and allows both creating a new save and deleting
                // saves.
                PlayGamesPlatform.Instance.SavedGame.ShowSelectSavedGameUI("Save game progress", 4, true, true, SavedGameSelected);
            }
        }
        catch
        {
            WorldEvents.LoadfromCloudError();
        }
    }

    public static void SelectSlotToLoad(Action<string> callbackFileName)
    {
        try
        {
            if (!instance.isBusy)
            {
                MyAppodeal.SetShow(true);
                instance.callbackURL = callbackFileName;
                // The false argument hides the create option, so only existing saves can be
                // picked; deleting is still allowed.
                PlayGamesPlatform.Instance.SavedGame.ShowSelectSavedGameUI("Select saved game", 4, false, true, LoadGameSelected);
            }
        }
            catch
        {
            WorldEvents.LoadfromCloudError();
        }
    }

    // 保存檔案的檔名
    private static void SavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
        try
        {
            // The busy flag is cleared before the callback runs, so the callback may start
            // SaveToCloud straight away.
            instance.isBusy = false;
            if (status == SelectUIStatus.SavedGameSelected)
            {
                var name = game.Filename;
                // An empty filename, such as when a new save is chosen, is replaced by the current
                // slot name plus an underscore and a date-time string.
                if (name == null || name.Length==0)
                {
                    name = SaveController.GetSlotName( SaveController.CurrentSlot) + "_" + SaveController.GetDataTimeToString();
                }
                instance.callbackURL(name);
            }
            else
            {
                Debug.LogWarning("Error selecting save game: " + status);
                // On cancel or error the callback receives null, so callers must handle a null
                // filename.
                instance.callbackURL(null);
            }
        }
        catch
        {
            WorldEvents.LoadfromCloudError();
        }
    }
    /// <summary>
    /// 選擇檔案後被呼叫
    /// </summary>
    /// <param name="status"></param>
    /// <param name="game"></param>
    private static void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        try
        {
            if (status == SavedGameRequestStatus.Success)
            {
                Debug.Log("Saving to " + game);
                SavedGameMetadataUpdate.Builder builder;
                // The metadata carries the played time and a description made of the filename and
                // the current local time.
                builder =  new SavedGameMetadataUpdate.Builder()
                .WithUpdatedPlayedTime(instance.playedTime)
                .WithUpdatedDescription(game.Filename + " at " + DateTime.Now);
                if (instance.saveIcon != null)
                {
                    Debug.Log("Save image of len " + instance.saveIcon.Length);
                    builder = builder.WithUpdatedPngCoverImage(instance.saveIcon);
                }
                else
                {
                    Debug.Log("No image avail");
                }
                Debug.Log("Data size " + instance.saveData.Length);

                // isBusy stays true through the commit and is only cleared in SavedGameWritten.
                PlayGamesPlatform.Instance.SavedGame.CommitUpdate(game, builder.Build(), instance.saveData, SavedGameWritten);
            }
            else
            {
                instance.isBusy = false;
                Debug.LogWarning("Error opening game: " + status);
            }
        }
        catch
        {
            WorldEvents.LoadfromCloudError();
        }
    }

    // 存檔成功後呼叫Callback函式
    private static void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        try
        {
            // The busy flag is cleared whatever the status; a failure is only logged.
            instance.isBusy = false;
            if (status == SavedGameRequestStatus.Success)
            {
                Debug.Log("Game " + game.Description + " written");
            }
            else
            {
                Debug.LogWarning("Error saving game: " + status);
            }
        }
        catch
        {
         WorldEvents.LoadfromCloudError();
        }
    }

    /// 保存檔案的檔名
    public static void LoadGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
         try
        {
            instance.isBusy = false;
            if (status == SelectUIStatus.SavedGameSelected)
            {
                // The filename of the chosen save is passed back unchanged, with no fallback name.
                instance.callbackURL(game.Filename);
            }
            else
            {
                Debug.LogWarning("Error selecting save game: " + status);
                instance.callbackURL(null);
            }
        }
        catch
        {
            WorldEvents.LoadfromCloudError();
        }
    }

    // 取保存的結果與最後被保存的資料
    private static void LoadGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        try
        {
            if (status == SavedGameRequestStatus.Success)
            {
                // The cover URL is delivered before the data is read, and isBusy stays set until
                // LoadGameLoaded.
                instance.callbackURL(game.CoverImageURL);
                PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, LoadGameLoaded);
            }
            else
            {
                // When opening fails, both callbacks receive null.
                instance.isBusy = false;
                instance.callbackData(null);
                instance.callbackURL(null);
                Debug.LogWarning("Error opening game: " + status);
            }
        }
        catch
        {
            WorldEvents.LoadfromCloudError();
        }
    }
    //取圖片和資料

    private static void LoadGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        try
        {
            instance.isBusy = false;
            if (status == SavedGameRequestStatus.Success)
            {
                // The raw bytes are turned into a SaveLoad by SaveController.ByteArrayObjectTo
                // before being handed to the caller.
                instance.callbackData(SaveController.ByteArrayObjectTo(data));
            }
            else
            {
                Debug.LogWarning("Error reading game: " + status);
                instance.callbackData(null);
            }
        }
        catch
        {
            WorldEvents.LoadfromCloudError();
        }
    }
}

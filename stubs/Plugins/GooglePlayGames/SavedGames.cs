// Stand-in for the Google Play Games saved-game client (PlayGamesPlatform.Instance.SavedGame), written from the calls
// src/ makes: saved games are files in persistentDataPath/SavedGames (<name>.bin data, <name>.png cover, <name>.txt
// played time and description). As with the service, the player must be signed in (Social.localUser) and a name must
// be 1-100 of the characters a-z A-Z 0-9 - . _ ~. Answers come at once, on the caller's thread.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public SavedGameClient SavedGame { get; } = new SavedGameClient();
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged, UseManual, UseLastKnownGood, UseMostRecentlySaved }

    public class SavedGameClient
    {
        static string Folder => Path.Combine(Application.persistentDataPath, "SavedGames");

        static string FileOf(string name, string extension) => Path.Combine(Folder, name + extension);

        // No one to choose here: the save UI picks "new saved game" (an empty name), the load UI the latest saved game.
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            // uiTitle, maxDisplayedSavedGames and showDeleteSaveUI are ignored because no picker
            // is drawn, whereas the service shows its own selection screen built from them.
            if (!Social.localUser.authenticated) { callback(SelectUIStatus.AuthenticationError, null); return; }
            if (showCreateSaveUI) { callback(SelectUIStatus.SavedGameSelected, new Metadata { Filename = "" }); return; }
            string latest = Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.bin").OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault() : null;
            if (latest == null) callback(SelectUIStatus.UserClosedUI, null);
            else callback(SelectUIStatus.SavedGameSelected, Read(Path.GetFileNameWithoutExtension(latest)));
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // source and resolutionStrategy are ignored, since only one local copy exists per name
            // and there is never a conflict to resolve; the service uses them to choose between
            // cached and network data and between conflicting copies.
            if (!Social.localUser.authenticated) callback(SavedGameRequestStatus.AuthenticationError, null);
            else if (filename == null || !Regex.IsMatch(filename, "^[a-zA-Z0-9._~-]{1,100}$")) callback(SavedGameRequestStatus.BadInputError, null);
            else callback(SavedGameRequestStatus.Success, Read(filename));
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var old = Read(metadata.Filename);
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(FileOf(metadata.Filename, ".bin"), updatedBinaryData ?? new byte[0]);
            if (updateForMetadata.IsCoverImageUpdated && updateForMetadata.UpdatedPngCoverImage?.Length > 0)
                File.WriteAllBytes(FileOf(metadata.Filename, ".png"), updateForMetadata.UpdatedPngCoverImage);
            var played = updateForMetadata.UpdatedPlayedTime ?? old.TotalTimePlayed;
            var description = updateForMetadata.IsDescriptionUpdated ? updateForMetadata.UpdatedDescription : old.Description;
            File.WriteAllLines(FileOf(metadata.Filename, ".txt"), new[] { played.Ticks.ToString(), description ?? "" });
            callback(SavedGameRequestStatus.Success, Read(metadata.Filename));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
        {
            string data = FileOf(metadata.Filename, ".bin");
            callback(SavedGameRequestStatus.Success, File.Exists(data) ? File.ReadAllBytes(data) : new byte[0]);
        }

        static Metadata Read(string name)
        {
            var m = new Metadata { Filename = name };
            string info = FileOf(name, ".txt"), cover = FileOf(name, ".png"), data = FileOf(name, ".bin");
            if (File.Exists(info))
            {
                var lines = File.ReadAllLines(info);
                m.TotalTimePlayed = TimeSpan.FromTicks(long.Parse(lines[0]));
                m.Description = string.Join("\n", lines.Skip(1));
            }
            if (File.Exists(cover)) m.CoverImageURL = new Uri(cover).AbsoluteUri;
            if (File.Exists(data)) m.LastModifiedTimestamp = File.GetLastWriteTime(data);
            return m;
        }

        sealed class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string Description { get; set; }
            public string CoverImageURL { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
            public DateTime LastModifiedTimestamp { get; set; }
        }
    }
}

// Stand-in for Google Play Games plugin for Unity (client configuration and saved-game types), written from the calls src/ makes.
using System;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool _enableSavedGames;

            public Builder EnableSavedGames() { _enableSavedGames = true; return this; }

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { EnableSavedGames = _enableSavedGames };
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

    public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2, InternalError = -1, TimeoutError = -2, AuthenticationError = -3, BadInputError = -4 }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
        string CoverImageURL { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public bool IsDescriptionUpdated { get; private set; }
        public string UpdatedDescription { get; private set; }
        public bool IsCoverImageUpdated { get; private set; }
        public byte[] UpdatedPngCoverImage { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public struct Builder
        {
            bool _descriptionUpdated, _coverUpdated;
            string _description;
            byte[] _cover;
            TimeSpan? _playedTime;

            public Builder WithUpdatedDescription(string description) { _description = description; _descriptionUpdated = true; return this; }

            public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage) { _cover = newPngCoverImage; _coverUpdated = true; return this; }

            /// <summary>
            /// The plugin's builder throws for a played time too long to store in milliseconds;
            /// this stub keeps any TimeSpan.
            /// </summary>
            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { _playedTime = newPlayedTime; return this; }

            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate
            {
                IsDescriptionUpdated = _descriptionUpdated, UpdatedDescription = _description,
                IsCoverImageUpdated = _coverUpdated, UpdatedPngCoverImage = _cover, UpdatedPlayedTime = _playedTime
            };
        }
    }
}

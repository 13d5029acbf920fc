// Stand-in for Google Play Games' GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder.
namespace GooglePlayGames.BasicApi
{
    public partial struct PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration(Builder builder)
        {
            SavedGamesEnabled = builder.SavedGamesEnabled;
        }

        /// <summary>Whether the saved-games client was asked for.</summary>
        public bool SavedGamesEnabled { get; private set; }

        public partial class Builder
        {
            internal bool SavedGamesEnabled { get; private set; }

            public Builder EnableSavedGames()
            {
                SavedGamesEnabled = true;
                return this;
            }

            /// <summary>
            /// Only saved games can be set here; the library's builder also has RequestEmail.
            /// </summary>
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }
}

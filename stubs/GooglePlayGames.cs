// Plain stand-in for Google Play Games (sign-in and leaderboards), not the real service: one local
// player, who signs in while the network is reachable; each board keeps every player's best score
// and ranks the board from 1, highest first.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly LocalPlayer player = new LocalPlayer();
        readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        /// <summary>
        /// The configuration is ignored here; the real call applies it to the platform instance.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance ??= new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => player;
        /// <summary>
        /// Returns a fixed name, whereas the real platform returns the signed-in player's display
        /// name.
        /// </summary>
        public string GetUserDisplayName() => "Player";
        public string GetUserImageUrl() => "local://player/avatar.png";

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!player.signedIn || !Engine.networkOn)
            {
                callback(false);
                return;
            }
            if (!boards.TryGetValue(board, out var scores)) boards[board] = scores = new Dictionary<string, long>();
            scores[player.id] = Math.Max(score, scores.GetValueOrDefault(player.id, long.MinValue));
            callback(true);
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            var scores = boards.GetValueOrDefault(leaderboardID, new Dictionary<string, long>());
            callback(scores.OrderByDescending(s => s.Value).Select((s, i) => (IScore)new Score(s.Key, s.Value, i + 1)).ToArray());
        }

        /// <summary>
        /// Prints the ranking to the console instead of opening the real platform's native
        /// leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardID)
        {
            Console.WriteLine("Leaderboard " + leaderboardID);
            LoadScores(leaderboardID, scores =>
            {
                foreach (Score score in scores) Console.WriteLine("  " + score.rank + ". " + score.userID + " " + score.value);
            });
        }

        class LocalPlayer : ILocalUser
        {
            public bool signedIn;
            public string id => "local-player";

            public void Authenticate(Action<bool> callback)
            {
                signedIn = Engine.networkOn;
                callback(signedIn);
            }
        }

        class Score : IScore
        {
            public Score(string userID, long value, int rank)
            {
                this.userID = userID;
                this.value = value;
                this.rank = rank;
            }

            public string userID { get; }
            public long value { get; }
            public int rank { get; }
        }
    }
}

// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): the local
// user signs in at once, reported scores are kept per leaderboard and LoadScores returns the
// player's best, achievement progress is kept, and the leaderboard and achievement screens are
// printed as asked for.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum ResponseStatus { }

	public enum LeaderboardStart { PlayerCentered = 2 }

	public enum LeaderboardCollection { Public = 1 }

	public enum LeaderboardTimeSpan { AllTime = 3 }

	public class LeaderboardScoreData
	{
		public bool Valid { get; internal set; }
		public string Id { get; internal set; }
		public IScore PlayerScore { get; internal set; }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesUserProfile : IUserProfile
	{
		/// <summary>
		/// Only the player id is kept; the real profile also exposes the display name and avatar.
		/// </summary>
		protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
		{
			id = playerId;
		}

		public string id { get; private set; }
	}

	public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
	{
		internal PlayGamesLocalUser() : base("Player", "local-player", string.Empty)
		{
		}
	}

	public class PlayGamesScore : IScore
	{
		public long value { get; internal set; }
		public string formattedValue { get { return value.ToString(); } }
		public string userID { get; internal set; }
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		/// <summary>The best score reported on each leaderboard.</summary>
		public readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

		/// <summary>The progress reported for each achievement.</summary>
		public readonly Dictionary<string, double> achievementProgress = new Dictionary<string, double>();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance { get { return instance; } }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = instance;
			return instance;
		}

		public ILocalUser localUser { get { return user; } }

		/// <summary>
		/// Sign-in succeeds at once and ignores the user passed in; the real plugin signs in
		/// asynchronously and can fail.
		/// </summary>
		public void Authenticate(ILocalUser unused, Action<bool> callback)
		{
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!bestScores.TryGetValue(board, out long best) || score > best)
			{
				bestScores[board] = score;
			}
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievementProgress[achievementID] = progress;
			callback(true);
		}

		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			bestScores.TryGetValue(leaderboardId, out long best);
			callback(new LeaderboardScoreData
			{
				Valid = true,
				Id = leaderboardId,
				PlayerScore = new PlayGamesScore { value = best, userID = user.id }
			});
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("Play Games: achievements screen shown");
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("Play Games: leaderboards screen shown");
		}
	}
}

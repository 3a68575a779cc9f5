/*
 * Wraps Unity's Social API on the Google Play Games platform for sign-in, leaderboards and
 * achievements. Init sets the default leaderboard id, makes Play Games the active Social platform
 * and starts sign-in; the result arrives later and is stored in loginSuccessful. Score and
 * achievement reports are sent only when that flag is true, while the leaderboard and achievement
 * screens open without checking it. Character names are turned into leaderboard or achievement ids
 * by two if-chains, and a character's best score is fetched asynchronously into
 * recordForSelectedCharacter, with recordReceived telling callers when it has arrived.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;
using System;

public class SocialManager : MonoBehaviour {

	/// <summary>
	/// Written only by ProcessAuthentication; while false, ReportScore and ReportAchievement send
	/// nothing and log nothing.
	/// </summary>
	public bool loginSuccessful;
	public int recordForSelectedCharacter;
	/// <summary>
	/// Set to false at the start of each GetHighScoreForCharacter call, and set to true only when a
	/// score for the player comes back.
	/// </summary>
	public bool recordReceived;
	private string leaderboardId;

	public void Init() {
		leaderboardId = "YOUR_LEADERBOARD_ID_DEFAULT";
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
		// Authenticate returns at once and ProcessAuthentication runs later, so reports made in
		// between are silently dropped because loginSuccessful is still false.
		Social.Active.Authenticate (Social.localUser, ProcessAuthentication);
	}

	void ProcessAuthentication (bool success) {
		if (success) {
			loginSuccessful = true;
			Debug.Log ("Authenticated, checking achievements");
			// Login successful
		} else {
			loginSuccessful = false;
			Debug.Log ("Failed to authenticate");
			// Login failed
		}
	}

	public void ReportScore (long score, string leaderboardName = "") {
		if (loginSuccessful) {
			// A null or empty name falls back to the id set in Init: ReportScore(1200) goes to the
			// default board, while ReportScore(1200, someId) goes to someId.
			if (leaderboardName == null || leaderboardName == String.Empty) {
				Debug.Log ("Reporting score " + score + " on leaderboard " + leaderboardId);
				Social.ReportScore (score, leaderboardId, (bool success) => {
					Debug.Log (success ? "Reported score successfully" : "Failed to report score");	
				});
			} else {
				Social.ReportScore (score, leaderboardName, (bool success) => {
					Debug.Log (success ? "Reported score successfully" : "Failed to report score");	
				});
			}
		}
	}

	public void ShowLeaderboard () {
		Social.ShowLeaderboardUI ();
	}

	public void ShowAchievements () {
		Social.ShowAchievementsUI ();	
	}

	#region Character leaderboards
	public void GetHighScoreForCharacter (string characterName) {
		string androidLeaderboardId = GetAndroidLeaderboardId (characterName);
		// Cleared before the request so that a true value left from an earlier character is not
		// read as this character's record.
		recordReceived = false;
		// PlayerCentered with a row count of 1 asks for a single public, all-time row around the
		// local player; the callback runs later, not inside this call.
		PlayGamesPlatform.Instance.LoadScores (androidLeaderboardId, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public,
			LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) => {
				Debug.Log (data.Valid);
				Debug.Log (data.Id);
				Debug.Log (data.PlayerScore);
				// No score of the player's on this board (or no valid answer): no record comes, and
				// the selection panel keeps showing it as unknown.
				if (data.PlayerScore == null) return;
				Debug.Log (data.PlayerScore.userID);
				Debug.Log (data.PlayerScore.formattedValue);
				// The score value is a long, so Convert.ToInt32 throws OverflowException above
				// int.MaxValue, which would leave recordReceived false.
				recordForSelectedCharacter = Convert.ToInt32 (data.PlayerScore.value);
				recordReceived = true;
			}
		);
	}
	#endregion

	/// <summary>
	/// String.Equals here is an exact, case-sensitive match, so "Skeleton" finds nothing; a null
	/// characterName throws NullReferenceException before any comparison.
	/// </summary>
	string GetAndroidLeaderboardId (string characterName) {
		if (characterName.Equals ("skeleton"))
			return "YOUR_LEADERBOARD_ID_SKELETON";
		else if (characterName.Equals ("thief"))
			return "YOUR_LEADERBOARD_ID_THIEF";
		else if (characterName.Equals ("viking"))
			return "YOUR_LEADERBOARD_ID_VIKING";
		else if (characterName.Equals ("werewolf"))
			return "YOUR_LEADERBOARD_ID_WEREWOLF";
		else if (characterName.Equals ("barbarian"))
			return "YOUR_LEADERBOARD_ID_BARBARIAN";
		else if (characterName.Equals ("duke"))
			return "YOUR_LEADERBOARD_ID_DUKE";
		else if (characterName.Equals ("satyr"))
			return "YOUR_LEADERBOARD_ID_SATYR";
		else if (characterName.Equals ("amazon"))
			return "YOUR_LEADERBOARD_ID_AMAZON";
		else if (characterName.Equals ("knight"))
			return "YOUR_LEADERBOARD_ID_KNIGHT";
		else if (characterName.Equals ("golem"))
			return "YOUR_LEADERBOARD_ID_GOLEM";
		else if (characterName.Equals ("templar"))
			return "YOUR_LEADERBOARD_ID_TEMPLAR";
		else if (characterName.Equals ("dreadlord"))
			return "YOUR_LEADERBOARD_ID_DREADLORD";
		else if (characterName.Equals ("minotaur"))
			return "YOUR_LEADERBOARD_ID_MINOTAUR";
		else if (characterName.Equals ("princess"))
			return "YOUR_LEADERBOARD_ID_PRINCESS";
		else if (characterName.Equals ("angel"))
			return "YOUR_LEADERBOARD_ID_ANGEL";
		else if (characterName.Equals ("samurai"))
			return "YOUR_LEADERBOARD_ID_SAMURAI";
		else if (characterName.Equals ("serpent"))
			return "YOUR_LEADERBOARD_ID_SERPENT";
		else if (characterName.Equals ("valkyrie"))
			return "YOUR_LEADERBOARD_ID_VALKYRIE";
		else if (characterName.Equals ("centaur"))
			return "YOUR_LEADERBOARD_ID_CENTAUR";
		else if (characterName.Equals ("champion"))
			return "YOUR_LEADERBOARD_ID_CHAMPION";
		else if (characterName.Equals ("peasant"))
			return "YOUR_LEADERBOARD_ID_PEASANT";
		else if (characterName.Equals ("pirate"))
			return "YOUR_LEADERBOARD_ID_PIRATE";
		else if (characterName.Equals ("troubadour"))
			return "YOUR_LEADERBOARD_ID_TROUBADOUR";
		// Reached when no name matched; the empty id is still handed back to
		// GetHighScoreForCharacter, which sends the request with it.
		Debug.LogError ("Error: unknown character name");
		return String.Empty;
	}

	public void OpenSpecificLeaderboard (string characterName) {
		Social.ShowLeaderboardUI ();
	}

	public void ReportAchievement (string characterName) {
		string achievementId = GetAndroidAchievementId (characterName);
		if (loginSuccessful) {
			// A progress of 100.0 reports the achievement as fully complete. The id lookup runs
			// before the login check, so an unknown name logs its error even when not signed in.
			Social.ReportProgress (achievementId, 100.0d, (bool result) => {
				Debug.Log (result ? "Reported achievement" : "Failed to report achievement");
			});
		}
	}

	/// <summary>
	/// Uses the same exact matching as GetAndroidLeaderboardId, but the two lists differ: "spartan"
	/// has an achievement id here and no leaderboard id there.
	/// </summary>
	string GetAndroidAchievementId (string characterName) {
		if (characterName.Equals ("duke"))
			return "YOUR_ACHIEVEMENT_ID_DUKE";
		else if (characterName.Equals ("samurai"))
			return "YOUR_ACHIEVEMENT_ID_SAMURAI";
		else if (characterName.Equals ("serpent"))
			return "YOUR_ACHIEVEMENT_ID_SERPENT";
		else if (characterName.Equals ("angel"))
			return "YOUR_ACHIEVEMENT_ID_ANGEL";
		else if (characterName.Equals ("troubadour"))
			return "YOUR_ACHIEVEMENT_ID_TROUBADOUR";
		else if (characterName.Equals ("spartan"))
			return "YOUR_ACHIEVEMENT_ID_SPARTAN";
		else if (characterName.Equals ("barbarian"))
			return "YOUR_ACHIEVEMENT_ID_BARBARIAN";
		else if (characterName.Equals ("peasant"))
			return "YOUR_ACHIEVEMENT_ID_PEASANT";
		else if (characterName.Equals ("champion"))
			return "YOUR_ACHIEVEMENT_ID_CHAMPION";
		else if (characterName.Equals ("dreadlord"))
			return "YOUR_ACHIEVEMENT_ID_DREADLORD";
		else if (characterName.Equals ("templar"))
			return "YOUR_ACHIEVEMENT_ID_TEMPLAR";
		else if (characterName.Equals ("werewolf"))
			return "YOUR_ACHIEVEMENT_ID_WEREWOLF";
		else if (characterName.Equals ("minotaur"))
			return "YOUR_ACHIEVEMENT_ID_MINOTAUR";
		else if (characterName.Equals ("satyr"))
			return "YOUR_ACHIEVEMENT_ID_SATYR";
		else if (characterName.Equals ("pirate"))
			return "YOUR_ACHIEVEMENT_ID_PIRATE";
		else if (characterName.Equals ("amazon"))
			return "YOUR_ACHIEVEMENT_ID_AMAZON";
		else if (characterName.Equals ("golem"))
			return "YOUR_ACHIEVEMENT_ID_GOLEM";
		else if (characterName.Equals ("thief"))
			return "YOUR_ACHIEVEMENT_ID_THIEF";
		else if (characterName.Equals ("centaur"))
			return "YOUR_ACHIEVEMENT_ID_CENTAUR";
		else if (characterName.Equals ("skeleton"))
			return "YOUR_ACHIEVEMENT_ID_SKELETON";
		else if (characterName.Equals ("princess"))
			return "YOUR_ACHIEVEMENT_ID_PRINCESS";
		else if (characterName.Equals ("valkyrie"))
			return "YOUR_ACHIEVEMENT_ID_VALKYRIE";
		else if (characterName.Equals ("viking"))
			return "YOUR_ACHIEVEMENT_ID_VIKING";
		// An unknown name logs an error and returns an empty id, which ReportAchievement still
		// passes on if signed in.
		Debug.LogError ("Error: unknown character name");
		return String.Empty;
	}

}

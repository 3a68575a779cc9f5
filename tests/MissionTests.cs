/*
 * Checks the missions in the toolbox's mission data. GetProgress and GetMissionDescription read
 * the counters in Player.achievements. GivePrize adds the prize character to
 * Player.achievedCharacters once its counter reaches the limit, or when forced.
 */
using System.Linq;
using UnityEngine.Analytics;
using Xunit;

/// <summary>The mission rules that the unlock screen shows and the prizes rest on.</summary>
public class MissionTests : GameTest
{
	/// <summary>
	/// Picks the mission whose prize is the given character. First throws if none matches, so a
	/// renamed prize fails here.
	/// </summary>
	static Mission For(string prize)
	{
		return Toolbox.Instance.missionData.missions.First(m => m.prizeCharacterName == prize);
	}

	[Fact]
	public void ProgressComesFromTheSavedCountersAndDescriptionsWordWhatRemains()
	{
		Launch();
		Achievements a = Player.achievements;
		a.goalsMade = 100;
		a.matchesLost = 1;
		a.matchesWon = 2;
		a.matchesWonFlawless = 3;
		a.singlePlayerMatchesPlayed = 1;
		a.twoPlayerMatchesPlayed = 4;
		a.reachSpecificLevelXTimes[2] = 1;
		a.winSpecificEnemyXTimes["princess"] = 2;

		// The video mission reports -1 rather than a counted progress.
		Assert.Equal(-1, For("satyr").GetProgress());

		// Each expected number is the limit minus the counter set above. 100 goals against a limit
		// of 300 leave 200, 1 loss of 5 leaves 4, 2 wins of 100 leave 98, and 4 two-player matches
		// of 10 leave 6.
		Assert.Equal("Make 200 more goals to unlock", For("spartan").GetMissionDescription());
		Assert.Equal("Lose 4 more matches to unlock", For("peasant").GetMissionDescription());
		Assert.Equal("Win 98 more matches to unlock", For("serpent").GetMissionDescription());
		Assert.Equal("Win 2 more matches flawlessly to unlock", For("barbarian").GetMissionDescription());
		Assert.Equal("Play 2 more arcade matches to unlock", For("duke").GetMissionDescription());
		Assert.Equal("Play 6 more 2P matches to unlock", For("samurai").GetMissionDescription());
		Assert.Equal("Watch a video to unlock", For("satyr").GetMissionDescription());
		Assert.Equal("Reach 3rd stage 4 times to unlock", For("skeleton").GetMissionDescription());
		Assert.Equal("Reach 25th stage 3 times to unlock", For("dreadlord").GetMissionDescription());
		Assert.Equal("Beat the boss stage to unlock", For("minotaur").GetMissionDescription());
		Assert.Equal("Reach 7th stage with barbarian to unlock", For("amazon").GetMissionDescription());
		Assert.Equal("Beat princess 1 times to unlock", For("princess").GetMissionDescription());
		Assert.Equal("Lose at boss stage to unlock", For("viking").GetMissionDescription());
	}

	[Fact]
	public void APrizeIsGivenOnceAndOnlyAtOrPastTheLimitOrWhenForced()
	{
		Launch();
		int events = Analytics.events.Count;

		// One goal under the limit of 300 gives nothing.
		Player.achievements.goalsMade = 299;
		For("spartan").GivePrize();
		Assert.DoesNotContain("spartan", Player.achievedCharacters.ToArray());

		Player.achievements.goalsMade = 300;
		For("spartan").GivePrize();
		// A second call at the limit adds no second copy and no second characterAchieved event,
		// and the matching achievement is reported at 100 percent.
		For("spartan").GivePrize();
		Assert.Single(Player.achievedCharacters.ToArray(), c => c.Equals("spartan"));
		Assert.Single(Analytics.events.Skip(events), e => e.Key == "characterAchieved");
		Assert.Equal(100.0, GooglePlayGames.PlayGamesPlatform.Instance.achievementProgress["YOUR_ACHIEVEMENT_ID_SPARTAN"]);

		Player.achievements.matchesLost = 6;
		For("peasant").GivePrize();
		Assert.Contains("peasant", Player.achievedCharacters.ToArray());

		// Passing true gives the serpent although matchesWon is far below its limit. The reload
		// shows the prize was written to the save.
		For("serpent").GivePrize(true);
		Assert.Contains("serpent", Player.achievedCharacters.ToArray());
		SaveLoad.Load();
		Assert.Contains("serpent", Player.achievedCharacters.ToArray());
	}
}

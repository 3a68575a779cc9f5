using System.Linq;
using UnityEngine.Analytics;
using Xunit;

/// <summary>The mission rules that the unlock screen shows and the prizes rest on.</summary>
public class MissionTests : GameTest
{
	static Mission Of(Mission.MissionType type, int limit, int secondaryLimit = 0, string character = "")
	{
		return new Mission(type, "spartan", limit, secondaryLimit, character, "flavour");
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
		a.matchesLostFlawless = 1;
		a.reachSpecificLevelXTimes[2] = 1;
		a.winSpecificEnemyXTimes["princess"] = 2;
		a.winWithSpecificCharacterXTimes["knight"] = 1;

		Assert.Equal(100, Of(Mission.MissionType.goalsMade, 300).GetProgress());
		Assert.Equal(0, Of(Mission.MissionType.winSpecificEnemyXTimes, 3, 0, "nobody").GetProgress());
		Assert.Equal(-1, Of(Mission.MissionType.watchAd, 1).GetProgress());

		Assert.Equal("Make 200 more goals to unlock", Of(Mission.MissionType.goalsMade, 300).GetMissionDescription());
		Assert.Equal("Lose 4 more matches to unlock", Of(Mission.MissionType.matchesLost, 5).GetMissionDescription());
		Assert.Equal("Win 98 more matches to unlock", Of(Mission.MissionType.matchesWon, 100).GetMissionDescription());
		Assert.Equal("Win 2 more matches flawlessly to unlock", Of(Mission.MissionType.matchesWonFlawless, 5).GetMissionDescription());
		Assert.Equal("Play 2 more arcade matches to unlock", Of(Mission.MissionType.singlePlayerMatchesPlayed, 3).GetMissionDescription());
		Assert.Equal("Play 6 more 2P matches to unlock", Of(Mission.MissionType.twoPlayerMatchesPlayed, 10).GetMissionDescription());
		Assert.Equal("Watch a video to unlock", Of(Mission.MissionType.watchAd, 1).GetMissionDescription());
		Assert.Equal("Premium character", Of(Mission.MissionType.buyWithIAP, 1).GetMissionDescription());
		Assert.Equal("Reach 1st stage to unlock", Of(Mission.MissionType.reachSpecificLevelXTimes, 1, 0).GetMissionDescription());
		Assert.Equal("Reach 3rd stage 4 times to unlock", Of(Mission.MissionType.reachSpecificLevelXTimes, 5, 2).GetMissionDescription());
		Assert.Equal("Reach 2nd stage to unlock", Of(Mission.MissionType.reachSpecificLevelXTimes, 1, 1).GetMissionDescription());
		Assert.Equal("Reach 25th stage 3 times to unlock", Of(Mission.MissionType.reachSpecificLevelXTimes, 3, 24).GetMissionDescription());
		Assert.Equal("Beat the boss stage to unlock", Of(Mission.MissionType.reachSpecificLevelXTimes, 1, 10).GetMissionDescription());
		Assert.Equal("Beat the boss stage 3 times to unlock", Of(Mission.MissionType.reachSpecificLevelXTimes, 3, 10).GetMissionDescription());
		Assert.Equal("Reach 7th stage with barbarian to unlock", Of(Mission.MissionType.reachSpecificLevelWithCharacter, 6, 0, "barbarian").GetMissionDescription());
		Assert.Equal("Beat the boss stage with templar to unlock", Of(Mission.MissionType.reachSpecificLevelWithCharacter, 10, 0, "templar").GetMissionDescription());
		Assert.Equal("Beat princess 1 times to unlock", Of(Mission.MissionType.winSpecificEnemyXTimes, 3, 0, "princess").GetMissionDescription());
		Assert.Equal("Win 2 times with knight to unlock", Of(Mission.MissionType.winWithSpecificCharacterXTimes, 3, 0, "knight").GetMissionDescription());
		Assert.Equal("Lose 2 more matches flawlessly to unlock", Of(Mission.MissionType.matchesLostFlawless, 3).GetMissionDescription());
		Assert.Equal("Lose at boss stage to unlock", Of(Mission.MissionType.loseSpecificLevelXTimes, 1, 9).GetMissionDescription());
		Assert.Equal("Lose at 4th stage 2 times to unlock", Of(Mission.MissionType.loseSpecificLevelXTimes, 2, 3).GetMissionDescription());
	}

	[Fact]
	public void APrizeIsGivenOnceAndOnlyAtTheLimitOrWhenForced()
	{
		Launch();
		Mission spartan = Toolbox.Instance.missionData.missions.First(m => m.prizeCharacterName == "spartan");
		int events = Analytics.events.Count;

		Player.achievements.goalsMade = 299;
		spartan.GivePrize();
		Assert.DoesNotContain("spartan", Player.achievedCharacters.ToArray());

		Player.achievements.goalsMade = 301;
		spartan.GivePrize();
		Assert.DoesNotContain("spartan", Player.achievedCharacters.ToArray());

		Player.achievements.goalsMade = 300;
		spartan.GivePrize();
		spartan.GivePrize();
		Assert.Single(Player.achievedCharacters.ToArray(), c => c.Equals("spartan"));
		Assert.Single(Analytics.events.Skip(events), e => e.Key == "characterAchieved");
		Assert.Equal(100.0, GooglePlayGames.PlayGamesPlatform.Instance.achievementProgress["YOUR_ACHIEVEMENT_ID_SPARTAN"]);

		Mission serpent = Toolbox.Instance.missionData.missions.First(m => m.prizeCharacterName == "serpent");
		serpent.GivePrize(true);
		Assert.Contains("serpent", Player.achievedCharacters.ToArray());
		SaveLoad.Load();
		Assert.Contains("serpent", Player.achievedCharacters.ToArray());
	}
}

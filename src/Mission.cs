/*
 * Describes one character-unlock goal and checks it against the shared player data in
 * Toolbox.Instance.playerDataObject. The mission type picks which achievements counter GetProgress
 * reads, and it reads that counter fresh on each call. GetMissionDescription turns limit minus
 * that progress into player-facing text. GivePrize adds prizeCharacterName to achievedCharacters
 * once nothing remains, then saves and reports it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class Mission
{
	/// <summary>
	/// Members are numbered from 0 in declaration order, so inserting one before the end shifts the
	/// value of every later member.
	/// </summary>
	public enum MissionType { 
		singlePlayerMatchesPlayed = 0, 
		twoPlayerMatchesPlayed, 
		matchesWon, 
		matchesLost, 
		matchesWonFlawless,
		goalsMade,
		watchAd,
		reachSpecificLevelXTimes,
		reachSpecificLevelWithCharacter,
		winSpecificEnemyXTimes,
		winWithSpecificCharacterXTimes,
		loseSpecificLevelXTimes,
		matchesLostFlawless,
		buyWithIAP
	}

	public MissionType missionType;
	public string prizeCharacterName;
	/// <summary>
	/// Target count that progress is measured against, except for reachSpecificLevelWithCharacter,
	/// where the description treats it as the zero-based stage index.
	/// </summary>
	public int limit;
	/// <summary>
	/// Zero-based stage index, used as the dictionary key for reachSpecificLevelXTimes and
	/// loseSpecificLevelXTimes.
	/// </summary>
	public int secondaryLimit;
	/// <summary>
	/// Character name, used as the dictionary key for the per-character mission types and shown in
	/// their descriptions.
	/// </summary>
	public string character;
	public string flavorText;

	int progress;

	public Mission(MissionType missionType, string prizeCharacterName, int limit, int secondaryLimit, string character, string flavorText)
	{
		this.missionType = missionType;
		this.prizeCharacterName = prizeCharacterName;
		this.limit = limit;
		this.secondaryLimit = secondaryLimit;
		this.character = character;
		this.flavorText = flavorText;
		this.progress = 0;
	}

	public int GetProgress()
	{
		// Plain counters are returned directly; the per-stage and per-character types look up a
		// dictionary keyed by secondaryLimit or character.
		if (missionType == MissionType.goalsMade)
		{
			return Toolbox.Instance.playerDataObject.achievements.goalsMade;
		}
		else if (missionType == MissionType.matchesLost)
		{
			return Toolbox.Instance.playerDataObject.achievements.matchesLost;
		}
		else if (missionType == MissionType.matchesWon)
		{
			return Toolbox.Instance.playerDataObject.achievements.matchesWon;
		}
		else if (missionType == MissionType.matchesWonFlawless)
		{
			return Toolbox.Instance.playerDataObject.achievements.matchesWonFlawless;
		}
		else if (missionType == MissionType.singlePlayerMatchesPlayed)
		{
			return Toolbox.Instance.playerDataObject.achievements.singlePlayerMatchesPlayed;
		}
		else if (missionType == MissionType.twoPlayerMatchesPlayed)
		{
			return Toolbox.Instance.playerDataObject.achievements.twoPlayerMatchesPlayed;
		}
		else if (missionType == MissionType.reachSpecificLevelXTimes)
		{
			int count = -1;
			// TryGetValue writes the default 0 to count on a miss, so a stage never reached yields
			// 0 rather than -1.
			Toolbox.Instance.playerDataObject.achievements.reachSpecificLevelXTimes.TryGetValue(secondaryLimit, out count);

			return count;
		}
		else if (missionType == MissionType.reachSpecificLevelWithCharacter)
		{
			int count = -1;
			Toolbox.Instance.playerDataObject.achievements.reachSpecificLevelWithCharacter.TryGetValue(character, out count);

			return count;
		}
		else if (missionType == MissionType.winSpecificEnemyXTimes)
		{
			int count = -1;
			Toolbox.Instance.playerDataObject.achievements.winSpecificEnemyXTimes.TryGetValue(character, out count);

			return count;
		}
		else if (missionType == MissionType.winWithSpecificCharacterXTimes)
		{
			int count = -1;
			Toolbox.Instance.playerDataObject.achievements.winWithSpecificCharacterXTimes.TryGetValue(character, out count);

			return count;
		}
		else if (missionType == MissionType.matchesLostFlawless)
		{
			return Toolbox.Instance.playerDataObject.achievements.matchesLostFlawless;
		}
		else if (missionType == MissionType.loseSpecificLevelXTimes)
		{
			int count = -1;
			Toolbox.Instance.playerDataObject.achievements.loseSpecificLevelXTimes.TryGetValue(secondaryLimit, out count);

			return count;
		}

		// watchAd and buyWithIAP have no counter and fall through to -1.
		return -1;
	}

	public string GetMissionDescription()
	{
		if (missionType == MissionType.goalsMade)
		{
			// The remaining count is limit minus progress, which reaches 0 or goes negative once
			// the counter meets or passes the limit.
			return "Make " + (limit - GetProgress()) + " more goals to unlock";
		}
		else if (missionType == MissionType.matchesLost)
		{
			return "Lose " + (limit - GetProgress()) + " more matches to unlock";
		}
		else if (missionType == MissionType.matchesWon)
		{
			return "Win " + (limit - GetProgress()) + " more matches to unlock";
		}
		else if (missionType == MissionType.matchesWonFlawless)
		{
			return "Win " + (limit - GetProgress()) + " more matches flawlessly to unlock";
		}
		else if (missionType == MissionType.singlePlayerMatchesPlayed)
		{
			return "Play " + (limit - GetProgress()) + " more arcade matches to unlock";
		}
		else if (missionType == MissionType.twoPlayerMatchesPlayed)
		{
			return "Play " + (limit - GetProgress()) + " more 2P matches to unlock";
		}
		else if (missionType == MissionType.watchAd)
		{
			return "Watch a video to unlock";
		}
		else if (missionType == MissionType.buyWithIAP)
		{
			return "Premium character";
		}
		else if (missionType == MissionType.reachSpecificLevelXTimes)
		{
			string ordinalSuffix = string.Empty;
			// secondaryLimit is zero-based, so 2 gives stage 3 with the suffix rd; only 1, 2 and 3
			// get st, nd and rd, and every other number gets th.
			int stageNumber = secondaryLimit + 1;
			if (stageNumber == 1)
			{
				ordinalSuffix = "st";
			}
			else if (stageNumber == 2)
			{
				ordinalSuffix = "nd";
			}
			else if (stageNumber == 3)
			{
				ordinalSuffix = "rd";
			}
			else
			{
				ordinalSuffix = "th";
			}
			// Stage number 11 is worded as the boss stage; with limit 5 and progress 2 the text
			// reads Beat the boss stage 3 times to unlock.
			if (stageNumber == 11 && limit == 1)
			{
				return "Beat the boss stage to unlock";
			}
			else if (stageNumber == 11)
			{
				return "Beat the boss stage " + (limit - GetProgress()) + " times to unlock";
			}
			else if (limit == 1)
			{
				return "Reach " + stageNumber + ordinalSuffix + " stage to unlock";
			}
			else
			{
				return "Reach " + stageNumber + ordinalSuffix + " stage " + (limit - GetProgress()) + " times to unlock";
			}
		}
		else if (missionType == MissionType.reachSpecificLevelWithCharacter)
		{
			string ordinalSuffix = string.Empty;
			// Here limit, not secondaryLimit, is the stage index, and the text shows no remaining
			// count.
			int stageNumber = limit + 1;
			if (stageNumber == 1)
			{
				ordinalSuffix = "st";
			}
			else if (stageNumber == 2)
			{
				ordinalSuffix = "nd";
			}
			else if (stageNumber == 3)
			{
				ordinalSuffix = "rd";
			}
			else
			{
				ordinalSuffix = "th";
			}
			if (stageNumber == 11)
            {
				return "Beat the boss stage with " + character + " to unlock";
			}
			else
            {
				return "Reach " + stageNumber + ordinalSuffix + " stage with " + character + " to unlock";
			}
		}
		else if (missionType == MissionType.winSpecificEnemyXTimes)
		{
			return "Beat " + character + " " + (limit - GetProgress()) + " times to unlock";
		}
		else if (missionType == MissionType.winWithSpecificCharacterXTimes)
		{
			return "Win " + (limit - GetProgress()) + " times with " + character + " to unlock";
		}
		else if (missionType == MissionType.matchesLostFlawless)
		{
			return "Lose " + (limit - GetProgress()) + " more matches flawlessly to unlock";
		}
		else if (missionType == MissionType.loseSpecificLevelXTimes)
		{
			string ordinalSuffix = string.Empty;
			int stageNumber = secondaryLimit + 1;
			if (stageNumber == 1)
			{
				ordinalSuffix = "st";
			}
			else if (stageNumber == 2)
			{
				ordinalSuffix = "nd";
			}
			else if (stageNumber == 3)
			{
				ordinalSuffix = "rd";
			}
			else
			{
				ordinalSuffix = "th";
			}
			// In this branch, stage number 10 with limit 1 gets the boss wording; every other case
			// states the remaining count.
			if (stageNumber == 10 && limit == 1)
			{
				return "Lose at boss stage to unlock";
			}
			else
			{
				return "Lose at " + stageNumber + ordinalSuffix + " stage " + (limit - GetProgress()) + " times to unlock";
			}
		}

		// Every declared MissionType has a branch above, so this is returned only for a value
		// outside the enum's members.
		return "No mission description";
	}

	/// <summary>
	/// Awards once nothing remains (a counter past the limit included), or when forceReward is set.
	/// </summary>
	public void GivePrize(bool forceReward = false)
	{
		// Progress for watchAd and buyWithIAP is -1, so with limit 0 the remainder is 1 and only
		// forceReward can award them.
		if (((limit - GetProgress()) <= 0) || forceReward)
		{
			// only give the prize if the characer is not already awarded
			bool alreadyAwarded = false;
			// Linear scan over the ArrayList; the first element equal to prizeCharacterName marks
			// the prize as owned, so a repeat call adds no duplicate.
			for (int i = 0; i < Toolbox.Instance.playerDataObject.achievedCharacters.Count; i++)
			{
				if (Toolbox.Instance.playerDataObject.achievedCharacters[i].Equals(prizeCharacterName))
                {
					alreadyAwarded = true;
					break;
                }
			}
			if (!alreadyAwarded)
            {
				Toolbox.Instance.playerDataObject.achievedCharacters.Add(prizeCharacterName);
				// Saving right after the add persists the unlock before the achievement report and
				// analytics event, which fire only on the first award.
				SaveLoad.Save();

				Toolbox.Instance.socialManager.ReportAchievement(prizeCharacterName);

				Analytics.CustomEvent("characterAchieved", new Dictionary<string, object>
				{
					{ "name", prizeCharacterName},
				});
			}
		}
	}
}

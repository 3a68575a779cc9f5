/*
 * Builds the list of missions that unlock characters and makes sure each mission's saved
 * achievement counter has an entry. InitMissions replaces the list, then passes every mission
 * through CreateNewMission in a fixed order. That call order also becomes the list order.
 * CreateNewMission reaches the shared player data through Toolbox.Instance, so that data must be
 * available when InitMissions runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionData {
    /// <summary>
    /// Null until InitMissions is first called.
    /// </summary>
    public List<Mission> missions;

    public void InitMissions() {
        // A new list on each call means a second call does not duplicate missions, while counters
        // already in the achievement dictionaries keep their values.
        missions = new List<Mission>();

        // After the type come the prize character, limit, secondaryLimit, the character a counter
        // is keyed by (empty when the type uses none) and the flavour text.
        CreateNewMission(Mission.MissionType.winSpecificEnemyXTimes, "knight", 1, 0, "viking", "Honour. Diligence. Duty.");
        CreateNewMission(Mission.MissionType.reachSpecificLevelXTimes, "skeleton", 5, 2, string.Empty, "Bad to the bone");
        CreateNewMission(Mission.MissionType.matchesLost, "peasant", 5, 0, string.Empty, "Nobody is perfect");
        CreateNewMission(Mission.MissionType.singlePlayerMatchesPlayed, "duke", 3, 0, string.Empty, "Dashing Explorer!");
        CreateNewMission(Mission.MissionType.reachSpecificLevelXTimes, "thief", 3, 4, string.Empty, "Nice valuables you've got there...");

	    // Like matchesLost, goalsMade and the other plain count types, watchAd missions add no
	    // achievement entry in CreateNewMission.
	    CreateNewMission(Mission.MissionType.watchAd, "satyr", 1, 0, string.Empty, "Watch my furry pants dance!");

        CreateNewMission(Mission.MissionType.winSpecificEnemyXTimes, "princess", 3, 0, "princess", "Such an obnoxious family I have");
        CreateNewMission(Mission.MissionType.watchAd, "troubadour", 1, 0, string.Empty, "Every party needs a bard");

        CreateNewMission(Mission.MissionType.twoPlayerMatchesPlayed, "samurai", 10, 0, string.Empty, "Training alone only enhances your errors");
        CreateNewMission(Mission.MissionType.matchesWonFlawless, "barbarian", 5, 0, string.Empty, "What is best in life? Crush your opponents!");
        CreateNewMission(Mission.MissionType.loseSpecificLevelXTimes, "viking", 1, 9, string.Empty, "Death smiles at everyone. Viking smiles back!");

		// For reachSpecificLevelWithCharacter, the character argument ("barbarian" here) becomes
		// the dictionary key and the limit 6 becomes its first value.
		CreateNewMission(Mission.MissionType.reachSpecificLevelWithCharacter, "amazon", 6, 0, "barbarian", "Daughter of Ares and Harmonia");

        CreateNewMission(Mission.MissionType.winSpecificEnemyXTimes, "pirate", 10, 0, "pirate", "The horror of the seven seas!");

        CreateNewMission(Mission.MissionType.goalsMade, "spartan", 300, 0, string.Empty, "Crazy? Well this is Sparta after all");

        CreateNewMission(Mission.MissionType.reachSpecificLevelWithCharacter, "centaur", 7, 0, "amazon", "The centaur of attention");
        CreateNewMission(Mission.MissionType.reachSpecificLevelWithCharacter, "templar", 5, 0, "knight", "My path is pure and righteous");
        CreateNewMission(Mission.MissionType.reachSpecificLevelXTimes, "minotaur", 1, 10, string.Empty, "Where there's a labyrinth, there's a minotaur");
        CreateNewMission(Mission.MissionType.reachSpecificLevelWithCharacter, "valkyrie", 9, 0, "viking", "Walk with me to the afterlife!");

        CreateNewMission(Mission.MissionType.reachSpecificLevelWithCharacter, "golem", 12, 0, "minotaur", "Rocky road for you!");
        CreateNewMission(Mission.MissionType.matchesWon, "serpent", 100, 0, string.Empty, "Snake will always bite back!");

        CreateNewMission(Mission.MissionType.reachSpecificLevelWithCharacter, "angel", 14, 0, "templar", "Justice above all");

        CreateNewMission(Mission.MissionType.reachSpecificLevelXTimes, "dreadlord", 3, 24, string.Empty, "You are not worthy!");
    }

    /// <summary>
    /// Creates one mission and, for the keyed mission types, seeds the matching achievement
    /// dictionary before adding the mission to the list.
    /// </summary>
    private void CreateNewMission(Mission.MissionType missionType, string prizeCharacterName, int limit, int secondaryLimit, string character, string flavorText) {
        var mission = new Mission(missionType, prizeCharacterName, limit, secondaryLimit, character, flavorText);

        // Keys are added only when missing, so a counter restored from a save keeps its progress,
        // and two missions with the same key share one counter.
        if (missionType == Mission.MissionType.reachSpecificLevelXTimes) {
            // Level-based types key by secondaryLimit: the skeleton mission seeds key 2, thief 4,
            // minotaur 10 and dreadlord 24, each starting at 0.
            if (!Toolbox.Instance.playerDataObject.achievements.reachSpecificLevelXTimes.ContainsKey(secondaryLimit)) {
                Toolbox.Instance.playerDataObject.achievements.reachSpecificLevelXTimes.Add(secondaryLimit, 0);
            }
        }
        else if (missionType == Mission.MissionType.reachSpecificLevelWithCharacter) {
            if (!Toolbox.Instance.playerDataObject.achievements.reachSpecificLevelWithCharacter.ContainsKey(character)) {
                // Unlike the other dictionaries, the seed here is limit rather than 0: for the
                // centaur mission, "amazon" starts at 7 if it is absent.
                Toolbox.Instance.playerDataObject.achievements.reachSpecificLevelWithCharacter.Add(character, limit);
            }
        }
        else if (missionType == Mission.MissionType.winSpecificEnemyXTimes) {
            if (!Toolbox.Instance.playerDataObject.achievements.winSpecificEnemyXTimes.ContainsKey(character)) {
                Toolbox.Instance.playerDataObject.achievements.winSpecificEnemyXTimes.Add(character, 0);
            }
        }
        else if (missionType == Mission.MissionType.winWithSpecificCharacterXTimes) {
            if (!Toolbox.Instance.playerDataObject.achievements.winWithSpecificCharacterXTimes.ContainsKey(character)) {
                Toolbox.Instance.playerDataObject.achievements.winWithSpecificCharacterXTimes.Add(character, 0);
            }
        }
        else if (missionType == Mission.MissionType.loseSpecificLevelXTimes) {
            // The viking mission seeds key 9 with 0.
            if (!Toolbox.Instance.playerDataObject.achievements.loseSpecificLevelXTimes.ContainsKey(secondaryLimit)) {
                Toolbox.Instance.playerDataObject.achievements.loseSpecificLevelXTimes.Add(secondaryLimit, 0);
            }
        }

        // Added last, so the list follows the call order in InitMissions.
        missions.Add(mission);
    }
}

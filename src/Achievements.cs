/*
 * Serializable record of match achievement counters: seven running totals and five tallies keyed
 * by int or by string.
 */
using System.Collections.Generic;

[System.Serializable]
public class Achievements
{
    public int singlePlayerMatchesPlayed;
    public int twoPlayerMatchesPlayed;
    public int matchesWon;
    public int matchesLost;
    public int matchesWonFlawless;
    public int goalsMade;
    public int matchesLostFlawless;

    public Dictionary<int, int> reachSpecificLevelXTimes;
    public Dictionary<string, int> reachSpecificLevelWithCharacter;
    public Dictionary<string, int> winSpecificEnemyXTimes;
    public Dictionary<string, int> winWithSpecificCharacterXTimes;
    public Dictionary<int, int> loseSpecificLevelXTimes;

    /// <summary>
    /// Zeroes every total and creates each dictionary empty, so a fresh instance can be counted
    /// into without null checks. A key must still be added before it is read, because the
    /// Dictionary indexer throws on a missing key.
    /// </summary>
    public Achievements()
    {
        singlePlayerMatchesPlayed = 0;
        twoPlayerMatchesPlayed = 0;
        matchesWon = 0;
        matchesLost = 0;
        matchesWonFlawless = 0;
        goalsMade = 0;
        matchesLostFlawless = 0;

        reachSpecificLevelXTimes = new Dictionary<int, int>();
        reachSpecificLevelWithCharacter = new Dictionary<string, int>();
        winSpecificEnemyXTimes = new Dictionary<string, int>();
        winWithSpecificCharacterXTimes = new Dictionary<string, int>();
        loseSpecificLevelXTimes = new Dictionary<int, int>();
    }
}

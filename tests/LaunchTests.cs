/*
 * Two launches check the save file. The first writes fresh player data with the knight and the
 * default mission counters, and a saved change is read back by the next Launch. A save built with
 * BinaryFormatter that holds a StringBuilder is refused at launch and logged as an exception, and
 * the menu still works afterwards.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void FirstRunWritesFreshPlayerDataAndASecondLaunchReadsItBack()
	{
		Launch();

		Assert.Equal(new object[] { "knight" }, Player.achievedCharacters.ToArray());
		Assert.Equal(new object[] { "knight" }, Player.unlockedCharacters.ToArray());
		Assert.Equal(0, Player.matchLevel);
		Assert.True(File.Exists(Path.Combine(saveFolder, "savedGame.gd")));
		Achievements counters = Player.achievements;
		Assert.Equal(new[] { 2, 4, 10, 24 }, counters.reachSpecificLevelXTimes.Keys.OrderBy(k => k));
		Assert.Equal(new[] { "amazon:7", "barbarian:6", "knight:5", "minotaur:12", "templar:14", "viking:9" },
			counters.reachSpecificLevelWithCharacter.Select(p => p.Key + ":" + p.Value).OrderBy(s => s));
		Assert.Equal(new[] { "pirate", "princess", "viking" }, counters.winSpecificEnemyXTimes.Keys.OrderBy(k => k));
		Assert.Equal(new[] { 9 }, counters.loseSpecificLevelXTimes.Keys);

		// The changes are made in memory and written by SaveLoad.Save, so the second Launch has to
		// read them back from disk; unlockedCharacters is left alone and stays only the knight.
		Player.matchLevel = 4;
		Player.achievedCharacters.Add("thief");
		Player.achievements.reachSpecificLevelXTimes[4] = 2;
		SaveLoad.Save();
		Launch();

		Assert.Equal(4, Player.matchLevel);
		Assert.Equal(new object[] { "knight", "thief" }, Player.achievedCharacters.ToArray());
		Assert.Equal(new object[] { "knight" }, Player.unlockedCharacters.ToArray());
		Assert.Equal(2, Player.achievements.reachSpecificLevelXTimes[4]);
	}

	[Fact]
	public void ASaveHoldingATypeFromOutsideTheGameIsRefusedAtLaunchAndLoggedAndTheGameRunsOn()
	{
		// Dispose fails the test on any logged "Error: ...Exception" line unless this flag is set,
		// and the refused save must log one.
		scriptErrorExpected = true;
		PlayerDataObject tampered = new PlayerDataObject();
		tampered.achievedCharacters.Add(new StringBuilder("knight"));
		// The folder is named by a fresh GUID and no Launch has run yet, so it has to be created
		// before the save file is written into it.
		Directory.CreateDirectory(saveFolder);
		using (FileStream file = File.Create(Path.Combine(saveFolder, "savedGame.gd")))
		{
			new BinaryFormatter().Serialize(file, tampered);
		}

		Launch();
		Assert.Contains("SerializationException: Unexpected type in saved game: System.Text.StringBuilder", output.ToString());
		Assert.Empty(Player.achievedCharacters);
		Do("tap Settings", "wait 0.5");
		// The Settings panel sliding in to x 0 shows the menu still answers taps after the save
		// was refused.
		Assert.Equal(0f, Menu.settingsMenu.transform.localPosition.x);
	}
}

using System.IO;
using System.Linq;
using System.Runtime.Serialization;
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
		Assert.Equal(11, Toolbox.Instance.characterStages.Length);
		Assert.Equal(12, Toolbox.Instance.extraCharacterStages.Length);
		Assert.Equal(22, Toolbox.Instance.missionData.missions.Count);
		Achievements counters = Player.achievements;
		Assert.Equal(new[] { 2, 4, 10, 24 }, counters.reachSpecificLevelXTimes.Keys.OrderBy(k => k));
		Assert.Equal(new[] { "amazon:7", "barbarian:6", "knight:5", "minotaur:12", "templar:14", "viking:9" },
			counters.reachSpecificLevelWithCharacter.Select(p => p.Key + ":" + p.Value).OrderBy(s => s));
		Assert.Equal(new[] { "pirate", "princess", "viking" }, counters.winSpecificEnemyXTimes.Keys.OrderBy(k => k));
		Assert.Equal(new[] { 9 }, counters.loseSpecificLevelXTimes.Keys);
		Assert.True(Toolbox.Instance.adManager.AdReady("video"));
		Assert.True(Toolbox.Instance.socialManager.loginSuccessful);
		Assert.Equal(string.Empty, Toolbox.Instance.purchaser.GetLocalizedPrice(Purchaser.kProductIDRemoveAds));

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
	public void ASaveHoldingATypeFromOutsideTheGameIsRefusedAndThePlayerDataStays()
	{
		Launch();
		PlayerDataObject current = Player;
		PlayerDataObject tampered = new PlayerDataObject();
		tampered.achievedCharacters.Add(new StringBuilder("knight"));
		using (FileStream file = File.Create(Path.Combine(saveFolder, "savedGame.gd")))
		{
			new BinaryFormatter().Serialize(file, tampered);
		}

		Assert.Throws<SerializationException>(() => SaveLoad.Load());
		Assert.Same(current, Player);
	}
}

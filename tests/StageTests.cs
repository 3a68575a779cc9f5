/*
 * Plays arcade and two-player matches through the menu and checks what Game, Menu and Player do at
 * each stage. It covers the boss at stage 9, hordes or single opponents from stage 10, the
 * continue options after a loss, the ad counter, pause and concede, the main-menu button and the
 * tutorial hints. A contact of the football with GoalRight is a goal for the player, and one with
 * GoalLeft is a goal against. Printed counts how often a service line reached the output.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The stage jobs: the boss, endless stages, after a loss, pause and leave, the tutorial.</summary>
public class StageTests : GameTest
{
	/// <summary>Into an arcade match at that stage, past the hint it shows unless asked not to.</summary>
	void PlayStage(int matchLevel, bool closeHint = true)
	{
		Launch();
		Player.matchLevel = matchLevel;
		Do("tap Arcade", "wait 1", "tap Play", "wait 4");
		// The hint does not show on every start, so it is closed only when Game reports it
		// visible.
		if (closeHint && Game.tutorialVisible)
		{
			Do("tap CloseTutorial", "wait 2");
		}
	}

	void Goals(string goal, int count, float wait = 2f)
	{
		for (int i = 0; i < count; i++)
		{
			// The wait after each contact lets the goal's effects play out before the next one.
			// Longer waits are passed where a goal sets off a longer sequence, as with the boss.
			Do("contact Football(Clone) " + goal, "wait " + wait);
		}
	}

	int Printed(string line)
	{
		// Regex.Escape makes the line match literally, so dots in it count only as dots.
		return Regex.Matches(output.ToString(), Regex.Escape(line)).Count;
	}

	static CharacterController Fighter(GameObject go)
	{
		return go.GetComponent<CharacterController>();
	}

	static bool Shown(Component c)
	{
		return c.gameObject.activeInHierarchy;
	}

	[Fact]
	public void TheBossSwapsTauntsGrowsSummonsMinionsAndWantsAFourthGoal()
	{
		PlayStage(9);
		GameObject boss = Game.character2;
		AIBehaviour.AIType before = boss.GetComponent<AIBehaviour>().aiType;

		// The first player goal makes the boss change its AI type and speak. It is still at normal
		// height at that moment, and 0.3 s later it has grown, is stunned and is tinted.
		Do("contact Football(Clone) GoalRight", "wait 2.2");
		Assert.NotEqual(before, boss.GetComponent<AIBehaviour>().aiType);
		Assert.True(Fighter(boss).speechBubble.activeSelf);
		Assert.NotEqual(string.Empty, Fighter(boss).speechBubbleText.text);
		Assert.Equal(1f, boss.transform.localScale.y);
		Do("wait 0.3");
		Assert.True(boss.transform.localScale.y > 1f);
		Assert.True(Fighter(boss).stunned);
		Assert.True(boss.transform.Find("Body").GetComponent<SpriteRenderer>().color.g < 1f);
		// The minion comes in steps. First the spawn effect reaches full opacity, then the
		// skeleton appears 0.2 s later, and the ball stays held for another 1.7 s.
		Do("wait 3.6");
		Assert.Equal(1f, Game.minionSpawnEffect.GetComponent<SpriteRenderer>().color.a);
		Assert.Null(Game.extraCharacters2);
		Do("wait 0.2");
		Assert.Equal(new[] { "skeleton2(Clone)" }, Game.extraCharacters2.Select(m => m.name));
		Assert.True(Fighter(Game.extraCharacters2[0]).aiPlayer);
		Assert.True(Game.ball.GetComponent<Rigidbody2D>().isKinematic);
		Do("wait 1.7");
		Assert.False(Game.ball.GetComponent<Rigidbody2D>().isKinematic);

		// Three player goals would end a normal match. Here the target has risen to 4, three extra
		// fighters are out and the match goes on.
		Goals("GoalRight", 2, 8f);
		Assert.NotEqual(before, boss.GetComponent<AIBehaviour>().aiType);
		Assert.Equal(4, Game.scoreToEndGame);
		Assert.Equal(3, Game.extraCharacters2.Length);
		Assert.False(Game.gameEnded);

		// The fourth goal ends the match. The target returns to 3, the boss is back near its
		// normal size, and the stage goes from 9 to 10.
		Goals("GoalRight", 1, 4f);
		Assert.True(Shown(Game.continueButton));
		Assert.Equal(3, Game.scoreToEndGame);
		Assert.InRange(boss.transform.localScale.y, 0.98f, 1.02f);
		Assert.Equal(10, Player.matchLevel);
	}

	[Fact]
	public void TheBossRulesHoldOnlyForAPlayerAgainstTheAi()
	{
		Launch();
		Player.matchLevel = 9;
		// In a two-player match the first goal leaves the ball free. Three goals end the match at
		// 3, with no minions, no growth and no change of stage.
		Do("tap 2 Players", "wait 4", "tap CloseTutorial", "wait 2");
		Goals("GoalRight", 1);
		Assert.False(Game.ball.GetComponent<Rigidbody2D>().isKinematic);
		Goals("GoalRight", 2, 7f);
		Assert.Equal(3, Game.scoreToEndGame);
		Assert.True(Game.gameEnded);
		Assert.Null(Game.extraCharacters2);
		Assert.Equal(1f, Game.character2.transform.localScale.y);
		Assert.Equal(9, Player.matchLevel);

		// Nor does player 2's win count as a loss at the boss stage for the viking's mission.
		Do("tap Continue", "wait 4", "tap CloseTutorial", "wait 2");
		Goals("GoalLeft", 3, 4f);
		Assert.True(Game.gameEnded);
		Assert.Equal(0, Player.achievements.loseSpecificLevelXTimes[9]);
		Assert.DoesNotContain("viking", Player.achievedCharacters.ToArray());
	}

	[Fact]
	public void EndlessStagesBringAHordeOrOneOpponentFromTheStage10List()
	{
		Launch();
		Player.matchLevel = 10;
		Do("tap Arcade", "wait 1");
		// Seeding before Play fixes the random choice, and seed 0 gives a horde here.
		Random.InitState(0);
		Do("tap Play", "wait 4", "tap CloseTutorial", "wait 1");
		GameObject[] horde = Game.extraCharacters2;
		// The horde array starts with the main opponent. Its names, with "2(Clone)" added, must
		// equal one row of extraCharacterStages in order. The second fighter is a defender that
		// starts 5 units further along x.
		Assert.Same(Game.character2, horde[0]);
		Assert.Contains(Toolbox.Instance.extraCharacterStages, row => row.Select(n => n + "2(Clone)").SequenceEqual(horde.Select(m => m.name)));
		Assert.All(horde, m => Assert.True(Fighter(m).aiPlayer));
		Assert.Equal(AIBehaviour.AIType.Defender, horde[1].GetComponent<AIBehaviour>().aiType);
		Assert.Equal(Fighter(horde[0]).startingPosition.x + 5f, Fighter(horde[1]).startingPosition.x);

		Goals("GoalRight", 3);
		// After the horde loses, every fighter in it moves towards positive x.
		Assert.All(horde, m => Assert.True(m.GetComponent<Rigidbody2D>().velocity.x > 0f));
		Do("wait 2");
		// Seed 1 gives a single opponent from the stage-10 list. The old horde objects are
		// destroyed, which Unity's == null reports.
		Random.InitState(1);
		Do("tap Continue", "wait 1");
		Assert.Null(Game.extraCharacters2);
		Assert.All(horde, m => Assert.True(m == null));
		Assert.Contains(Game.character2.name.Replace("2(Clone)", string.Empty), Toolbox.Instance.characterStages[10]);
		Assert.True(Fighter(Game.character2).aiPlayer);
	}

	[Fact]
	public void AfterALossAVideoContinuesTheStageAndEveryFifthRematchShowsOne()
	{
		PlayStage(3);
		Goals("GoalLeft", 3);
		// The video continue keeps the stage at 3, marks the continue as used and resumes play at
		// normal speed.
		Do("wait 2", "tap ContinueWithAd", "wait 1");
		Assert.Equal(1, Printed("Ads: video rewardedVideo shown to the end"));
		Assert.Equal(3, Player.matchLevel);
		Assert.True(Player.continueWithAdUsed);
		Assert.False(Shown(Game.endScreen));
		Assert.Equal(1f, Time.timeScale);

		Goals("GoalLeft", 3);
		Do("wait 2");
		// After the second loss, the video continue is no longer offered.
		Assert.False(Shown(Game.continueWithAdButton));

		for (int rematch = 1; rematch <= 5; rematch++)
		{
			Do("tap Restart", "wait 1", "tap CloseTutorial");
			Assert.False(Player.continueWithAdUsed);
			// Each restart clears the continue flag and adds one to adCounter modulo 5. Rematches
			// 1 to 4 give counters 1 to 4 and no video. At rematch 5, 5 % 5 = 0 and 5 / 5 = 1, so
			// the counter wraps and one video ad has been shown.
			Assert.Equal(rematch % 5, Player.adCounter);
			Assert.Equal(rematch / 5, Printed("Ads: video video shown to the end"));
			Assert.False(Shown(Game.endScreen));
			Goals("GoalLeft", 3);
			Do("wait 2");
		}
	}

	[Fact]
	public void ContinuingNeedsALostStageAndWithAdsRemovedWorksOnce()
	{
		UnityPurchasing.PayForPurchases = true;
		Launch();
		Do("tap Settings", "wait 0.5", "tap RemoveAds", "wait 1", "tap Buy", "tap SettingsBack", "wait 0.5");
		Do("tap Arcade", "wait 1", "tap Play", "wait 4", "tap CloseTutorial", "wait 2");
		Goals("GoalLeft", 3);
		Do("wait 2");
		// After ads are removed, a loss at the starting stage offers no continue-once button.
		Assert.False(Shown(Game.continueOnceButton));

		Player.adCounter = 4;
		Player.matchLevel = 5;
		Do("tap Restart", "wait 1");
		// With the counter at 4, a restart raises it to 5 without wrapping, and no video is
		// printed.
		Assert.Equal(5, Player.adCounter);
		Goals("GoalLeft", 3);
		Do("wait 2");
		Assert.False(Shown(Game.continueWithAdButton));
		// At stage 5 the ad-free continue takes the place of the video one, and it keeps the stage
		// without showing any video.
		Assert.True(Shown(Game.continueOnceButton));
		Do("tap ContinueOnce", "wait 1");
		Assert.Equal(0, Printed("Ads: video"));
		Assert.Equal(5, Player.matchLevel);
		Assert.True(Player.continueWithAdUsed);

		Goals("GoalLeft", 3);
		Do("wait 2");
		// The next loss no longer shows the button, so it works once.
		Assert.False(Shown(Game.continueOnceButton));
	}

	[Fact]
	public void PauseStopsTimeAndConcedingResetsTheStageAndFadesBackToTheMenu()
	{
		PlayStage(3);
		Do("tap Pause");
		float time = Time.time;
		Do("wait 1");
		// While paused, Time.time does not move across a one-second wait.
		Assert.Equal(time, Time.time);
		Assert.True(Menu.pauseMenu1P.activeSelf);
		Assert.False(Menu.singlePlayerControls.activeSelf);

		Do("tap Resume", "wait 0.5");
		Assert.True(Time.time > time);
		Assert.False(Menu.pauseMenu1P.activeSelf);
		Assert.True(Menu.singlePlayerControls.activeSelf);

		Do("tap Pause", "tap Concede", "wait 5");
		// Conceding resets the stage to 0 both in memory and in the save. It then fades back to
		// the menu scene, where the AI match is playing.
		Assert.Equal(0, Player.matchLevel);
		SaveLoad.Load();
		Assert.Equal(0, Player.matchLevel);
		Assert.True(Menu.isMenuSceneActive);
		Assert.Equal(0f, Menu.mainMenu.transform.localPosition.x);
		Assert.False(Menu.uiCanvas.gameObject.activeSelf);
		Assert.False(Menu.fadeBottomLeft.gameObject.activeSelf);
		Assert.True(Fighter(Game.character1).aiPlayer);
		Assert.True(Fighter(Game.character2).aiPlayer);
	}

	[Fact]
	public void TheMainMenuButtonKeepsTheStageAndShowsAVideoFirstHalfTheTime()
	{
		Launch();
		Player.matchLevel = 4;
		HashSet<bool> videoFirst = new HashSet<bool>();
		// Whether a video plays first depends on Random, so seeds are tried until both outcomes
		// are seen. Twenty seeds without both fails the final check.
		for (int seed = 0; seed < 20 && videoFirst.Count < 2; seed++)
		{
			Do("tap 2 Players", "wait 4", "tap Pause2P");
			Assert.True(Menu.pauseMenu.activeSelf);
			Assert.False(Menu.pauseMenu1P.activeSelf);
			int videos = Printed("Ads: video video shown");
			Random.InitState(seed);
			Do("tap MainMenu2P", "wait 5");
			videoFirst.Add(Printed("Ads: video video shown") > videos);
			Assert.Equal(4, Player.matchLevel);
			Assert.Equal(0f, Menu.mainMenu.transform.localPosition.x);
			Assert.True(Fighter(Game.character1).aiPlayer);
		}
		Assert.Equal(2, videoFirst.Count);

		Toolbox.Instance.isStageLocked = true;
		Do("tap Arcade", "wait 1", "tap Play", "wait 4", "tap Pause", "tap Concede", "wait 5");
		// With the stage locked, conceding keeps stage 4 instead of resetting it.
		Assert.Equal(4, Player.matchLevel);
	}

	[Fact]
	public void HintsComeInTurnHoldTheMatchBackAndClosingOneStartsIt()
	{
		// The hint is left open so the state it holds the match in can be checked.
		PlayStage(0, false);
		BigKingBehaviour king = Menu.bigKingUI.GetComponent<BigKingBehaviour>();
		float plankDown = Game.plankBehaviour.transform.position.y;
		Do("wait 3");
		Assert.True(Menu.bigKingUI.activeSelf);
		Assert.Equal("Whoever burns the fool 3 times wins!", king.speakText.text);
		Assert.True(king.tutorialImage.activeSelf);
		Assert.False(Menu.singlePlayerControls.activeSelf);
		Assert.False(Menu.stageCrown.gameObject.activeSelf);
		Assert.True(Game.ball.GetComponent<Rigidbody2D>().isKinematic);
		Assert.Equal(plankDown, Game.plankBehaviour.transform.position.y);
		SaveLoad.Load();
		// The first hint is saved as tutorialState 1.
		Assert.Equal(1, Player.tutorialState);

		// Closing the hint frees the ball within 1.9 s, but the plank rises only after 2.2 s.
		Do("tap CloseTutorial", "wait 1.9");
		Assert.False(Menu.bigKingUI.activeSelf);
		Assert.True(Menu.singlePlayerControls.activeSelf);
		Assert.True(Menu.stageCrown.gameObject.activeSelf);
		Assert.False(Game.ball.GetComponent<Rigidbody2D>().isKinematic);
		Assert.Equal(plankDown, Game.plankBehaviour.transform.position.y);
		Do("wait 0.3");
		Assert.True(Game.plankBehaviour.transform.position.y > plankDown);

		string[] hints = { "Move by holding down the Arrow buttons.", "Attack and jump with the sword button." };
		for (int i = 0; i < 2; i++)
		{
			Do("tap Pause", "tap Concede", "wait 5", "tap Arcade", "wait 1", "tap Play", "wait 5");
			Assert.Equal(hints[i], king.speakText.text);
			Assert.Equal(i == 0, king.tutorialImageMove.activeSelf);
			Assert.Equal(i == 1, king.tutorialImageAttack.activeSelf);
			SaveLoad.Load();
			// The saved state goes 1, 2, 0. (i + 2) % 3 gives 2 after the second hint and 0 after
			// the third, so the hints start over.
			Assert.Equal((i + 2) % 3, Player.tutorialState);
			Do("tap CloseTutorial");
		}

		foreach (int stage in new[] { 9, 10 })
		{
			Do("tap Pause", "tap Concede", "wait 5");
			Player.matchLevel = stage;
			// These hints take longer to appear. Stage 9 announces the boss, and stage 10
			// congratulates the player on beating it.
			Do("tap Arcade", "wait 1", "tap Play", "wait 10");
			Assert.StartsWith(stage == 9 ? "Boss is waiting for you!" : "Congratulations! You have completed the boss stage!", king.speakText.text);
			Do("tap CloseTutorial");
		}
	}
}

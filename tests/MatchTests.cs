/*
 * Plays matches through the host's typed lines: tap, hold and release, contact, axis and wait.
 * Each test launches, usually enters an arcade match through Arcade, then drives the fighters, the
 * fool and the goals before checking GameManager, MenuHandler and the player data. Play depends on
 * order: it closes the tutorial only when Game reports it visible, then waits 2 s for the fool to
 * come into play. Goals spaces the goals 2 s apart, so the caller adds its own wait for the end
 * screen, 3.5 s in most tests. Setting Player.matchLevel or Toolbox.Instance.isStageLocked before
 * Arcade chooses the stage and how a result moves it.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>The match jobs: arcade and two-player start, fighter control, AI, goals and the match end.</summary>
public class MatchTests : GameTest
{
	static CharacterController Fighter(GameObject fighter) { return fighter.GetComponent<CharacterController>(); }

	/// <summary>Past the tutorial, if one shows, until the fool is in play.</summary>
	void Play()
	{
		// The tutorial is not always shown (the stage-3 start below asserts it hidden), so
		// CloseTutorial is tapped only when it is.
		if (Game.tutorialVisible)
		{
			Do("tap CloseTutorial");
		}
		Do("wait 2");
	}

	void Arcade()
	{
		Do("tap Arcade", "wait 1", "tap Play", "wait 2");
		Play();
	}

	/// <summary>The fool into a goal that many times, each after it is back in play.</summary>
	void Goals(string goal, int count)
	{
		for (int i = 0; i < count; i++)
		{
			// The last goal gets "wait 0", so the caller decides the wait after it; a count of 3
			// gives wait 2, wait 2, wait 0.
			Do("contact Football(Clone) " + goal, i < count - 1 ? "wait 2" : "wait 0");
		}
	}

	[Fact]
	public void PlayStartsTheChosenFighterAgainstTheStageOpponentWithPlankMusicAndTutorial()
	{
		Launch();
		// Taken after Launch, so only the events posted by the match start are checked.
		var sounds = SoundsFromNow();
		Do("tap Arcade", "wait 1", "tap Play", "wait 3");

		Assert.Equal("knight(Clone)", Game.character1.name);
		// The stage-1 opponent is one of two fighters, so either name is accepted.
		Assert.Contains(Game.character2.name, new[] { "skeleton2(Clone)", "peasant2(Clone)" });
		Assert.False(Fighter(Game.character1).aiPlayer);
		Assert.True(Fighter(Game.character2).aiPlayer);
		Assert.Equal("Football(Clone)", Game.ball.name);
		Assert.StartsWith("Level", Game.level.name);
		Assert.All(Game.items, item => Assert.True(item == null));
		Assert.Equal("Stage 1", Game.plankBehaviour.text.text);
		Assert.InRange(Game.plankBehaviour.transform.position.y, 60f, 80f);
		Assert.Contains("Music/Game/1/Play", sounds());

		// The plank shows matchLevel plus one: level 0 gave "Stage 1", so level 2 saved and
		// relaunched gives "Stage 3" and one item.
		Player.matchLevel = 2;
		SaveLoad.Save();
		Launch();
		Do("tap Arcade", "wait 1", "tap Play", "wait 2");

		Assert.Contains(Game.character2.name, new[] { "knight2(Clone)", "princess2(Clone)", "troubadour2(Clone)" });
		Assert.Single(Game.items, item => item != null);
		Assert.Equal("Stage 3", Game.plankBehaviour.text.text);
		Assert.False(Game.tutorialVisible);
		Assert.Equal(1, Player.tutorialState);
	}

	[Fact]
	public void TwoPlayersStartsTwoHumanUnlockedFightersWithTheirControlsAndNoPlank()
	{
		Launch();
		Player.achievedCharacters.Add("viking");
		Player.unlockedCharacters.Add("viking");
		Do("tap 2 Players", "wait 2");
		Play();

		string[] unlocked = Player.unlockedCharacters.Cast<string>().ToArray();
		Assert.Contains(Game.character1.name.Replace("(Clone)", ""), unlocked);
		// Opponents carry a 2 before "(Clone)", so "viking2(Clone)" strips to "viking" for the
		// unlocked check.
		Assert.Contains(Game.character2.name.Replace("2(Clone)", ""), unlocked);
		Assert.False(Fighter(Game.character1).aiPlayer);
		Assert.False(Fighter(Game.character2).aiPlayer);
		Assert.True(Menu.twoPlayerControls.activeInHierarchy);
		Assert.False(Menu.singlePlayerControls.activeInHierarchy);
		// A two-player match leaves the plank up at 190 with empty text.
		Assert.Equal(190f, Game.plankBehaviour.transform.position.y);
		Assert.Equal(string.Empty, Game.plankBehaviour.text.text);

		Do("hold P2Left", "wait 0.2");
		Assert.True(Game.character2.GetComponent<Rigidbody2D>().velocity.x < 0f);
	}

	[Fact]
	public void TheArrowsWalkAndTurnTheFighterAndTheSwordHitsAndKicksTheWayItFaces()
	{
		Launch();
		Arcade();
		CharacterController knight = Fighter(Game.character1);
		CharacterController opponent = Fighter(Game.character2);
		Rigidbody2D ball = Game.ball.GetComponent<Rigidbody2D>();

		// Holding left turns the knight to face left, so the left hit area is the one that strikes
		// below.
		Do("hold P1Left", "wait 0.2");
		Assert.True(knight.horizontalInput < 0f);
		Assert.True(knight.GetComponent<Rigidbody2D>().velocity.x < 0f);
		Assert.True(knight.frameAnimation.image.GetComponent<SpriteRenderer>().flipX);
		Assert.All(knight.shoulderJoints, joint => Assert.True(joint.motor.motorSpeed < 0f));
		// The 0.25 s after the release lets the attack animation begin.
		Do("release P1Left", "wait 0.5", "hold P1Up", "wait 0.1", "release P1Up", "wait 0.25");
		Assert.Equal("attack", knight.frameAnimation.currentAnimationName);

		Do("contact knight(Clone)/HitAreaLeft Football(Clone)", "contact knight(Clone)/HitAreaLeft " + Game.character2.name);
		Assert.True(ball.velocity.x < 0f);
		Assert.True(opponent.stunned);
		Assert.Equal("damage", opponent.frameAnimation.currentAnimationName);
		// The stun lasts under 0.6 s.
		Do("wait 0.6");
		Assert.False(opponent.stunned);

		// After turning right, a kick from the right kick area sets the fool's velocity to exactly
		// (1500, 2100).
		Do("hold P1Right", "wait 0.1", "release P1Right", "wait 0.5", "contact knight(Clone)/KickAreaRight Football(Clone)");
		Assert.False(knight.frameAnimation.image.GetComponent<SpriteRenderer>().flipX);
		Assert.Equal(new Vector2(1500f, 2100f), ball.velocity);
		Assert.Equal("kick", knight.frameAnimation.currentAnimationName);

		// An item staying in the hit area is struck once a swing.
		Launch();
		Player.matchLevel = 2;
		Arcade();
		GameObject item = Game.items.First(i => i != null);
		Rigidbody2D body = item.GetComponent<Rigidbody2D>();
		Do("hold P1Up", "wait 0.1", "release P1Up", "wait 0.25", "contact knight(Clone)/HitAreaRight " + item.name);
		Assert.True(body.velocity.x > 0f);
		body.velocity = Vector2.zero;
		// A second contact 0.02 s later, within the same swing, leaves the zeroed velocity
		// untouched.
		Do("wait 0.02", "contact knight(Clone)/HitAreaRight " + item.name);
		Assert.Equal(Vector2.zero, body.velocity);

		// With the keyboard, the axis line sets horizontalInput to exactly -1, and only the left
		// hit and kick areas stay active.
		Launch(useKeyboard: true);
		Arcade();
		knight = Fighter(Game.character1);
		Do("axis HorizontalP1 -1", "wait 0.1");
		Assert.Equal(-1f, knight.horizontalInput);
		Assert.True(knight.hitAreaLeft.activeSelf && knight.kickAreaLeft.activeSelf);
		Assert.False(knight.hitAreaRight.activeSelf || knight.kickAreaRight.activeSelf);
	}

	[Fact]
	public void TheAiChasesTheFoolJumpsAtTheOpponentAndADefenderHoldsItsGround()
	{
		Launch();
		Arcade();
		CharacterController ai = Fighter(Game.character2);

		// At the start the AI walks left without jumping; moving the player to (50, -60) makes it
		// jump.
		Do("wait 0.1");
		Assert.True(ai.horizontalInput < 0f);
		Assert.Equal(0f, ai.verticalInput);
		Game.character1.transform.position = new Vector3(50f, -60f, 0f);
		Do("wait 0.1");
		Assert.True(ai.verticalInput > 0f);

		Game.character1.transform.position = new Vector3(-60f, -60f, 0f);
		// As a Defender it walks right without jumping, jumps once the fool is at (60, 0), and
		// walks left when it is placed at x 130.
		Game.character2.GetComponent<AIBehaviour>().aiType = AIBehaviour.AIType.Defender;
		Do("wait 0.5");
		Assert.True(ai.horizontalInput > 0f);
		Assert.Equal(0f, ai.verticalInput);
		Game.ball.transform.position = new Vector3(60f, 0f, 0f);
		Do("wait 0.1");
		Assert.True(ai.verticalInput > 0f);
		Game.character2.transform.position = new Vector3(130f, -60f, 0f);
		Do("wait 0.1");
		Assert.True(ai.horizontalInput < 0f);
	}

	[Fact]
	public void TheAiIsWeakerAtTheFirstThreeStages()
	{
		// The expected rise in horizontalInput per step, by stage; at level 0 a rise of 0.04 over
		// 0.1 s, divided by 5, gives 0.008, checked to 4 decimals.
		float[] steps = { 0.008f, 0.018f, 0.028f, 0.058f };
		for (int level = 0; level < steps.Length; level++)
		{
			Launch();
			Player.matchLevel = level;
			Arcade();
			// Left of the fool, the dog turns to it and adds one step a fixed step (5 in 0.1 s).
			Game.character2.transform.position = new Vector3(-30f, -60f, 0f);
			Do("wait 0.1");
			float before = Fighter(Game.character2).horizontalInput;
			Do("wait 0.1");
			Assert.Equal(steps[level], (Fighter(Game.character2).horizontalInput - before) / 5f, 4);
		}
	}

	[Fact]
	public void AGoalScoresMakesTheKingLaughAndTheWizardBringsTheBurntFoolBack()
	{
		Launch();
		// A goal during the menu leaves CameraControl disabled, while a goal in a match enables
		// it.
		Do("wait 0.1", "contact Football(Clone) GoalRight", "wait 0.1");
		Assert.False(Camera.main.GetComponent<CameraControl>().enabled);

		Arcade();
		var sounds = SoundsFromNow();
		GameObject fool = Game.ball;
		BallBehaviour ball = fool.GetComponent<BallBehaviour>();
		// The fool is moved away first, so its return to startPosition 0.4 s after the goal shows
		// the wizard's reset.
		fool.transform.position = new Vector3(150f, -50f, 0f);
		Do("contact Football(Clone) GoalRight");

		Assert.Equal("1", Game.scoreTextP1.text);
		Assert.Equal("0", Game.scoreTextP2.text);
		Assert.Contains("King/Laugh", sounds());
		Assert.True(ball.burnEffect.activeSelf);
		Assert.True(fool.GetComponent<Rigidbody2D>().isKinematic);
		Assert.Equal("Untagged", fool.tag);
		Assert.True(Camera.main.GetComponent<CameraControl>().enabled);
		Assert.NotNull(Named("ConfetteExplosion(Clone)"));

		Do("wait 0.4");
		Assert.Equal(ball.startPosition, fool.transform.position);
		Assert.Equal(0f, fool.GetComponent<SpriteRenderer>().color.a);
		Assert.True(Named("Spell").activeSelf);
		Do("wait 1.5");
		// After 1.9 s in all, the fool is dynamic, opaque and tagged "Ball" again.
		Assert.False(fool.GetComponent<Rigidbody2D>().isKinematic);
		Assert.Equal(1f, fool.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal("Ball", fool.tag);

		// GoalLeft scores for player 2.
		Do("contact Football(Clone) GoalLeft");
		Assert.Equal("1", Game.scoreTextP2.text);
	}

	[Fact]
	public void TheThirdGoalOpensTheHatchAndAWinAgainstTheAiRaisesTheStage()
	{
		Launch();
		Arcade();
		var sounds = SoundsFromNow();
		// The third goal triggers the hatch; 2.1 s later its physics is on layer 14 and the
		// fighters move apart, and the end screen appears only after another 1.2 s.
		Goals("GoalRight", 3);
		Do("wait 2.1");

		Assert.Contains("Trapdoor", sounds());
		Assert.Equal(14, Named("HatchRight").transform.Find("HatchPhysics").gameObject.layer);
		Assert.True(Game.character1.GetComponent<Rigidbody2D>().velocity.x < 0f);
		Assert.True(Game.character2.GetComponent<Rigidbody2D>().velocity.x > 0f);
		Assert.False(Game.endScreen.gameObject.activeSelf);
		Do("wait 1.2");

		Assert.True(Game.endScreen.gameObject.activeSelf);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal("youWin", Game.victoryTextImage.sprite.name);
		Assert.All(Game.trumpets, t => Assert.True(t.gameObject.activeSelf));
		Assert.True(Game.continueButton.gameObject.activeSelf);
		Assert.False(Game.restartButton.gameObject.activeSelf);
		Assert.False(Game.characterUnlockedSpeechBubble.gameObject.activeSelf);
		Do("wait 1");
		Assert.NotEqual(1f, Game.continueButton.transform.localScale.x);
		Assert.Equal(1f, Game.menuButton.transform.localScale.x);
		// Reloading from disk proves the win was saved: matchLevel went from 0 to 1, with 3 goals
		// counted.
		SaveLoad.Load();
		Assert.Equal(1, Player.matchLevel);
		Assert.Equal(1, Player.achievements.matchesWon);
		Assert.Equal(3, Player.achievements.goalsMade);
		Assert.Equal(1, Player.achievements.singlePlayerMatchesPlayed);
	}

	[Fact]
	public void OnlyAThreeNilWinAgainstTheAiCountsAsFlawlessAndATwoPlayerMatchKeepsTheStage()
	{
		Launch();
		Arcade();
		// Conceding one goal makes the following 3-1 win count as a win but not as flawless; the
		// next 3-0 win does, and the stage rises from 0 to 2.
		Goals("GoalLeft", 1);
		Do("wait 2");
		Goals("GoalRight", 3);
		Do("wait 3.5", "tap Continue", "wait 1");
		Play();
		Goals("GoalRight", 3);
		Do("wait 3.5");
		Assert.Equal(1, Player.achievements.matchesWonFlawless);
		Assert.Equal(2, Player.matchLevel);

		// The two-player loss shows the continue button and leaves matchLevel and both flawless
		// counters unchanged.
		Do("tap Menu", "wait 2", "tap 2 Players", "wait 2");
		Play();
		Goals("GoalLeft", 3);
		Do("wait 3.5");
		Assert.Equal("p2Wins", Game.victoryTextImage.sprite.name);
		Assert.True(Game.continueButton.gameObject.activeSelf);
		Assert.Equal(1, Player.achievements.matchesWonFlawless);
		Assert.Equal(0, Player.achievements.matchesLostFlawless);
		Assert.Equal(1, Player.achievements.twoPlayerMatchesPlayed);
		Assert.Equal(2, Player.matchLevel);
	}

	[Fact]
	public void ALossSendsTheStageBackToOneUnlessItIsLockedAndOffersAContinue()
	{
		Launch();
		Player.matchLevel = 3;
		// While locked, Restart after a loss and Continue after a win both keep matchLevel at 3.
		Toolbox.Instance.isStageLocked = true;
		Arcade();
		Goals("GoalLeft", 3);
		Do("wait 3.5", "tap Restart", "wait 1");
		Assert.Equal(3, Player.matchLevel);
		Play();
		Goals("GoalRight", 3);
		Do("wait 3.5", "tap Continue", "wait 1");
		Assert.Equal(3, Player.matchLevel);

		Toolbox.Instance.isStageLocked = false;
		Play();
		Goals("GoalLeft", 3);
		Do("wait 3.5");
		Assert.Equal("youLose", Game.victoryTextImage.sprite.name);
		Assert.True(Game.restartButton.gameObject.activeSelf);
		Assert.False(Game.continueButton.gameObject.activeSelf);
		Assert.True(Game.continueWithAdButton.gameObject.activeSelf);
		Assert.False(Game.continueOnceButton.gameObject.activeSelf);
		// Both losses count, the locked one included; reloading shows the unlocked loss reset the
		// stage to 1, matchLevel 0.
		Assert.Equal(2, Player.achievements.matchesLost);
		Assert.Equal(2, Player.achievements.matchesLostFlawless);
		SaveLoad.Load();
		Assert.Equal(0, Player.matchLevel);
	}

	[Fact]
	public void AWinCountsStageMissionsGivesTheirPrizeOnceAndReportsTheStage()
	{
		Launch();
		Player.matchLevel = 1;
		// The counter starts at 4, so the win that reaches stage 2 makes it 5, adds the skeleton
		// and reports 2 to the knight's leaderboard.
		Player.achievements.reachSpecificLevelXTimes[2] = 4;
		Arcade();
		Goals("GoalRight", 3);
		Do("wait 3.5");

		Assert.Equal(5, Player.achievements.reachSpecificLevelXTimes[2]);
		Assert.Contains("skeleton", Player.achievedCharacters.ToArray());
		Assert.True(Game.characterUnlockedSpeechBubble.gameObject.activeSelf);
		Assert.Equal(2, PlayGamesPlatform.Instance.bestScores["YOUR_LEADERBOARD_ID_KNIGHT"]);
		Assert.False(PlayGamesPlatform.Instance.bestScores.ContainsKey("YOUR_LEADERBOARD_ID_DEFAULT"));

		// Locked at stage 6 with the knight, every win reaches the templar's stage again.
		Player.matchLevel = 5;
		Toolbox.Instance.isStageLocked = true;
		for (int i = 0; i < 2; i++)
		{
			Do("tap Continue", "wait 1");
			Play();
			Goals("GoalRight", 3);
			Do("wait 3.5");
		}
		// Two qualifying wins add the templar only once.
		Assert.Single(Player.achievedCharacters.ToArray(), c => c.Equals("templar"));

		Player.matchLevel = 10;
		Toolbox.Instance.isStageLocked = false;
		Do("tap Continue", "wait 1");
		Play();
		Goals("GoalRight", 3);
		Do("wait 3.5");
		// From matchLevel 10 a win reports 11 to both leaderboards; the default one was left empty
		// at stage 2.
		Assert.Equal(11, PlayGamesPlatform.Instance.bestScores["YOUR_LEADERBOARD_ID_DEFAULT"]);
		Assert.Equal(11, PlayGamesPlatform.Instance.bestScores["YOUR_LEADERBOARD_ID_KNIGHT"]);
	}
}

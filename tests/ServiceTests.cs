/*
 * Drives the menu through Do commands to check the character selection screen, unlocking,
 * settings, the remove-ads purchase, restoring purchases, the social screens, replays, the debug
 * menu and outgoing links. Results are read from Menu, ImageAnimation, Player, the Analytics
 * events and the lines the platform services print to output. Relaunching, or calling
 * SaveLoad.Load, shows what reached the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Character selection, unlocks, settings, purchases, social, replays, the debug menu and links.</summary>
public class ServiceTests : GameTest
{
	static ImageAnimation Images { get { return Menu.imageAnimation; } }

	/// <summary>
	/// Joins the name and description texts so one assertion covers both. A character not yet
	/// achieved shows "???" as its name.
	/// </summary>
	static string Shown { get { return Images.characterNameText.text + " / " + Images.descriptionText.text; } }

	static bool Active(string name) { return Named(name).activeInHierarchy; }

	/// <summary>
	/// This is the colour of the selected figure's Body sprite: black for the locked dreadlord and
	/// white for the achieved troubadour.
	/// </summary>
	static Color Figure { get { return Images.selectedCharacter.transform.Find("Body").GetComponent<SpriteRenderer>().color; } }

	/// <summary>Into an arcade match from the menu and three goals against the player.</summary>
	void LoseAMatch()
	{
		// The hint is closed so the match starts. Three contacts with GoalLeft are three goals
		// against the player, which ends the match, so the Restart button must be up.
		Do("tap Arcade", "wait 1", "tap Play", "wait 4", "tap CloseTutorial", "wait 2");
		for (int i = 0; i < 3; i++)
		{
			Do("contact Football(Clone) GoalLeft", "wait 3");
		}
		Do("wait 2");
		Assert.True(Active("Restart"));
	}

	[Fact]
	public void BrowsingShowsNamesMissionsSilhouettesTheUnlockButtonAndTheRecord()
	{
		Launch();
		// The knight's leaderboard ID is read from its prefab, so the score of 42 lands where the
		// selection screen looks up the record.
		string knightBoard = Resources.Load<GameObject>("Characters/knight").GetComponent<CharacterController>().androidLeaderboardID;
		Toolbox.Instance.socialManager.ReportScore(42, knightBoard);
		Player.unlockedCharacters.AddRange(new[] { "duke", "troubadour" });
		Player.achievedCharacters.AddRange(new[] { "duke", "troubadour", "thief" });
		Player.likedUsOnFacebook = true;

		Do("tap Arcade", "wait 1");
		Assert.Equal("Knight / Honour. Diligence. Duty.", Shown);
		Assert.Equal("Record\n42", Images.recordText.text);
		Assert.True(Images.playButton.interactable);

		// Previous from the first character wraps to the last one, here dreadlord's mission. It
		// shows as ???, with a black figure and Play disabled.
		Do("tap Previous");
		Assert.Equal("??? / Reach 25th stage 3 times to unlock", Shown);
		Assert.Equal("Record\n???", Images.recordText.text);
		Assert.False(Images.playButton.interactable);
		Assert.Equal(new Color(0f, 0f, 0f), Figure);
		// Four steps on is the duke. He is unlocked, so he shows his page button instead of a
		// description.
		Do("tap Next", "tap Next", "tap Next", "tap Next");
		Assert.Equal("Duke Dashington / ", Shown);
		Assert.True(Active("DukePage"));
		// This character is achieved but not unlocked. It stays ??? while the Unlock button
		// pulses, so the button's scale is off 1 after 0.3 s.
		Do("tap Next");
		Assert.Equal("??? / ", Shown);
		Assert.True(Active("Unlock"));
		Do("wait 0.3");
		Assert.NotEqual(1f, Named("Unlock").transform.localScale.x);
		// The satyr's name text carries its mission, and the video button takes the place of
		// Unlock.
		Do("tap Next");
		Assert.Equal("Watch a video to unlock / ", Shown);
		Assert.True(Active("WatchAd"));
		// With likedUsOnFacebook set, the troubadour shows the thanks text and a full-colour
		// figure.
		Do("tap Next", "tap Next");
		Assert.Equal("Troubadour / ", Shown);
		Assert.Equal("Thanks for liking us, Fool!", Images.facebookText.text);
		Assert.Equal(Color.white, Figure);
	}

	[Fact]
	public void UnlockingSavesTheCharacterReportsItFlashesItAndShowsTheSparkles()
	{
		Launch();
		Player.achievedCharacters.Add("skeleton");
		SaveLoad.Save();
		Launch();
		// With an achieved but locked character saved, the NewCharacter button opens the selection
		// on it, and Unlock unlocks it.
		Do("tap NewCharacter", "wait 1", "tap Unlock");

		Assert.Equal("characterUnlocked", Analytics.events.Last().Key);
		Assert.Equal("skeleton", Analytics.events.Last().Value["name"]);
		// The unlock plays in steps. By 0.3 s the flash and both sparkle effects are on. By 0.8 s
		// the figure has settled at scale 1.7, the flash is off and Play is enabled. At 5.3 s only
		// the first sparkles remain, and at 8.3 s none do.
		Do("wait 0.3");
		Assert.True(Images.flashMaterial.GetFloat("_FlashAmount") > 0f);
		Assert.True(Images.sparkles.activeSelf && Images.sparkles2.activeSelf);
		Do("wait 0.5");
		Assert.Equal(1.7f, Images.selectedCharacter.transform.localScale.x);
		Assert.Equal(0f, Images.flashMaterial.GetFloat("_FlashAmount"));
		Assert.True(Images.playButton.interactable);
		Do("wait 4.5");
		Assert.True(Images.sparkles.activeSelf);
		Assert.False(Images.sparkles2.activeSelf);
		Do("wait 3");
		Assert.False(Images.sparkles.activeSelf);

		// The relaunch reads the save, so the unlock was written.
		Launch();
		Assert.Contains("skeleton", Player.unlockedCharacters.ToArray());
	}

	[Fact]
	public void WatchingAVideoAchievesAndReportsThePrizeAndOffersTheUnlock()
	{
		Launch();
		// Five steps from the knight reach the satyr, and the video completes its mission.
		Do("tap Arcade", "wait 1", "tap Next", "tap Next", "tap Next", "tap Next", "tap Next", "tap WatchAd");

		Assert.Contains("Ads: video rewardedVideo shown to the end", output.ToString());
		Assert.Contains("satyr", Player.achievedCharacters.ToArray());
		Assert.Equal(100.0, PlayGamesPlatform.Instance.achievementProgress["YOUR_ACHIEVEMENT_ID_SATYR"]);
		Assert.True(Active("Unlock"));
		Assert.False(Active("WatchAd"));
	}

	[Fact]
	public void SettingsAreSavedMuteTheGroupsAndReplaysOffRecordNothing()
	{
		Launch();
		// The button sprite follows each toggle, and the sounds group's Mute follows the sound
		// setting.
		Do("tap Settings", "wait 0.5", "tap ToggleSounds");
		Assert.True(Menu.SoundsGroupComponent.Mute);
		Assert.Equal("off", Menu.toggleSoundsButton.image.sprite.name);
		Do("tap ToggleSounds", "tap ToggleReplays", "tap ToggleMusic");
		Assert.False(Menu.SoundsGroupComponent.Mute);
		Assert.Equal("on", Menu.toggleSoundsButton.image.sprite.name);
		Assert.True(Menu.MusicGroupComponent.Mute);

		// After relaunch, all three settings come back from the save and the music group starts
		// muted.
		Launch();
		Assert.False(Player.settings.musicOn || Player.settings.replaysOn);
		Assert.True(Player.settings.soundsOn);
		Assert.True(Menu.MusicGroupComponent.Mute);
		Assert.Equal("off", Menu.toggleReplaysButton.image.sprite.name);
		// Any recording already running is stopped first. IsRecording after the loss then shows
		// that a match with replays off starts none.
		Everyplay.StopRecording();
		LoseAMatch();
		Assert.False(Everyplay.IsRecording);
		Assert.False(Active("Replay"));
	}

	[Fact]
	public void RemoveAdsChangesNothingUnpaidAndRemovesTheAdsWhenTheStorePays()
	{
		Launch();
		// While the store does not pay, Buy leaves the ads flag false, disables itself and closes
		// the popup.
		Do("tap Settings", "wait 0.5", "tap RemoveAds", "wait 1");
		Assert.True(Active("RemoveAdsPopup"));
		Assert.Equal(0f, Menu.RemoveAdsPopup.transform.localPosition.y);
		Do("tap Buy");
		Assert.False(Player.adsRemoved);
		Assert.False(Named("Buy").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.False(Active("RemoveAdsPopup"));

		// From here the store completes purchases. Removing ads also achieves the satyr and the
		// troubadour and leaves no rewarded video ready.
		UnityPurchasing.PayForPurchases = true;
		Launch();
		Do("tap Settings", "wait 0.5", "tap RemoveAds", "wait 1", "tap Buy");
		Assert.True(Player.adsRemoved);
		Assert.Contains("satyr", Player.achievedCharacters.ToArray());
		Assert.Contains("troubadour", Player.achievedCharacters.ToArray());
		Assert.False(Toolbox.Instance.adManager.AdReady("rewardedVideo"));

		Launch();
		Assert.True(Player.adsRemoved);
		// With ads removed, the remove-ads button and text stay hidden. The achieved satyr then
		// opens the selection with Unlock rather than the video button.
		Assert.False(Menu.RemoveAdsButton.gameObject.activeSelf || Menu.RemoveAdsText.gameObject.activeSelf);
		Do("tap Arcade", "wait 1");
		Assert.Equal("satyr", Images.characterName);
		Assert.True(Active("Unlock"));
		Assert.False(Active("WatchAd"));
	}

	[Fact]
	public void RestorePurchasesIsNotSupportedOffAppleAndTellsTheResultOnApple()
	{
		Launch();
		Do("tap Settings", "wait 0.5", "tap RestorePurchases");
		// On LinuxPlayer, restoring is refused and no popup opens. After the platform is set to
		// iPhone, the same button opens the popup with the result.
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", output.ToString());
		Assert.False(Active("RestorePurchasesPopup"));

		Application.platform = RuntimePlatform.IPhonePlayer;
		Do("tap RestorePurchases");
		PopupBehaviour popup = Menu.RestorePurchasesPopup.GetComponent<PopupBehaviour>();
		Assert.True(Active("RestorePurchasesPopup"));
		Assert.Equal("Complete", popup.title.text);
		Assert.Equal("All in App purchases are now restored.", popup.description.text);
		Do("tap RestoreOk");
		Assert.False(Active("RestorePurchasesPopup"));
	}

	[Fact]
	public void TheSignedInPlayerSeesTheCrownAndTheSocialButtonsAskForTheScreens()
	{
		Launch();
		Do("wait 0.1");
		// For the signed-in player, the crown over the record is shown shortly after launch.
		Assert.True(Menu.recordCrown.IsActive());

		// Social brings up the two buttons, and each one prints its screen request. A second
		// Social tap hides them again.
		Do("tap Social", "tap Leaderboards", "tap Achievements");
		Assert.Contains("Play Games: leaderboards screen shown", output.ToString());
		Assert.Contains("Play Games: achievements screen shown", output.ToString());
		Do("tap Social");
		Assert.False(Active("Leaderboards") || Active("Achievements"));
	}

	[Fact]
	public void EveryPrizeHasTheLeaderboardItsFighterReportsToAndAnAchievement()
	{
		Launch();
		SocialManager social = Toolbox.Instance.socialManager;
		// Spartan's fighter has no leaderboard; the knight is everyone's from the start, never a prize to report.
		for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++)
		{
			string name = Toolbox.Instance.missionData.missions[i].prizeCharacterName;
			if (name != "spartan")
			{
				// 100000 + i gives every mission its own score, so reading back the wrong
				// leaderboard would fail.
				social.ReportScore(100000 + i, Resources.Load<GameObject>("Characters/" + name).GetComponent<CharacterController>().androidLeaderboardID);
				social.GetHighScoreForCharacter(name);
				Assert.Equal(100000 + i, social.recordForSelectedCharacter);
			}
			if (name != "knight")
			{
				social.ReportAchievement(name);
				Assert.Equal(100.0, PlayGamesPlatform.Instance.achievementProgress["YOUR_ACHIEVEMENT_ID_" + name.ToUpperInvariant()]);
			}
		}
	}

	[Fact]
	public void ReplaysFollowTheMatchAndTheViewerPicksTheMatchMusicAgain()
	{
		Launch();
		// SoundsFromNow collects only sounds played after this call, so the check sees the music
		// the viewer chose and nothing from earlier.
		Func<List<string>> sounds = SoundsFromNow();
		Do("tap Replays");
		Assert.Contains("Everyplay: viewer opened", output.ToString());
		Assert.Contains("Music/Game/1/Play", sounds());

		LoseAMatch();
		// Watching the replay stops recording, and Restart starts it again.
		Do("tap Replay");
		Assert.Contains("Everyplay: playing the last recording", output.ToString());
		Assert.False(Everyplay.IsRecording);
		Do("tap Restart", "wait 1");
		Assert.True(Everyplay.IsRecording);
		// Recording is stopped here by hand. True after closing the hint then shows that the match
		// start itself begins a recording.
		Everyplay.StopRecording();
		Do("tap CloseTutorial", "wait 2");
		Assert.True(Everyplay.IsRecording);
		Do("tap Pause");
		Assert.True(Everyplay.IsPaused);
		Do("tap Resume");
		Assert.False(Everyplay.IsPaused);
	}

	[Fact]
	public void TheDebugMenuMovesAndLocksTheStageAndOpensAllCharacters()
	{
		Launch();
		// The goal count is changed only in memory, so the reload below can show that it was not
		// saved.
		Player.achievements.goalsMade = 5;
		Do("tap Debug");
		DebugMenuBehaviour debug = Menu.debugMenu.GetComponent<DebugMenuBehaviour>();
		Assert.Equal("Characters open: False", debug.charactersOpenText.text);
		Do("tap StageDown");
		Assert.Equal("Current stage: 1", debug.matchLevelText.text);
		// Two steps up from 1 give 3, and LockStage sets the lock shown in the text.
		Do("tap StageUp", "tap StageUp", "tap LockStage");
		Assert.Equal("Current stage: 3", debug.matchLevelText.text);
		Assert.Equal("Stage locked: True", debug.stageLockedText.text);

		// Opening all characters achieves exactly the set of mission prizes. The flag still shows
		// after the menu is closed and opened again.
		Do("tap OpenAllCharacters");
		Assert.Equal(Toolbox.Instance.missionData.missions.Select(m => m.prizeCharacterName).OrderBy(n => n), Player.achievedCharacters.Cast<string>().OrderBy(n => n));
		Assert.Equal("Characters open: True", debug.charactersOpenText.text);
		Do("tap CloseDebug", "tap Debug");
		Assert.Equal("Characters open: True", debug.charactersOpenText.text);
		Do("tap OpenAllCharacters", "tap CloseDebug");
		Assert.False(Menu.debugMenu.activeSelf);
		// The reload shows that nothing done in the debug menu reached the save: only the knight,
		// no goals, and stage 2.
		SaveLoad.Load();
		Assert.Equal(new object[] { "knight" }, Player.achievedCharacters.ToArray());
		Assert.Equal(new object[] { "knight" }, Player.unlockedCharacters.ToArray());
		Assert.Equal(0, Player.achievements.goalsMade);
		Assert.Equal(2, Player.matchLevel);
	}

	[Fact]
	public void LinksAskTheDeviceForTheirUrlsAndLikingIsSaved()
	{
		Launch();
		Player.achievedCharacters.AddRange(new[] { "duke", "troubadour" });
		Player.unlockedCharacters.AddRange(new[] { "duke", "troubadour" });
		Do("tap Facebook", "tap MoreGames");
		// Facebook asks first for the app's profile link and then for the web page, and MoreGames
		// asks for a store search, in that order in the output.
		string[] urls = output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL: ")).ToArray();
		Assert.StartsWith("OpenURL: fb://profile/", urls[0]);
		Assert.StartsWith("OpenURL: https://www.facebook.com/", urls[1]);
		Assert.StartsWith("OpenURL: market://search?q=", urls[2]);

		// Three steps from the knight reach the duke, whose page button opens the store details.
		Do("tap Arcade", "wait 1", "tap Next", "tap Next", "tap Next", "tap DukePage");
		Assert.StartsWith("OpenURL: market://details?id=", output.ToString().Split('\n').Last(l => l.StartsWith("OpenURL: ")));
		Do("tap Next", "tap Next", "tap Next", "tap Next", "tap LikeUs");
		Assert.Equal("Thanks for liking us, Fool!", Images.facebookText.text);
		SaveLoad.Load();
		Assert.True(Player.likedUsOnFacebook);
		// Skipping the four earlier URLs leaves the two that LikeUs opened, which are the same
		// Facebook pair.
		urls = output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL: ")).Skip(4).ToArray();
		Assert.StartsWith("OpenURL: fb://profile/", urls[0]);
		Assert.StartsWith("OpenURL: https://www.facebook.com/", urls[1]);
	}
}

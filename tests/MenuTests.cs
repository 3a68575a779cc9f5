/*
 * Launches the game and checks what the title screen offers: the background AI match, the logo or
 * the big king, the music toggle sprite and the debug button, and then how the menu panels slide.
 * A test changes Player, calls SaveLoad.Save and launches again to see how the saved state changes
 * the menu.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// These are the expected tip texts. The last check passes only if the king says one of them
	/// word for word, so a change to a tip's wording must also be made here.
	/// </summary>
	static readonly string[] Tips = {
		"By conceding you'll lose your stage progress",
		"You'll find the boss from stage 10",
		"Burn the fool three times to win",
		"If you lose, you will go back to stage one",
		"Tap and hold the attack button to swing the weapon",
		"If you lose, you can continue once by watching a video"
	};

	[Fact]
	public void TheMainMenuShowsAnAiMatchTheLogoOrTheKingAndTheSavedSettings()
	{
		Launch();

		Assert.Equal("barbarian(Clone)", Game.character1.name);
		Assert.Contains(Game.character2.name, new[] { "skeleton2(Clone)", "peasant2(Clone)" });
		Assert.True(Game.character1.GetComponent<CharacterController>().aiPlayer);
		Assert.True(Game.character2.GetComponent<CharacterController>().aiPlayer);
		Assert.True(Menu.logo.activeSelf);
		Assert.False(Menu.bigKing.activeSelf);
		Assert.Equal("on", Menu.toggleMusicButton.image.sprite.name);
		// The debug button is shown exactly when the build is a debug build.
		Assert.Equal(Debug.isDebugBuild, Menu.DebugButton.gameObject.activeSelf);

		Player.achievedCharacters.Add("thief");
		SaveLoad.Save();
		Launch();
		// The king is checked only after the wait, since it is not yet up at launch.
		Do("wait 3");

		Assert.True(Menu.bigKing.activeSelf);
		Assert.Equal("You have a new character to unlock!", Menu.bigKing.GetComponent<BigKingBehaviour>().speakText.text);
		Assert.True(Menu.newCharacterButton.gameObject.activeSelf);
		Assert.Equal("thief", Menu.imageAnimation.characterNames[Menu.imageAnimation.currentCharacterIndex]);

		Player.unlockedCharacters.Add("thief");
		Player.matchLevel = 3;
		SaveLoad.Save();
		string spoken = null;
		// A tip does not come on every launch, so up to ten launches are tried until the king is
		// visible. If none shows one, spoken stays null and the final check fails.
		for (int i = 0; i < 10 && spoken == null; i++)
		{
			Launch();
			Do("wait 3");
			spoken = Menu.bigKing.activeSelf ? Menu.bigKing.GetComponent<BigKingBehaviour>().speakText.text : null;
		}
		Assert.Contains(spoken, Tips);
	}

	[Fact]
	public void MenusSlideAndEndExactlyInPlace()
	{
		Launch();
		float width = Screen.width;

		Do("tap Arcade", "wait 0.5");
		Assert.Equal(0f, Menu.characterSelectionMenu.transform.localPosition.x);
		Assert.Equal(-width, Menu.mainMenu.transform.localPosition.x);

		Do("tap CharacterBack", "wait 0.5");
		Assert.Equal(0f, Menu.mainMenu.transform.localPosition.x);
		Assert.Equal(width, Menu.characterSelectionMenu.transform.localPosition.x);

		Do("tap Settings", "wait 0.2");
		// At 0.2 s the settings panel is still strictly between the edges, which proves the slide
		// is animated. By 0.5 s it must land on exactly 0.
		Assert.InRange(Menu.settingsMenu.transform.localPosition.x, 1f, width - 1f);
		Do("wait 0.3");
		Assert.Equal(0f, Menu.settingsMenu.transform.localPosition.x);
		Assert.Equal(-width, Menu.mainMenu.transform.localPosition.x);
	}
}

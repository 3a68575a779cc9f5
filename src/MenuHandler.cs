/*
 * Runs the game's menu screen and the switch between menu and match: it slides menu panels
 * sideways, plays the corner fade, and builds the ball, characters, level and props that both the
 * menu background and a real match use. Start parks the side panels off-screen, spawns an
 * AI-versus-AI scene and applies saved settings. Button handlers set flags such as moveLeft or
 * transitionToBlack, and Update advances each running animation frame by frame until it reaches
 * its end position. The start methods then chain fade to black, a 0.1 second Invoke, and fade back
 * in, during which the game is restarted on the game manager. Settings, ads, purchases and social
 * buttons are thin handlers over the Toolbox singleton's player data and managers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.Purchasing;

public class MenuHandler : MonoBehaviour
{
	public GameManager gameManager;
	public Canvas menuCanvas, uiCanvas;
	public GameObject singlePlayerControls, twoPlayerControls, mainMenu, settingsMenu, characterSelectionMenu, pauseMenu1P, pauseMenu, bigKing, logo, bigKingUI;

	[HideInInspector]
	public enum Menu { Main, Settings, CharacterSelection };

	/// <summary>
	/// Four corner images that Update slides diagonally toward the screen centre to cover it and
	/// back outward to reveal it; they are switched on before each fade and off again once the
	/// reveal ends.
	/// </summary>
	public Image fadeTopLeft, fadeBottomLeft, fadeTopRight, fadeBottomRight;
	
	public ImageAnimation imageAnimation;
	public Button p1Left, p1Right, p1Up, p1MultiplayerLeft, p1MultiplayerRight, p1MultiplayerUp, p2Left, p2Right, p2Up, DebugButton;
	public Text stageLevelText, stageText;

	public GameObject debugMenu;

	public AudioMixerSnapshot MenuMix;
	public AudioMixerSnapshot FightMix;
	public float transitionTime;
	public Fabric.AudioComponent MenuMusicComponent, FightMusicComponent1, FightMusicComponent2, FightMusicComponent3, FightMusicComponent4, FightMusicComponent5;
	public Fabric.RandomComponent FightMusicComponentRandom;
	public Button arcadeButton;
	public Fabric.GroupComponent MusicGroupComponent, SoundsGroupComponent;
	public Button toggleMusicButton, toggleSoundsButton, toggleReplaysButton;
	public Sprite onSprite, offSprite;

	public GameObject RestorePurchasesPopup, RemoveAdsPopup;
	public Button RemoveAdsButton;
	public Text RemoveAdsText;

	[HideInInspector]
	public bool isMenuSceneActive = true;

	public Image stageCrown, recordCrown;
	public Button newCharacterButton, gameCenterButton;
	public Sprite googlePlayGamesSprite;
	public Button leaderboardButton, achievementButton;

	/// <summary>
	/// activeMenu is the panel currently centred on the canvas; menuToShow is the panel the running
	/// slide brings in, and becomes activeMenu when the slide finishes.
	/// </summary>
	private GameObject activeMenu, menuToShow;
	/// <summary>
	/// Each flag drives one block in Update and stays set until that block's end test passes; the
	/// two slide flags share movementTimer, so only one slide should run at a time.
	/// </summary>
	private bool moveLeft, moveRight, transitionToBlack, transitionToVisible, transitionToBlackMenu, transitionToVisibleMenu;
	private RectTransform activeRectTransform, menuToShowRectTransform;
	/// <summary>
	/// transitionDuration is the slide length in seconds, and movementTimer is the slide's
	/// progress, growing from 0 to at least 1 over that time; canvasWidth is measured once in Start
	/// and used as the off-screen offset.
	/// </summary>
	private float transitionDuration = 0.4f, canvasWidth, movementTimer;

	/// <summary>
	/// Sets up the menu scene; the panel offsets and the spawned scene built here are what MoveTo,
	/// Update and the match start methods later rely on.
	/// </summary>
	void Start ()
	{
		activeMenu = mainMenu;
		canvasWidth = menuCanvas.GetComponent<RectTransform> ().rect.width;
		// Both side panels start one canvas width to the right, the same place a left slide brings
		// them in from, so MoveLeft can slide them to 0.
		settingsMenu.GetComponent<RectTransform> ().localPosition = new Vector3 (canvasWidth, 0, 0);
		characterSelectionMenu.GetComponent<RectTransform> ().localPosition = new Vector3 (canvasWidth, 0, 0);
        // The semi-transparent background that ShowGame clears to alpha 0 and
        // TransitionToVisibleMenu sets back to this same 160/255 alpha.
        menuCanvas.transform.Find("Bg").GetComponent<Image>().color = new Color(0, 0, 0, 160f / 255f);
        // The ball is spawned before the characters because InstantiateCharacters hands
        // gameManager.ball to both AIs, and items come after the characters because
        // InstantiateItems reads character2's aiPlayer flag.
        InstantiateBall ();
		// Menu mode gives an AI-controlled barbarian against an AI opponent, so the menu
		// background plays itself.
		InstantiateCharacters (true, true);
		InstantiateLevel ();
		InstantiateItems ();
		ShowBigKing ();

		// The debug button is shown only in development builds; OpenDebugMenu repeats the same
		// check.
		if (Debug.isDebugBuild == false) {
			DebugButton.gameObject.SetActive (false);
		} else {
			DebugButton.gameObject.SetActive (true);
		}

		Fabric.EventManager.Instance.PostEvent ("State/Menu Start");
		Fabric.EventManager.Instance.PostEvent ("Music/Menu/Play");
		// When the replay viewer closes, WasClosedDelegate asks the game manager to pick a song
		// again.
		Everyplay.WasClosed += WasClosedDelegate;

		LoadSettings();
        gameCenterButton.GetComponent<Image>().sprite = googlePlayGamesSprite;
	}

	/// <summary>
	/// Handler for Everyplay.WasClosed, subscribed in Start.
	/// </summary>
	public void WasClosedDelegate()
	{
		Debug.Log("Everyplay was closed");
		gameManager.ChooseWhichSongToPlay();
	}

	/// <summary>
	/// Applies the saved music, sound and replay settings to the mixer groups and toggle sprites,
	/// using the same on/off mapping the Toggle methods apply after each change.
	/// </summary>
	private void LoadSettings()
	{
		if (Singleton<Toolbox>.Instance.playerDataObject.settings.musicOn)
		{
			MusicGroupComponent.Mute = false;
			toggleMusicButton.image.sprite = onSprite;
		}
		else
		{
			MusicGroupComponent.Mute = true;
			toggleMusicButton.image.sprite = offSprite;
		}

		if (Singleton<Toolbox>.Instance.playerDataObject.settings.soundsOn)
		{
			SoundsGroupComponent.Mute = false;
			toggleSoundsButton.image.sprite = onSprite;
		}
		else
		{
			SoundsGroupComponent.Mute = true;
			toggleSoundsButton.image.sprite = offSprite;
		}

		if (Singleton<Toolbox>.Instance.playerDataObject.settings.replaysOn)
		{
			toggleReplaysButton.image.sprite = onSprite;
		}
		else
		{
			toggleReplaysButton.image.sprite = offSprite;
		}

		// There is no else branch: the Remove Ads button and text are only ever hidden here, never
		// re-shown.
		if (Singleton<Toolbox>.Instance.playerDataObject.adsRemoved == true)
		{
			RemoveAdsButton.gameObject.SetActive(false);
			RemoveAdsText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Chooses between three greetings: a prompt for a new character, a random tip, or just the
	/// logo. It also scales the king sprite by screen shape or device model.
	/// </summary>
	private void ShowBigKing()
	{
		// For example 1024x768 gives about 1.33, under 1.5, so the king is scaled up to 1.15; the
		// aspect test is checked before the device model test.
		float screenAspect = (float)Screen.width / (float)Screen.height;

		// Development builds use the device model string stored on the Toolbox, so layouts for
		// other devices can be checked; release builds read the real model.
		string deviceModel = Singleton<Toolbox>.Instance.debugDeviceModel;
		if(Debug.isDebugBuild == false) {
			deviceModel = SystemInfo.deviceModel;
		}

		// ip5 and ip6
		if (screenAspect < 1.5f)
		{
			bigKing.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);
		}
		// iPhone X
		else if (deviceModel.Equals("iPhone10,3") || deviceModel.Equals("iPhone10,6"))
		{
			bigKing.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
		else
		{
			bigKing.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		// New character achieved!
		if (Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters.Count > Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters.Count)
		{
			// A new character is pending when more characters are achieved than unlocked; the
			// arcade button pulses and the new-character button is shown.
			logo.SetActive (false);
			bigKing.SetActive (true);
			bigKing.GetComponent<BigKingBehaviour> ().SetSpeakText ("You have a new character to unlock!");
			
			arcadeButton.GetComponent<PulseBehaviour> ().Pulse ();
			newCharacterButton.gameObject.SetActive (true);

			string newCharacter = string.Empty;
			// This finds the first achieved character that is not in the unlocked list. isUnlocked
			// is set when a match is found, so the break is hit on the first entry with no match.
			for (int i = 0; i < Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters.Count; i++)
			{
				bool isUnlocked = false;
				for (int j = 0; j < Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters.Count; j++)
				{
					if (Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters[i].Equals(Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters[j]))
					{
						isUnlocked = true;
					}
				}

				if (isUnlocked == false)
				{
					newCharacter = Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters[i].ToString();
					break;
				}
			}
			
			// Finds the mission whose prize is the new character; if several match, the last one
			// wins, and if none match, index 0 is kept.
			int newCharacterIndex = 0;
			for (int i = 0; i < Singleton<Toolbox>.Instance.missionData.missions.Count; i++)
			{
				if (Singleton<Toolbox>.Instance.missionData.missions[i].prizeCharacterName.Equals(newCharacter))
				{
					newCharacterIndex = i;
				}				
			}

			// Setting this index makes the character selection screen open on the new character;
			// Update reads it after a left slide.
			imageAnimation.currentCharacterIndex = newCharacterIndex;
		}
		// Random tip
		else if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel > 0 && Random.Range(0f, 1f) > 0.25f)
		{
			// Reached only after at least one match level and on roughly 75 percent of calls,
			// since Random.Range(0f, 1f) must exceed 0.25.
			newCharacterButton.gameObject.SetActive (false);
			logo.SetActive (false);
			bigKing.SetActive (true);
			bigKing.GetComponent<BigKingBehaviour> ().SpeakRandomTip ();

			arcadeButton.GetComponent<PulseBehaviour> ().StopPulse ();
		}
		// Nothing new cases
		else
		{
			// Reached on match level 0 or on the remaining roughly 25 percent of calls: only the
			// logo is shown and the arcade button stops pulsing.
			bigKing.SetActive (false);
			logo.SetActive (true);
			arcadeButton.GetComponent<PulseBehaviour> ().StopPulse ();
		}
	}

	/// <summary>
	/// Advances whichever slide and fade flags are set, one frame at a time, and keeps the record
	/// crown in step with the social login state.
	/// </summary>
	void Update ()
	{
		if (moveLeft)
		{
			// At transitionDuration 0.4 and 60 frames per second, each frame adds about 0.042, so
			// the slide ends after about 24 frames; SmoothStep clamps progress above 1 to 1.
			movementTimer += Time.deltaTime / transitionDuration;
			activeRectTransform.localPosition = Vector3.Lerp (new Vector3 (0, 0, 0), new Vector3 (-canvasWidth, 0, 0), Mathf.SmoothStep (0, 1, movementTimer));
			menuToShowRectTransform.localPosition = Vector3.Lerp (new Vector3 (canvasWidth, 0, 0), new Vector3 (0, 0, 0), Mathf.SmoothStep (0, 1, movementTimer));

			// When SmoothStep reaches 1 the incoming panel lands on x 0 and this end test fires;
			// positions are snapped to exact values so rounding leaves no gap.
			if (menuToShowRectTransform.localPosition.x <= 0)
			{
				moveLeft = false;
				activeRectTransform.localPosition = new Vector3 (-canvasWidth, 0, 0);
				menuToShowRectTransform.localPosition = new Vector3 (0, 0, 0);
				activeMenu = menuToShow;
				activeRectTransform = menuToShow.GetComponent<RectTransform> ();
				movementTimer = 0f;
				// Character physics, turned off by MoveRight, is turned back on only at the end of
				// a left slide.
				imageAnimation.EnableCharacterPhysics (true);

				// The info and play button are refreshed only for a nonzero character index, such
				// as the one ShowBigKing sets for a new character.
				if (menuToShow == characterSelectionMenu && imageAnimation.currentCharacterIndex != 0)
				{
					imageAnimation.UpdateInfo ();
					imageAnimation.TogglePlayButton ();
				}

				// The character selection screen always shows the logo instead of the king.
				if (menuToShow == characterSelectionMenu)
				{
					logo.SetActive (true);
					bigKing.SetActive (false);
				}
			}
		}
		// The mirror of the left slide: the outgoing panel goes to +canvasWidth and the incoming
		// one comes from -canvasWidth to 0.
		if (moveRight)
		{
			movementTimer += Time.deltaTime / transitionDuration;
			activeRectTransform.localPosition = Vector3.Lerp (new Vector3 (0, 0, 0), new Vector3 (canvasWidth, 0, 0), Mathf.SmoothStep (0, 1, movementTimer));
			menuToShowRectTransform.localPosition = Vector3.Lerp (new Vector3 (-canvasWidth, 0, 0), new Vector3 (0, 0, 0), Mathf.SmoothStep (0, 1, movementTimer));

			if (menuToShowRectTransform.localPosition.x >= 0)
			{
				moveRight = false;
				activeRectTransform.localPosition = new Vector3 (canvasWidth, 0, 0);
				menuToShowRectTransform.localPosition = new Vector3 (0, 0, 0);
				activeMenu = menuToShow;
				activeRectTransform = menuToShow.GetComponent<RectTransform> ();
				movementTimer = 0f;
			}
		}

		// Fade to black before a match: the corners close in, and when the bottom-left corner's
		// world x reaches 0, the reveal is scheduled.
		if (transitionToBlack)
		{
			// The corners move at one fifth of the screen width per second on each axis.
			// Time.deltaTime is scaled by Time.timeScale, so the fade stalls while the game is
			// paused.
			float moveAmount = Screen.width / 5f * Time.deltaTime;
			fadeTopLeft.transform.position = new Vector3 (fadeTopLeft.transform.position.x + moveAmount, fadeTopLeft.transform.position.y - moveAmount, 0);
			fadeBottomLeft.transform.position = new Vector3 (fadeBottomLeft.transform.position.x + moveAmount, fadeBottomLeft.transform.position.y + moveAmount, 0);
			fadeTopRight.transform.position = new Vector3 (fadeTopRight.transform.position.x - moveAmount, fadeTopRight.transform.position.y - moveAmount, 0);
			fadeBottomRight.transform.position = new Vector3 (fadeBottomRight.transform.position.x - moveAmount, fadeBottomRight.transform.position.y + moveAmount, 0);
			if (fadeBottomLeft.transform.position.x >= 0)
			{
				transitionToBlack = false;
				movementTimer = 0;
				// The 0.1 second pause keeps the screen fully covered while TransitionToVisible
				// restarts the match.
				Invoke ("TransitionToVisible", 0.1f);
			}
		}
		// Reveal after the match start: the same movement reversed, ending when the bottom-left
		// corner passes x -150.
		if (transitionToVisible)
		{
			float moveAmount = -Screen.width / 5f * Time.deltaTime;
			fadeTopLeft.transform.position = new Vector3 (fadeTopLeft.transform.position.x + moveAmount, fadeTopLeft.transform.position.y - moveAmount, 0);
			fadeBottomLeft.transform.position = new Vector3 (fadeBottomLeft.transform.position.x + moveAmount, fadeBottomLeft.transform.position.y + moveAmount, 0);
			fadeTopRight.transform.position = new Vector3 (fadeTopRight.transform.position.x - moveAmount, fadeTopRight.transform.position.y - moveAmount, 0);
			fadeBottomRight.transform.position = new Vector3 (fadeBottomRight.transform.position.x - moveAmount, fadeBottomRight.transform.position.y + moveAmount, 0);

			if (fadeBottomLeft.transform.position.x <= -150)
			{
				transitionToVisible = false;
				fadeTopLeft.gameObject.SetActive (false);
				fadeBottomLeft.gameObject.SetActive (false);
				fadeTopRight.gameObject.SetActive (false);
				fadeBottomRight.gameObject.SetActive (false);
				// Turning the menu canvas off here is why TransitionToBlackMenu switches it back
				// on before fading.
				menuCanvas.gameObject.SetActive (false);
			}
		}

		// Fade to black on the way back to the menu; it hands over to TransitionToVisibleMenu
		// after the same 0.1 second pause.
		if (transitionToBlackMenu)
		{
			float moveAmount = Screen.width / 5f * Time.deltaTime;
			fadeTopLeft.transform.position = new Vector3 (fadeTopLeft.transform.position.x + moveAmount, fadeTopLeft.transform.position.y - moveAmount, 0);
			fadeBottomLeft.transform.position = new Vector3 (fadeBottomLeft.transform.position.x + moveAmount, fadeBottomLeft.transform.position.y + moveAmount, 0);
			fadeTopRight.transform.position = new Vector3 (fadeTopRight.transform.position.x - moveAmount, fadeTopRight.transform.position.y - moveAmount, 0);
			fadeBottomRight.transform.position = new Vector3 (fadeBottomRight.transform.position.x - moveAmount, fadeBottomRight.transform.position.y + moveAmount, 0);
			if (fadeBottomLeft.transform.position.x >= 0)
			{
				transitionToBlackMenu = false;
				Invoke ("TransitionToVisibleMenu", 0.1f);
			}
		}
		if (transitionToVisibleMenu)
		{
			float moveAmount = -Screen.width / 5f * Time.deltaTime;
			fadeTopLeft.transform.position = new Vector3 (fadeTopLeft.transform.position.x + moveAmount, fadeTopLeft.transform.position.y - moveAmount, 0);
			fadeBottomLeft.transform.position = new Vector3 (fadeBottomLeft.transform.position.x + moveAmount, fadeBottomLeft.transform.position.y + moveAmount, 0);
			fadeTopRight.transform.position = new Vector3 (fadeTopRight.transform.position.x - moveAmount, fadeTopRight.transform.position.y - moveAmount, 0);
			fadeBottomRight.transform.position = new Vector3 (fadeBottomRight.transform.position.x - moveAmount, fadeBottomRight.transform.position.y + moveAmount, 0);
			if (fadeBottomLeft.transform.position.x <= -150)
			{
				// The menu reveal ends like the match reveal but leaves the menu canvas active.
				transitionToVisibleMenu = false;
				fadeTopLeft.gameObject.SetActive (false);
				fadeBottomLeft.gameObject.SetActive (false);
				fadeTopRight.gameObject.SetActive (false);
				fadeBottomRight.gameObject.SetActive (false);
			}
		}

		// The record crown is shown only while the social login is successful, checked every
		// frame; it only changes when its state differs from the login flag.
		if (Singleton<Toolbox>.Instance.socialManager.loginSuccessful && recordCrown.IsActive () == false)
		{
			recordCrown.gameObject.SetActive (true);
		}
		else if (!Singleton<Toolbox>.Instance.socialManager.loginSuccessful && recordCrown.IsActive () == true)
		{
			recordCrown.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Starts a slide toward the left; the outgoing transform is read from activeMenu here.
	/// </summary>
	void MoveLeft ()
	{
		moveLeft = true;
		activeRectTransform = activeMenu.GetComponent<RectTransform> ();
	}

	/// <summary>
	/// Unlike MoveLeft, this keeps the stored activeRectTransform, which a finished slide or
	/// Start2PGame has set.
	/// </summary>
	void MoveRight ()
	{
		moveRight = true;
		imageAnimation.EnableCharacterPhysics (false);
	}

	/// <summary>
	/// Same routing as MoveTo, for calls from code: it has no busy check and posts no backwards
	/// sound.
	/// </summary>
	void MoveToCallFromScript (GameObject menu)
	{
		// Only settings and character selection sit to the right of the main menu; any other panel
		// is treated as lying to the left, so the slide goes right.
		if (menu == settingsMenu || menu == characterSelectionMenu)
		{
			MoveLeft ();
			if (menu == settingsMenu)
			{
				Fabric.EventManager.Instance.PostEvent ("Menu/Settings");
			}
			else if (menu == characterSelectionMenu)
			{
				Fabric.EventManager.Instance.PostEvent ("Menu/Arcade");
			}
		}
		else
		{
			MoveRight ();
		}
		// menuToShow and its transform are set after the flag, but before the next Update reads
		// them.
		menuToShow = menu;
		menuToShowRectTransform = menu.GetComponent<RectTransform> ();
	}

	/// <summary>
	/// Button entry point for panel changes: it chooses the slide direction and posts the matching
	/// menu sound.
	/// </summary>
	public void MoveTo (GameObject menu)
	{
		// A tap while a slide runs is ignored, as both slides share one timer.
		if (moveLeft || moveRight) return;
		if (menu == settingsMenu || menu == characterSelectionMenu)
		{
			MoveLeft ();
			if (menu == settingsMenu)
			{
				Fabric.EventManager.Instance.PostEvent ("Menu/Settings");
			}
			else if (menu == characterSelectionMenu)
			{
				Fabric.EventManager.Instance.PostEvent ("Menu/Arcade");
			}
		}
		else
		{
			// Going back to the main menu slides right and plays the backwards sound.
			MoveRight ();
			Fabric.EventManager.Instance.PostEvent ("Menu/Backwards");
		}
		menuToShow = menu;
		menuToShowRectTransform = menu.GetComponent<RectTransform> ();
	}

	/// <summary>
	/// Starts a single-player match: it begins the fade, shows one set of controls, and rebuilds
	/// the ball, characters, level and items before the reveal.
	/// </summary>
	public void Start1PGame ()
	{
		TransitionToBlack ();
		singlePlayerControls.SetActive (true);
		twoPlayerControls.SetActive (false);
		InstantiateBall ();
		// The player's side uses the character chosen on the selection screen, and the opponent is
		// AI.
		InstantiateCharacters (true);
		InstantiateLevel ();
		InstantiateItems ();
		isMenuSceneActive = false;
		Fabric.EventManager.Instance.PostEvent ("Menu/Arcade/Start");
	}

	/// <summary>
	/// Starts a two-player match: both sides get random unlocked characters and the two-player
	/// controls are shown.
	/// </summary>
	public void Start2PGame ()
	{
		TransitionToBlack ();
		singlePlayerControls.SetActive (false);
		twoPlayerControls.SetActive (true);
		InstantiateBall ();
		InstantiateCharacters (false);
		InstantiateLevel ();
		InstantiateItems ();
		activeRectTransform = activeMenu.GetComponent<RectTransform> ();
		isMenuSceneActive = false;
		Fabric.EventManager.Instance.PostEvent ("Menu/2player");
	}

	/// <summary>
	/// Creates a fresh ball from resources and swaps it into the game manager, destroying the
	/// previous ball.
	/// </summary>
	public void InstantiateBall ()
	{
		GameObject go = (GameObject)Instantiate (Resources.Load ("Balls/Football"));
		Destroy (gameManager.ball);
		gameManager.ball = go;
		BallBehaviour ball = go.GetComponent<BallBehaviour> ();
		ball.gameManager = gameManager;
		// The wizard is found by its scene path; this gives null if no LevelBg/wizard_idle object
		// exists.
		ball.wizard = GameObject.Find ("/LevelBg/wizard_idle");
	}

	/// <summary>
	/// Rebuilds both sides and rewires every touch button to the new characters. Without menuMode,
	/// singlePlayer decides whether side two is AI-controlled; in menuMode both sides are AI.
	/// </summary>
	public void InstantiateCharacters (bool singlePlayer, bool menuMode = false)
	{
		GameObject char1;
		if (menuMode)
		{
			char1 = (GameObject)Instantiate (Resources.Load ("Characters/barbarian"));
		}
		else if (singlePlayer)
		{
			char1 = (GameObject)Instantiate (Resources.Load ("Characters/" + imageAnimation.characterName));
		}
		else
		{
			// Random.Range with ints excludes the upper bound, so the index is valid, but
			// unlockedCharacters must hold at least one entry or the lookup throws.
			string characterName = string.Empty;
			int randomIndex = Random.Range (0, Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters.Count);
			characterName = Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters[randomIndex].ToString ();
			
			char1 = (GameObject)Instantiate (Resources.Load ("Characters/" + characterName));
		}

		// Side one starts as a human player; menuMode later turns it into an AI.
		char1.GetComponent<CharacterController> ().aiPlayer = false;
		Destroy (gameManager.character1);
		gameManager.character1 = char1;

		// Raises the draw order of each direct child sprite by 10, so side one draws above an
		// opponent that has no offset.
		foreach(Transform child in char1.transform)
		{
			SpriteRenderer sprRend = child.GetComponent<SpriteRenderer>();
			if(sprRend != null)
			{
				sprRend.sortingOrder += 10;
			}
		}

		GameObject char2 = null;
		string characterName2 = string.Empty;
		bool openHorde = false;
		if (singlePlayer)
		{
			int randomIndex;
			float random = Random.Range (0f, 1f);
			// From match level 10 on, about half the matches pit the player against a group of
			// extra opponents, and the first extra becomes character2.
			if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel >= 10 && random > 0.5f)
			{
				char2 = InstantiateExtraCharacters (char1, string.Empty);
				openHorde = true;
			}
			else if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel >= 10)
			{
				// Stage lists stop at index 10, so every level from 10 up draws from that last
				// list.
				randomIndex = Random.Range (0, Singleton<Toolbox>.Instance.characterStages[10].Length);
				characterName2 = Singleton<Toolbox>.Instance.characterStages[10][randomIndex];
			}
			else 
			{
				// matchLevel indexes characterStages directly here, so each level below 10 needs
				// its own entry.
				randomIndex = Random.Range (0, Singleton<Toolbox>.Instance.characterStages[Singleton<Toolbox>.Instance.playerDataObject.matchLevel].Length);
				characterName2 = Singleton<Toolbox>.Instance.characterStages[Singleton<Toolbox>.Instance.playerDataObject.matchLevel][randomIndex];
			}
		}
		else
		{
			int randomIndex = Random.Range (0, Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters.Count);
			characterName2 = Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters[randomIndex].ToString ();
		}

		// Opponent prefabs use the character name plus "2". A normal opponent also clears any
		// group left from an earlier match.
		if (!openHorde)
		{
			char2 = (GameObject)Instantiate (Resources.Load ("Characters/" + characterName2 + "2"));
			char2.GetComponent<CharacterController> ().aiPlayer = false;

			if (gameManager.extraCharacters2 != null)
			{
				for (int i = gameManager.extraCharacters2.Length - 1; i >= 0; i--)
				{
					Destroy (gameManager.extraCharacters2[i]);
				}
				gameManager.extraCharacters2 = null;
			}
		}

		Destroy (gameManager.character2);
		gameManager.character2 = char2;

		// Each side's AI gets the other side and the current ball, so InstantiateBall must run
		// before this method.
		char1.GetComponent<AIBehaviour> ().opponent = char2;
		char1.GetComponent<AIBehaviour> ().ball = gameManager.ball;

		char2.GetComponent<AIBehaviour> ().opponent = char1;
		char2.GetComponent<AIBehaviour> ().ball = gameManager.ball;

		if (singlePlayer)
		{
			char2.GetComponent<CharacterController> ().aiPlayer = true;
		}

		if (menuMode)
		{
			char1.GetComponent<CharacterController> ().aiPlayer = true;
			char2.GetComponent<CharacterController> ().aiPlayer = true;
		}

		// Clearing first stops listeners from piling up on each rebuild and stops old listeners
		// from pointing at destroyed characters.
		p1Left.GetComponent<EventTrigger> ().triggers.Clear ();
		p1Right.GetComponent<EventTrigger> ().triggers.Clear ();
		p1Up.GetComponent<EventTrigger> ().triggers.Clear ();
		p1MultiplayerLeft.GetComponent<EventTrigger> ().triggers.Clear ();
		p1MultiplayerRight.GetComponent<EventTrigger> ().triggers.Clear ();
		p1MultiplayerUp.GetComponent<EventTrigger> ().triggers.Clear ();
		p2Left.GetComponent<EventTrigger> ().triggers.Clear ();
		p2Right.GetComponent<EventTrigger> ().triggers.Clear ();
		p2Up.GetComponent<EventTrigger> ().triggers.Clear ();

		RegisterEventTrigger (p1Left, "moveLeftDown", char1, EventTriggerType.PointerDown);
		RegisterEventTrigger (p1Left, "moveLeftUp", char1, EventTriggerType.PointerUp);
		RegisterEventTrigger (p1Right, "moveRightDown", char1, EventTriggerType.PointerDown);
		RegisterEventTrigger (p1Right, "moveRightUp", char1, EventTriggerType.PointerUp);
		RegisterEventTrigger (p1Up, "jumpDown", char1, EventTriggerType.PointerDown);
		RegisterEventTrigger (p1Up, "jumpUp", char1, EventTriggerType.PointerUp);

		// The player-one buttons in both control sets drive side one, so whichever set is shown
		// controls the same character.
		RegisterEventTrigger (p1MultiplayerLeft, "moveLeftDown", char1, EventTriggerType.PointerDown);
		RegisterEventTrigger (p1MultiplayerLeft, "moveLeftUp", char1, EventTriggerType.PointerUp);
		RegisterEventTrigger (p1MultiplayerRight, "moveRightDown", char1, EventTriggerType.PointerDown);
		RegisterEventTrigger (p1MultiplayerRight, "moveRightUp", char1, EventTriggerType.PointerUp);
		RegisterEventTrigger (p1MultiplayerUp, "jumpDown", char1, EventTriggerType.PointerDown);
		RegisterEventTrigger (p1MultiplayerUp, "jumpUp", char1, EventTriggerType.PointerUp);

		RegisterEventTrigger (p2Left, "moveLeftDown", char2, EventTriggerType.PointerDown);
		RegisterEventTrigger (p2Left, "moveLeftUp", char2, EventTriggerType.PointerUp);
		RegisterEventTrigger (p2Right, "moveRightDown", char2, EventTriggerType.PointerDown);
		RegisterEventTrigger (p2Right, "moveRightUp", char2, EventTriggerType.PointerUp);
		RegisterEventTrigger (p2Up, "jumpDown", char2, EventTriggerType.PointerDown);
		RegisterEventTrigger (p2Up, "jumpUp", char2, EventTriggerType.PointerUp);
	}

	/// <summary>
	/// Spawns a group of AI opponents from a random extra stage. With addMore, it adds them in
	/// front of the existing group instead of replacing it, and it returns the first new one for
	/// use as character2.
	/// </summary>
	public GameObject InstantiateExtraCharacters (GameObject opponent, string characterName, int numberOfCharacters = -1, bool addMore = false)
	{
		int randomIndex = Random.Range (0, Singleton<Toolbox>.Instance.extraCharacterStages.Length);
		Debug.Log ("Random Extra stage " + randomIndex);

		int numberOfCharactersInStage = Singleton<Toolbox>.Instance.extraCharacterStages[randomIndex].Length;
		// A count other than -1 overrides the stage size; with an empty characterName, the names
		// still come from the stage list, so the count must not exceed that list's length.
		if (numberOfCharacters != -1)
		{
			numberOfCharactersInStage = numberOfCharacters;
		}

		GameObject[] extraCharacters;
		// With addMore, the new characters take the first slots and the old ones move to the tail:
		// 2 new and 3 existing give length 5, with the old ones at indices 2 to 4.
		if (addMore)
		{
			int length = numberOfCharactersInStage;
			if (gameManager.extraCharacters2 != null)
			{
				length += gameManager.extraCharacters2.Length;
			}
			extraCharacters = new GameObject[length];
			for (int i = numberOfCharactersInStage; i < extraCharacters.Length; i++)
			{
				extraCharacters[i] = gameManager.extraCharacters2[i - numberOfCharactersInStage];
			}
		}
		else
		{
			extraCharacters = new GameObject[numberOfCharactersInStage];
		}

		for (int i = 0; i < numberOfCharactersInStage; i++)
		{
			string name = characterName;
			if (characterName == null || characterName.Equals (string.Empty))
			{
				name = Singleton<Toolbox>.Instance.extraCharacterStages[randomIndex][i];
			}
			Debug.Log ("Char name and i " + name + " " + i);
			extraCharacters[i] = (GameObject)Instantiate (Resources.Load ("Characters/" + name + "2"));
			CharacterController controllerScript = extraCharacters[i].GetComponent<CharacterController> ();
			controllerScript.aiPlayer = false;
			extraCharacters[i].GetComponent<AIBehaviour> ().opponent = opponent;
			extraCharacters[i].GetComponent<AIBehaviour> ().ball = gameManager.ball;
			// The second character of each group is made a defender; the others keep their
			// prefab's AI type.
			if (i == 1)
			{
				extraCharacters[i].GetComponent<AIBehaviour> ().aiType = AIBehaviour.AIType.Defender;
			}

			// Each extra starts farther along x: i 0 moves 5 units, i 1 moves 10 units, and so on.
			controllerScript.startingPosition = new Vector2 (controllerScript.startingPosition.x + (i + 1) * 5f, controllerScript.startingPosition.y);

			foreach(Transform child in extraCharacters[i].transform)
			{
				SpriteRenderer sprRend = child.GetComponent<SpriteRenderer>();
				if(sprRend != null)
				{
					// Draw order grows by 10 per slot: i 0 gets +20 and i 1 gets +30, above side
					// one's +10.
					sprRend.sortingOrder += 10 * (i + 2);
				}
			}
		}

		// Old extras are destroyed only when replacing the group; when adding, they stay
		// referenced in the new array.
		if (!addMore && gameManager.extraCharacters2 != null)
		{
			for (int i = gameManager.extraCharacters2.Length - 1; i >= 0; i--)
			{
				Destroy (gameManager.extraCharacters2[i]);
			}
		}
		gameManager.extraCharacters2 = extraCharacters;

		// Only the newly spawned characters are switched to AI here; carried-over extras keep
		// their setting.
		for (int i = 0; i < numberOfCharactersInStage; i++)
		{
			extraCharacters[i].GetComponent<CharacterController> ().aiPlayer = true;
		}

		return extraCharacters[0];
	}

	/// <summary>
	/// Loads one of two level prefabs at random; Random.Range(1, 3) gives 1 or 2, so the path is
	/// Levels/Level1 or Levels/Level2.
	/// </summary>
	public void InstantiateLevel ()
	{
		int numberOfLevels = 2;
		int randomIndex = Random.Range (1, numberOfLevels + 1);
		float yOffset = 0f;

		string deviceModel = Singleton<Toolbox>.Instance.debugDeviceModel;
		if(Debug.isDebugBuild == false) {
			deviceModel = SystemInfo.deviceModel;
		}
		
		// For these two device models the level is raised by 20 units; the model check uses the
		// same debug override as ShowBigKing.
		if (deviceModel.Equals("iPhone10,3") || deviceModel.Equals("iPhone10,6"))
		{
			yOffset = 20f;
		}

		Destroy (gameManager.level);
		GameObject go = (GameObject)Instantiate (Resources.Load ("Levels/Level" + randomIndex.ToString ()), new Vector3(0, yOffset, 0), Quaternion.identity);
		gameManager.level = go;
	}

	/// <summary>
	/// Clears the old props, then places a number of random props that depends on the match level.
	/// </summary>
	public void InstantiateItems ()
	{
		// Every slot is destroyed first, so later slots that receive no new item keep references
		// to destroyed objects.
		for (int i = gameManager.items.Length - 1; i >= 0; i--)
		{
			Destroy (gameManager.items[i]);
		}

		int numberOfItems = 0;

		// Levels 1 and 2 get exactly one item.
		if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel > 0 && Singleton<Toolbox>.Instance.playerDataObject.matchLevel < 3)
		{
			numberOfItems = 1;
		}
		else if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel == 9)
		{
			// Level 9 is checked before the general level 3 rule: Random.Range(1, n) with n 3
			// slots gives 1 or 2 items, never 0 or 3.
			numberOfItems = Random.Range (1, gameManager.items.Length);
		}
		else if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel >= 3)
		{
			// Level 3 and up gets 0 up to the full slot count, since the upper bound is exclusive.
			numberOfItems = Random.Range (0, gameManager.items.Length + 1);
		}
		else if (gameManager.character2.GetComponent<CharacterController> ().aiPlayer == false)
		{
			// At level 0, only a two-player match (human opponent) gets random items; a
			// single-player level 0 match gets none.
			numberOfItems = Random.Range (0, gameManager.items.Length + 1);
		}

		for (int i = 0; i < numberOfItems; i++)
		{
			string[] itemNames = {
				"Items/Box",
				"Items/Barrel",
				"Items/Table"
			};
			int randomIndex = Random.Range (0, itemNames.Length);
			GameObject go = (GameObject)Instantiate (Resources.Load (itemNames[randomIndex]));
			// The first two items sit left and right at the same height, and any third item goes
			// in the middle, a little higher.
			if (i == 0)
			{
				go.transform.position = new Vector3 (-40, -80, 0);
			}
			else if (i == 1)
			{
				go.transform.position = new Vector3 (40, -80, 0);
			}
			else
			{
				go.transform.position = new Vector3 (0, -60, 0);
			}
			gameManager.items[i] = go;
		}
	}

	/// <summary>
	/// Adds one pointer listener to a button's EventTrigger. It forwards the event name to the
	/// character's CharacterController, which it fetches on each event.
	/// </summary>
	void RegisterEventTrigger (Button button, string eventName, GameObject character, EventTriggerType triggerType)
	{
		EventTrigger trigger = button.GetComponent<EventTrigger> ();
		EventTrigger.Entry entry = new EventTrigger.Entry ();
		entry.eventID = triggerType;
		entry.callback.AddListener ((data) => { character.GetComponent<CharacterController> ().EventSent (eventName); });
		trigger.triggers.Add (entry);
	}

	/// <summary>
	/// Starts the fade into a match and moves the audio mixer to the fight snapshot over
	/// transitionTime seconds.
	/// </summary>
	public void TransitionToBlack ()
	{
		fadeTopLeft.gameObject.SetActive (true);
		fadeBottomLeft.gameObject.SetActive (true);
		fadeTopRight.gameObject.SetActive (true);
		fadeBottomRight.gameObject.SetActive (true);

		transitionToBlack = true;
		Fabric.EventManager.Instance.PostEvent ("State/Menu Stop");
		FightMix.TransitionTo (transitionTime);
	}

	/// <summary>
	/// Starts the fade back to the menu and moves the mixer to the menu snapshot; used directly, or
	/// as the ad-finished callback from WatchAd.
	/// </summary>
	public void TransitionToBlackMenu ()
	{
		menuCanvas.gameObject.SetActive (true);

		fadeTopLeft.gameObject.SetActive (true);
		fadeBottomLeft.gameObject.SetActive (true);
		fadeTopRight.gameObject.SetActive (true);
		fadeBottomRight.gameObject.SetActive (true);

		transitionToBlackMenu = true;
		Fabric.EventManager.Instance.PostEvent ("State/Game Stop");
		MenuMix.TransitionTo (transitionTime);
	}

	/// <summary>
	/// Called by Invoke once the screen is covered; the match restarts here, out of view.
	/// </summary>
	public void TransitionToVisible ()
	{
		transitionToVisible = true;
		gameManager.RestartGame ();
		MenuMusicComponent.Stop ();
		Fabric.EventManager.Instance.PostEvent ("State/Game Start");
	}

	public void StopMenuMusic ()
	{
		MenuMusicComponent.Stop ();
	}

	/// <summary>
	/// Stops all fight tracks, including the random one, since any of them may be the one playing.
	/// </summary>
	public void StopGameMusic ()
	{
		FightMusicComponent1.Stop ();
		FightMusicComponent2.Stop ();
		FightMusicComponent3.Stop ();
		FightMusicComponent4.Stop ();
		FightMusicComponent5.Stop ();
		FightMusicComponentRandom.Stop ();
	}

	/// <summary>
	/// Runs under full cover: it swaps music, restores the three menu panels and their background,
	/// slides back to the main menu, and restarts the game as an AI-versus-AI background.
	/// </summary>
	public void TransitionToVisibleMenu ()
	{
		StopGameMusic ();
		Fabric.EventManager.Instance.PostEvent ("Music/Menu/Play");
		Fabric.EventManager.Instance.PostEvent ("State/Menu Start");
		transitionToVisibleMenu = true;
		// The in-game UI canvas is hidden so only the menu canvas shows during the reveal.
		uiCanvas.gameObject.SetActive (false);

		mainMenu.SetActive (true);
		characterSelectionMenu.SetActive (true);
		settingsMenu.SetActive (true);
		menuCanvas.transform.Find("Bg").GetComponent<Image>().color = new Color(0, 0, 0, 160f / 255f);

		MoveToCallFromScript (mainMenu);
		gameManager.RestartGame ();
		// Both sides become AI after the restart so the menu background plays itself again.
		gameManager.character1.GetComponent<CharacterController> ().aiPlayer = true;
		gameManager.character2.GetComponent<CharacterController> ().aiPlayer = true;
		gameManager.gameEnded = false;
		// Clears any pause, so the reveal in Update, which moves by scaled Time.deltaTime, can
		// finish.
		Time.timeScale = 1;
		ShowBigKing ();
	}

	/// <summary>
	/// Shows the in-game king with the tutorial text and the chosen tutorial images, hiding the
	/// controls and stage crown meanwhile.
	/// </summary>
	public void ShowTutorial (string text, bool showTutorialImage, bool showTutorialImageMove, bool showTutorialImageAttack)
	{
		gameManager.tutorialVisible = true;
		ShowGame ();
		HideControls ();
		bigKingUI.SetActive (true);
		HideStageCrownAndText ();
		BigKingBehaviour tutorial = bigKingUI.GetComponent<BigKingBehaviour> ();
		tutorial.SetSpeakText (text);

		if (showTutorialImage)
		{
			tutorial.tutorialImage.SetActive (true);
		}
		if (showTutorialImageMove)
		{
			tutorial.tutorialImageMove.SetActive (true);
		}
		if (showTutorialImageAttack)
		{
			tutorial.tutorialImageAttack.SetActive (true);
		}
	}

	/// <summary>
	/// Ends the tutorial: the controls and crown come back and the ball is spawned. Against an AI,
	/// the plank rises 2 seconds later.
	/// </summary>
	public void CloseTutorial ()
	{
		gameManager.tutorialVisible = false;
		ShowControls ();
		bigKingUI.SetActive (false);
		gameManager.SpawnBall ();
		ShowStageCrownAndText ();
		if(gameManager.character2.GetComponent<CharacterController> ().aiPlayer && !gameManager.character1.GetComponent<CharacterController> ().aiPlayer)
		{
			// Invoke finds the method by name, so renaming MovePlankUp silently stops this call.
			Invoke ("MovePlankUp", 2f);
		}
	}


	void MovePlankUp ()
	{
		gameManager.plankBehaviour.MoveUp ();
	}

	/// <summary>
	/// Switches to the in-game UI and hides all menu panels; the background is made fully
	/// transparent instead of being disabled.
	/// </summary>
	public void ShowGame ()
	{
		uiCanvas.gameObject.SetActive (true);
		bigKingUI.SetActive (false);

		mainMenu.SetActive (false);
		characterSelectionMenu.SetActive (false);
		settingsMenu.SetActive (false);
		menuCanvas.transform.Find("Bg").GetComponent<Image>().color = new Color(0, 0, 0, 0f);
	}

	/// <summary>
	/// Shows a video ad and fades back to the menu through the callback passed to the ad manager.
	/// </summary>
	void WatchAd ()
	{
		string placementID = "video";
		Singleton<Toolbox>.Instance.adManager.ShowAd (placementID, string.Empty, TransitionToBlackMenu);
	}

	public void Concede ()
	{
		ShowMainMenu (true);
	}

	/// <summary>
	/// Returns to the menu, showing an ad first on about half the calls when one is ready. A
	/// concede resets the match level to 0 unless the stage is locked.
	/// </summary>
	public void ShowMainMenu (bool concede = false)
	{
		isMenuSceneActive = true;
		if (concede && !Singleton<Toolbox>.Instance.isStageLocked)
		{
			Singleton<Toolbox>.Instance.playerDataObject.matchLevel = 0;
			SaveLoad.Save ();
		}
		// Random.Range(0, 100) gives 0 to 99, so values of 50 and up pick the ad branch half the
		// time.
		int randomIndex = Random.Range (0, 100);

		if (randomIndex >= 50 && Singleton<Toolbox>.Instance.adManager.AdReady ("video"))
		{
			WatchAd ();
		}
		else
		{
			TransitionToBlackMenu ();
		}
		// Unpauses right away so the fade, driven by scaled time, can run.
		Time.timeScale = 1;
		Fabric.EventManager.Instance.PostEvent ("Menu/Menu");
	}

	/// <summary>
	/// The controls are chosen by whether side two is AI-controlled: one-player controls against an
	/// AI, otherwise two-player controls.
	/// </summary>
	public void ShowControls ()
	{
		if (gameManager.character2.GetComponent<CharacterController> ().aiPlayer)
		{
			singlePlayerControls.SetActive (true);
		}
		else
		{
			twoPlayerControls.SetActive (true);
		}
	}

	public void HideControls ()
	{
		singlePlayerControls.SetActive (false);
		twoPlayerControls.SetActive (false);
	}

	/// <summary>
	/// The stage crown is shown only for matches against an AI.
	/// </summary>
	public void ShowStageCrownAndText ()
	{
		if (gameManager.character2.GetComponent<CharacterController> ().aiPlayer == false)
		{
			HideStageCrownAndText ();
		}
		else
		{
			stageCrown.gameObject.SetActive (true);
		}
	}

	public void HideStageCrownAndText ()
	{
		stageCrown.gameObject.SetActive (false);
	}

	/// <summary>
	/// Pauses by setting timeScale to 0, which stops deltaTime-driven motion, then shows the pause
	/// menu matching the match type and pauses replay recording when replays are on.
	/// </summary>
	public void ShowPauseMenu ()
	{
		Time.timeScale = 0;

		if (gameManager.character2.GetComponent<CharacterController> ().aiPlayer)
		{
			pauseMenu1P.SetActive (true);
		}
		else
		{
			pauseMenu.SetActive (true);
		}

		HideControls ();

		if (Singleton<Toolbox>.Instance.playerDataObject.settings.replaysOn)
		{
			Everyplay.PauseRecording ();
		}

		Fabric.EventManager.Instance.PostEvent ("Menu/Pause");
	}

	/// <summary>
	/// Restores timeScale 1 and hides both pause menus, since only one of them was shown.
	/// </summary>
	public void HidePauseMenu ()
	{
		Time.timeScale = 1;
		pauseMenu1P.SetActive (false);
		pauseMenu.SetActive (false);
		ShowControls ();
	}

	/// <summary>
	/// Recording is resumed only under the same replay setting that paused it in ShowPauseMenu.
	/// </summary>
	public void ContinueGame ()
	{
		HidePauseMenu ();
		if (Singleton<Toolbox>.Instance.playerDataObject.settings.replaysOn)
		{
			Everyplay.ResumeRecording ();
		}
		Fabric.EventManager.Instance.PostEvent ("Menu/Continue");
	}

	public void OpenEveryplay ()
	{
		TapAButton ();
		Everyplay.Show ();
	}

	public void OpenFacebook ()
	{
		TapAButton ();
		float startTime = Time.timeSinceLevelLoad;
		Application.OpenURL ("fb://profile/100000000000000");
		if (Time.timeSinceLevelLoad - startTime <= 1)
		{
			Application.OpenURL ("https://www.facebook.com/Foolball-100000000000000/");
		}
	}

	public void TapAButton ()
	{
		Fabric.EventManager.Instance.PostEvent ("Menu/Tap");
	}

	/// <summary>
	/// Runs the restore through the purchaser and shows a success or failure popup through the two
	/// callbacks.
	/// </summary>
	public void RestorePurchases ()
	{
		TapAButton ();

		Singleton<Toolbox>.Instance.purchaser.RestorePurchases (ShowRestorePurchasesSuccessfullPopup, ShowRestorePurchasesFailurePopup);
	}

	private void ShowRestorePurchasesSuccessfullPopup ()
	{
		ShowRestorePurchasesPopup ("Complete", "All in App purchases are now restored.");
	}

	private void ShowRestorePurchasesFailurePopup ()
	{
		ShowRestorePurchasesPopup ("Failure", "Restore purchases failed. Check your internet connection and try again.");
	}

	/// <summary>
	/// Fills the shared popup with the given title and text, then shows it.
	/// </summary>
	private void ShowRestorePurchasesPopup (string title, string description)
	{
		PopupBehaviour popup = RestorePurchasesPopup.GetComponent<PopupBehaviour> ();
		popup.title.text = title;
		popup.description.text = description;

		popup.Show ();
	}

	/// <summary>
	/// Starts the Remove Ads purchase with no callback, and disables the selected button, which is
	/// the one just tapped.
	/// </summary>
	public void RemoveAds ()
	{
		TapAButton ();

		Singleton<Toolbox>.Instance.purchaser.BuyNonConsumable (Purchaser.kProductIDRemoveAds, null);

		EventSystem.current.currentSelectedGameObject.GetComponent<Button> ().interactable = false;
		RemoveAdsPopup.GetComponent<PopupBehaviour> ().Hide ();
	}

	/// <summary>
	/// Fills the popup's price text for the Remove Ads product ID before showing it.
	/// </summary>
	public void ShowRemoveAdsPopup ()
	{
		PopupBehaviour popup = RemoveAdsPopup.GetComponent<PopupBehaviour> ();
		popup.SetPriceText ("com.melnoza.foolball.removeads");
		popup.Show ();
	}

	public void GetMoreGames ()
	{
		TapAButton ();
		Application.OpenURL ("market://search?q=Lanvara Studio Oy");
	}

	/// <summary>
	/// Flips the saved setting and saves it, then applies the mute and sprite; ToggleMusic and
	/// ToggleReplays follow the same steps.
	/// </summary>
	public void ToggleSound ()
	{
		TapAButton ();
		Singleton<Toolbox>.Instance.playerDataObject.settings.soundsOn = !Singleton<Toolbox>.Instance.playerDataObject.settings.soundsOn;
		SaveLoad.Save ();
		if (Singleton<Toolbox>.Instance.playerDataObject.settings.soundsOn)
		{
			SoundsGroupComponent.Mute = false;
			toggleSoundsButton.image.sprite = onSprite;
		}
		else
		{
			SoundsGroupComponent.Mute = true;
			toggleSoundsButton.image.sprite = offSprite;
		}
	}

	public void ToggleMusic ()
	{
		TapAButton ();
		Singleton<Toolbox>.Instance.playerDataObject.settings.musicOn = !Singleton<Toolbox>.Instance.playerDataObject.settings.musicOn;
		SaveLoad.Save ();
		if (Singleton<Toolbox>.Instance.playerDataObject.settings.musicOn)
		{
			MusicGroupComponent.Mute = false;
			toggleMusicButton.image.sprite = onSprite;
		}
		else
		{
			MusicGroupComponent.Mute = true;
			toggleMusicButton.image.sprite = offSprite;
		}
	}

	public void ToggleReplays ()
	{
		TapAButton ();
		Singleton<Toolbox>.Instance.playerDataObject.settings.replaysOn = !Singleton<Toolbox>.Instance.playerDataObject.settings.replaysOn;
		SaveLoad.Save ();
		if (Singleton<Toolbox>.Instance.playerDataObject.settings.replaysOn)
		{
			toggleReplaysButton.image.sprite = onSprite;
		}
		else
		{
			toggleReplaysButton.image.sprite = offSprite;
		}
	}

	public void OpenSocial ()
	{
		TapAButton ();
		ShowLeaderboardAndAchievementButtons ();
	}

	/// <summary>
	/// Shows or hides the two social buttons together, based on whether the leaderboard button is
	/// active in the hierarchy.
	/// </summary>
	private void ShowLeaderboardAndAchievementButtons ()
	{
		if (leaderboardButton.gameObject.activeInHierarchy)
		{
			achievementButton.gameObject.SetActive (false);
			leaderboardButton.gameObject.SetActive (false);
		}
		else
		{
			achievementButton.gameObject.SetActive (true);
			leaderboardButton.gameObject.SetActive (true);
		}
	}

	public void ShowLeaderboards ()
	{
		Singleton<Toolbox>.Instance.socialManager.ShowLeaderboard ();
	}

	public void ShowAchievements ()
	{
		Singleton<Toolbox>.Instance.socialManager.ShowAchievements ();
	}

	/// <summary>
	/// Opens the leaderboard for the character currently picked on the selection screen.
	/// </summary>
	public void OpenSpecificLeaderBoard ()
	{
		Singleton<Toolbox>.Instance.socialManager.OpenSpecificLeaderboard (imageAnimation.characterName);
	}

	/// <summary>
	/// Does nothing in release builds, matching the debug button being hidden in Start.
	/// </summary>
	public void OpenDebugMenu (){
		if (!Debug.isDebugBuild) return;

		debugMenu.SetActive (true);
	}
}

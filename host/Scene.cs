/*
 * Builds the main scene at run time, in place of a scene file: managers, camera, background
 * canvas, arena, audio objects and both UI canvases. Create first makes the Toolbox, EventSystem,
 * GameManager and MenuHandler and links the last two to each other. It then hands them to Arena,
 * Audio, MenuCanvas and UICanvas, which add objects and fill script fields. Buttons are wired
 * either to methods of components that already exist or to lambdas that read MenuHandler fields
 * when clicked. Screen size is read while building, and hidden panels are switched off as they are
 * made.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The main scene, built in code as the scene file would hold it: every object that a script's
/// field points at, under the names the scripts look up, and every button wired to the method the
/// scene calls.
/// </summary>
public static class Scene
{
	/// <summary>Builds the scene; deviceModel and useIPhoneXLayout are the Toolbox's inspector values.</summary>
	public static void Create(string deviceModel, bool useIPhoneXLayout)
	{
		// The Toolbox comes first, so its Awake loads the player data before anything reads it.
		Toolbox toolbox = new GameObject("Toolbox").AddComponent<Toolbox>();
		// The device model and layout flag are copied into the Toolbox right after it is added,
		// before any other scene object exists.
		toolbox.debugDeviceModel = deviceModel;
		toolbox.useIPhoneXLayout = useIPhoneXLayout;
		new GameObject("EventSystem").AddComponent<EventSystem>();

		GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
		// GameManager and MenuHandler each hold a reference to the other; both links are set here,
		// before any canvas is built.
		MenuHandler menu = new GameObject("MenuHandler").AddComponent<MenuHandler>();
		menu.gameManager = gameManager;
		gameManager.menuHandler = menu;
		// Three empty slots; nothing in this file fills them.
		gameManager.items = new GameObject[3];

		GameObject rig = new GameObject("CameraRig");
		// The camera is a child of the rig. Moving the rig carries the camera along, while
		// changing the camera's local position leaves the rig where it is; MainAxis and ShakeAxis
		// get these two transforms.
		GameObject cameraObject = Build.Child("Main Camera", rig.transform);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<CameraBehaviour>();
		CameraControl cameraControl = cameraObject.AddComponent<CameraControl>();
		cameraControl.MainAxis = rig.transform;
		cameraControl.ShakeAxis = cameraObject.transform;

		GameObject bgCanvas = new GameObject("BgCanvas", typeof(RectTransform), typeof(Canvas));
		// Both scores start as the text 0.
		gameManager.scoreTextP1 = Build.Text("P1Score", bgCanvas.transform, "0");
		gameManager.scoreTextP2 = Build.Text("P2Score", bgCanvas.transform, "0");
		Text fps = Build.Text("FPS", bgCanvas.transform, string.Empty);
		// FPSCounter writes to the Text on its own object.
		fps.gameObject.AddComponent<FPSCounter>().txt = fps;

		// The steps run in this order. UICanvas switches its whole canvas off at the end, so only
		// the menu canvas is visible at start.
		Arena(gameManager);
		Audio(menu);
		MenuCanvas(menu);
		UICanvas(menu, gameManager);
	}

	static void Arena(GameManager gameManager)
	{
		// Every arena background object is parented to LevelBg, including the directional light
		// and the sky layers that the sun behaviour holds.
		Transform bg = new GameObject("LevelBg").transform;

		GameObject wizard = Build.Child("wizard_idle", bg, 0f, 120f);
		WizardBehaviour wizardBehaviour = wizard.AddComponent<WizardBehaviour>();
		// The wizard's idle loop has 4 frames and its spell has 6.
		wizardBehaviour.idleAnimation = Build.Animation(Build.Child("Idle", wizard.transform), 4);
		wizardBehaviour.spellAnimation = Build.Animation(Build.Child("Spell", wizard.transform), 6);

		GameObject king = Build.Child("king_front", bg, -40f, 100f);
		KingBehaviour kingBehaviour = king.AddComponent<KingBehaviour>();
		kingBehaviour.gameManager = gameManager;
		// The animations are kept in the order Laugh, LookLeft, LookRight, Front; changing the
		// order changes which animation each index returns.
		kingBehaviour.animations = new[] {
			Build.Animation(Build.Child("Laugh", king.transform), 4),
			Build.Animation(Build.Child("LookLeft", king.transform), 4),
			Build.Animation(Build.Child("LookRight", king.transform), 4),
			Build.Animation(Build.Child("Front", king.transform), 4)
		};

		GameObject queen = Build.Child("queen", bg, 40f, 100f);
		queen.AddComponent<QueenBehaviour>().zzz = Build.Child("Zzz", queen.transform).AddComponent<ParticleSystem>();

		GameObject sun = Build.Child("Sun", bg, -200f, 150f);
		SunBehaviour sunBehaviour = sun.AddComponent<SunBehaviour>();
		// The sun starts at (-200, 150), which lies inside the edges of -250 and 250 and between
		// lowPosY 100 and highPosY 170. The light starts at 0.6 grey, the rays at half alpha, and
		// the sky and mountain layers at 0.5 grey.
		sunBehaviour.directionalLight = Build.Child("Directional Light", bg).AddComponent<Light>();
		sunBehaviour.directionalLight.color = new Color(0.6f, 0.6f, 0.6f);
		sunBehaviour.lightRays = Build.Child("LightRays", bg);
		sunBehaviour.lightRays.AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
		sunBehaviour.sky = Build.Child("Sky", bg).AddComponent<SpriteRenderer>();
		sunBehaviour.mountainsBack = Build.Child("MountainsBack", bg).AddComponent<SpriteRenderer>();
		sunBehaviour.mountainsFront = Build.Child("MountainsFront", bg).AddComponent<SpriteRenderer>();
		foreach (SpriteRenderer r in new[] { sunBehaviour.sky, sunBehaviour.mountainsBack, sunBehaviour.mountainsFront })
		{
			r.color = new Color(0.5f, 0.5f, 0.5f);
		}
		sunBehaviour.moon = Build.Child("Moon", bg, 200f, 100f);
		sunBehaviour.speedX = 10f;
		sunBehaviour.speedY = 2f;
		sunBehaviour.lowPosY = 100f;
		sunBehaviour.highPosY = 170f;
		sunBehaviour.leftEdge = -250f;
		sunBehaviour.rightEdge = 250f;

		GameObject little = Build.Child("LittleFigure", bg, 80f, 90f);
		// Build.Animation adds the SpriteRenderer and the animation to the figure itself, not to a
		// child; the executioner below is built the same way.
		little.AddComponent<LittleFuckController>().anim = Build.Animation(little, 4);
		Build.Child("Fly", bg, 0f, 80f).AddComponent<FlyMovement>();

		GameObject executioner = Build.Child("Executioner", bg, 0f, 60f);
		ExecutionerController executionerController = executioner.AddComponent<ExecutionerController>();
		executionerController.anim = Build.Animation(executioner, 4);
		// The hatches at x -100 and 100 line up with the hatchPositionX of the player-1 and
		// player-2 fighter prefabs.
		executionerController.hatchControllerLeft = Hatch("HatchLeft", bg, -100f);
		executionerController.hatchControllerRight = Hatch("HatchRight", bg, 100f);
		gameManager.executionerController = executionerController;

		// The spawn effect sits at (60, -60), the same spot as player 2's startingPosition in
		// Prefabs.
		gameManager.minionSpawnEffect = Build.Child("MinionSpawnEffect", bg, 60f, -60f);
		Build.Animation(gameManager.minionSpawnEffect, 4);
	}

	static HatchController Hatch(string name, Transform parent, float x)
	{
		// Every hatch sits at y -90, the height of each level's Ground.
		GameObject hatch = Build.Child(name, parent, x, -90f);
		HatchController controller = hatch.AddComponent<HatchController>();
		controller.hatchAnim = Build.Animation(hatch, 10);
		controller.hatchPhysics = Build.Child("HatchPhysics", hatch.transform);
		// Only HatchPhysics gets layer 11 and a collider; the hatch object itself carries just its
		// 10-frame animation and the controller.
		controller.hatchPhysics.layer = 11;
		controller.hatchPhysics.AddComponent<Collider2D>();
		controller.lionAnims = new BasicAnimation[2];
		for (int i = 0; i < 2; i++)
		{
			// Lion1 is at x -15 and Lion2 at x 15, both 40 below the hatch; lionAnims[0] and
			// lionAnims[1] follow that order.
			GameObject lion = Build.Child("Lion" + (i + 1), hatch.transform, i == 0 ? -15f : 15f, -40f);
			controller.lionAnims[i] = Build.Animation(lion, 4);
			LionBehaviour lionBehaviour = lion.AddComponent<LionBehaviour>();
			lionBehaviour.easing = Build.PingPong();
		}
		return controller;
	}

	static void Audio(MenuHandler menu)
	{
		Transform audio = new GameObject("Audio").transform;
		// The five fixed fight tracks and the random fight component are separate objects under
		// Audio. Music and sounds get separate group components.
		menu.MenuMusicComponent = Build.Child("MenuMusic", audio).AddComponent<Fabric.AudioComponent>();
		menu.FightMusicComponent1 = Build.Child("FightMusic1", audio).AddComponent<Fabric.AudioComponent>();
		menu.FightMusicComponent2 = Build.Child("FightMusic2", audio).AddComponent<Fabric.AudioComponent>();
		menu.FightMusicComponent3 = Build.Child("FightMusic3", audio).AddComponent<Fabric.AudioComponent>();
		menu.FightMusicComponent4 = Build.Child("FightMusic4", audio).AddComponent<Fabric.AudioComponent>();
		menu.FightMusicComponent5 = Build.Child("FightMusic5", audio).AddComponent<Fabric.AudioComponent>();
		menu.FightMusicComponentRandom = Build.Child("FightMusicRandom", audio).AddComponent<Fabric.RandomComponent>();
		menu.MusicGroupComponent = Build.Child("Music", audio).AddComponent<Fabric.GroupComponent>();
		menu.SoundsGroupComponent = Build.Child("Sounds", audio).AddComponent<Fabric.GroupComponent>();
		// These snapshots and the 0.5 s transition are shared with the AudioTrigger below, so both
		// scripts switch between the same two mixes.
		menu.MenuMix = new AudioMixerSnapshot("MenuMix");
		menu.FightMix = new AudioMixerSnapshot("FightMix");
		menu.transitionTime = 0.5f;

		// The debug sound keys of the sound designer's test object.
		GameObject keys = Build.Child("SoundTest", audio);
		AudioTrigger trigger = keys.AddComponent<AudioTrigger>();
		trigger.MenuMix = menu.MenuMix;
		trigger.FightMix = menu.FightMix;
		trigger.transitionTime = 0.5f;
		// The trigger gets the random fight component, not one of the five fixed tracks.
		trigger.FightMusicComponent = menu.FightMusicComponentRandom;
		trigger.MenuMusicComponent = menu.MenuMusicComponent;
		TestSoundTrigger test = keys.AddComponent<TestSoundTrigger>();
		test.T_Nappi = "Hit/Kick";
		test.Y_Nappi = "King/Laugh";
		test.U_Nappi = "Fool/Burn";
		test.I_Nappi = "Trapdoor";
		test.O_Nappi = "Menu/Tap";
		test.G_Nappi = "Player/Jump";
		test.H_Nappi = "Score/Left";
		test.J_Nappi = "Score/Right";
		test.K_Nappi = "Chandelier/Hard";
		test.L_Nappi = "Wooden Crate/Hard";
	}

	static void MenuCanvas(MenuHandler menu)
	{
		GameObject canvasObject = new GameObject("MenuCanvas", typeof(RectTransform), typeof(Canvas));
		RectTransform canvas = (RectTransform)canvasObject.transform;
		// The canvas is sized to the screen and centred on it: on a 1920×1080 screen the size is
		// (1920, 1080) and the centre (960, 540). Screen is read only here, so a later size change
		// leaves the canvas as built.
		canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
		canvas.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		menu.menuCanvas = canvasObject.GetComponent<Canvas>();
		Build.Image("Bg", canvas);

		RectTransform safeArea = Build.Panel("SafeArea", canvas);
		// SafeArea copies the canvas size; none of the menus below is placed under it.
		safeArea.sizeDelta = canvas.sizeDelta;
		safeArea.gameObject.AddComponent<SafeZoneRect>();

		// Main menu
		RectTransform main = Build.Panel("MainMenu", canvas);
		menu.mainMenu = main.gameObject;
		// These lambdas read menu.characterSelectionMenu and menu.settingsMenu when clicked. Both
		// fields are assigned further down, so passing their values at this point would pass null.
		menu.arcadeButton = Build.Pulse(Build.Button("Arcade", main, () => menu.MoveTo(menu.characterSelectionMenu)));
		Build.Button("2 Players", main, menu.Start2PGame);
		Build.Button("Settings", main, () => menu.MoveTo(menu.settingsMenu));
		menu.newCharacterButton = Build.Button("NewCharacter", main, () => menu.MoveTo(menu.characterSelectionMenu));
		menu.newCharacterButton.gameObject.SetActive(false);
		menu.gameCenterButton = Build.Button("Social", main, menu.OpenSocial);
		// Build.Set writes the field by reflection. The string must match the field name exactly;
		// otherwise GetField returns null and the SetValue call throws.
		Build.Set(menu.gameCenterButton.gameObject.AddComponent<iPhoneXMover>(), "positionToMove", new Vector3(40f, 0f, 0f));
		menu.googlePlayGamesSprite = new Sprite("googlePlayGames");
		menu.leaderboardButton = Build.Button("Leaderboards", main, menu.ShowLeaderboards);
		// Like NewCharacter above, the Leaderboards and Achievements buttons start hidden.
		menu.leaderboardButton.gameObject.SetActive(false);
		menu.achievementButton = Build.Button("Achievements", main, menu.ShowAchievements);
		menu.achievementButton.gameObject.SetActive(false);
		Build.Button("Replays", main, menu.OpenEveryplay);
		Build.Button("Facebook", main, menu.OpenFacebook);
		Build.Button("MoreGames", main, menu.GetMoreGames);
		menu.DebugButton = Build.Button("Debug", main, menu.OpenDebugMenu);

		// Settings
		RectTransform settings = Build.Panel("SettingsMenu", canvas);
		menu.settingsMenu = settings.gameObject;
		menu.onSprite = new Sprite("on");
		menu.offSprite = new Sprite("off");
		menu.toggleMusicButton = Build.Button("ToggleMusic", settings, menu.ToggleMusic);
		menu.toggleSoundsButton = Build.Button("ToggleSounds", settings, menu.ToggleSound);
		menu.toggleReplaysButton = Build.Button("ToggleReplays", settings, menu.ToggleReplays);
		menu.RemoveAdsText = Build.Text("RemoveAdsText", settings, "Remove ads");
		Build.Button("RestorePurchases", settings, menu.RestorePurchases);
		Build.Button("SettingsBack", settings, () => menu.MoveTo(menu.mainMenu));

		// Character selection
		RectTransform selection = Build.Panel("CharacterSelection", canvas);
		menu.characterSelectionMenu = selection.gameObject;
		// ImageAnimation sits on its own empty panel, while the image, texts and buttons it drives
		// are its siblings under CharacterSelection. Its handlers can be bound as method groups
		// because images already exists.
		ImageAnimation images = Build.Panel("ImageAnimation", selection).gameObject.AddComponent<ImageAnimation>();
		menu.imageAnimation = images;
		images.image = Build.Image("CharacterImage", selection);
		images.bgImage = Build.Image("CharacterBg", selection);
		// The background alpha is 160/255, about 0.63.
		images.bgImage.color = new Color(0f, 0f, 0f, 160f / 255f);
		images.characterNameText = Build.Text("CharacterName", selection, string.Empty);
		images.descriptionText = Build.Text("Description", selection, string.Empty);
		images.recordText = Build.Text("Record", selection, string.Empty);
		menu.recordCrown = Build.Image("RecordCrown", selection);
		menu.recordCrown.gameObject.SetActive(false);
		Build.Button("CharacterRecord", selection, menu.OpenSpecificLeaderBoard);
		Build.Button("Next", selection, images.MoveToNextCharacter);
		Build.Button("Previous", selection, images.MoveToPreviousCharacter);
		images.playButton = Build.Pulse(Build.Button("Play", selection, menu.Start1PGame));
		images.unlockButton = Build.Pulse(Build.Button("Unlock", selection, images.UnlockCharacter));
		// WatchAd and BuyCharacter get no onClick here; the Price text is created as a child of
		// the buy button.
		images.watchAdButton = Build.Button("WatchAd", selection);
		images.dukeButton = Build.Button("DukePage", selection, images.OpenDukeDashingtonRemasteredPage);
		images.facebookButton = Build.Button("LikeUs", selection, images.OpenFacebook);
		images.facebookText = Build.Text("LikeUsText", images.facebookButton.transform, "Like us on Facebook");
		images.buyWithIAPButton = Build.Button("BuyCharacter", selection);
		Build.Text("Price", images.buyWithIAPButton.transform, string.Empty);
		images.sparkles = Build.Child("Sparkles", selection.transform);
		images.sparkles.AddComponent<ParticleSystem>();
		images.sparkles.SetActive(false);
		images.sparkles2 = Build.Child("Sparkles2", selection.transform);
		images.sparkles2.AddComponent<ParticleSystem>();
		images.sparkles2.SetActive(false);
		images.flashMaterial = new Material("Flash");
		Build.Button("CharacterBack", selection, () => menu.MoveTo(menu.mainMenu));

		// The big king, who speaks the tips, and the logo with its sparkle
		menu.bigKing = Build.Panel("BigKing", canvas).gameObject;
		King(menu.bigKing);
		menu.logo = Build.Image("Logo", canvas).gameObject;
		// scaleFactor 0.8 is set through reflection, as positionToMove is above.
		Build.Set(menu.logo.AddComponent<iPhoneXScaler>(), "scaleFactor", 0.8f);
		Image sparkle = Build.Image("LogoSparkle", menu.logo.transform);
		SparkleAnimation sparkleAnimation = sparkle.gameObject.AddComponent<SparkleAnimation>();
		sparkleAnimation.targetImage = sparkle;
		sparkleAnimation.frames = Build.Frames(4);
		// Four frames at 0.1 s each take 0.4 s to show all of them once.
		sparkleAnimation.timeBetweenFrames = 0.1f;

		// Popups: remove ads slides in and out; restore purchases tells the result.
		RectTransform removeAds = Build.Panel("RemoveAdsPopup", canvas, 0f, -Screen.height);
		menu.RemoveAdsPopup = removeAds.gameObject;
		PopupBehaviour removeAdsPopup = Popup(removeAds);
		removeAdsPopup.priceText = Build.Text("Price", removeAds, string.Empty);
		// The popup starts at y -Screen.height below the centre, and distanceY is the same amount;
		// on a 1080-high screen these are -1080 and 1080. Speed 60 with a constant easing of 1
		// sets the pace of the slide.
		SlideToScreen slide = removeAds.gameObject.AddComponent<SlideToScreen>();
		slide.speed = 60f;
		slide.distanceY = Screen.height;
		slide.easing = Build.Constant(1f);
		Build.Button("Buy", removeAds, menu.RemoveAds);
		// Close sends the slide back to its start position; this button is bound to the slide, and
		// Buy to the menu, both of which already exist.
		Build.Button("ClosePopup", removeAds, slide.MoveToStartPosition);
		removeAds.gameObject.SetActive(false);
		// This button belongs to the settings panel but is built here, after the popup, because
		// its second listener needs slide. One click runs ShowRemoveAdsPopup and then
		// MoveToTargetPosition, in the order they were added.
		menu.RemoveAdsButton = Build.Button("RemoveAds", settings, menu.ShowRemoveAdsPopup);
		menu.RemoveAdsButton.onClick.AddListener(slide.MoveToTargetPosition);

		RectTransform restore = Build.Panel("RestorePurchasesPopup", canvas);
		menu.RestorePurchasesPopup = restore.gameObject;
		PopupBehaviour restorePopup = Popup(restore);
		// Ok hides the restore popup through the popup's own PopupBehaviour.
		Build.Button("RestoreOk", restore, restorePopup.Hide);
		restore.gameObject.SetActive(false);

		// Debug menu
		RectTransform debug = Build.Panel("DebugMenu", canvas);
		menu.debugMenu = debug.gameObject;
		DebugMenuBehaviour debugMenu = debug.gameObject.AddComponent<DebugMenuBehaviour>();
		debugMenu.matchLevelText = Build.Text("MatchLevel", debug, string.Empty);
		debugMenu.stageLockedText = Build.Text("StageLocked", debug, string.Empty);
		debugMenu.charactersOpenText = Build.Text("CharactersOpen", debug, string.Empty);
		// Each debug button calls DebugMenuBehaviour directly, and the debug menu starts hidden.
		Build.Button("StageUp", debug, debugMenu.IncreseStage);
		Build.Button("StageDown", debug, debugMenu.DecreaseStage);
		Build.Button("LockStage", debug, debugMenu.LockStage);
		Build.Button("UnlockStage", debug, debugMenu.UnLockStage);
		Build.Button("OpenAllCharacters", debug, debugMenu.OpenAllCharacters);
		Build.Button("CloseDebug", debug, debugMenu.CloseDebug);
		debug.gameObject.SetActive(false);

		// The fade panels start just off the corners of the screen.
		float w = Screen.width, h = Screen.height;
		// These are world positions, 150 beyond each corner of the screen-centred canvas: on a
		// 1920×1080 screen FadeTopLeft sits at (-150, 1230) and FadeBottomRight at (2070, -150).
		menu.fadeTopLeft = Fade("FadeTopLeft", canvas, -150f, h + 150f);
		menu.fadeBottomLeft = Fade("FadeBottomLeft", canvas, -150f, -150f);
		menu.fadeTopRight = Fade("FadeTopRight", canvas, w + 150f, h + 150f);
		menu.fadeBottomRight = Fade("FadeBottomRight", canvas, w + 150f, -150f);
	}

	static Image Fade(string name, Transform canvas, float x, float y)
	{
		Image fade = Build.Image(name, canvas);
		// Each panel is opaque black and inactive until something switches it on.
		fade.color = new Color(0f, 0f, 0f, 1f);
		fade.transform.position = new Vector3(x, y, 0f);
		fade.gameObject.SetActive(false);
		return fade;
	}

	static PopupBehaviour Popup(Transform panel)
	{
		PopupBehaviour popup = panel.gameObject.AddComponent<PopupBehaviour>();
		// Title and description start empty on every popup built here.
		popup.title = Build.Text("Title", panel, string.Empty);
		popup.description = Build.Text("Description", panel, string.Empty);
		return popup;
	}

	static BigKingBehaviour King(GameObject king)
	{
		// Both the menu's big king and the UI's tutorial king are built here, so both get the same
		// eye, mouth, eyebrow and speech parts.
		BigKingBehaviour behaviour = king.AddComponent<BigKingBehaviour>();
		behaviour.eyesClosed = Build.Image("EyesClosed", king.transform).gameObject;
		behaviour.mouthClosed = Build.Image("MouthClosed", king.transform).gameObject;
		behaviour.eyebrowLeft = Build.Image("EyebrowLeft", king.transform).gameObject;
		behaviour.eyebrowRight = Build.Image("EyebrowRight", king.transform).gameObject;
		behaviour.speakText = Build.Text("SpeakText", king.transform, string.Empty);
		return behaviour;
	}

	static void UICanvas(MenuHandler menu, GameManager gameManager)
	{
		GameObject canvasObject = new GameObject("UICanvas", typeof(RectTransform), typeof(Canvas));
		RectTransform canvas = (RectTransform)canvasObject.transform;
		// The UI canvas is sized and centred the same way as the menu canvas, but it is switched
		// off at the end of this method.
		canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
		canvas.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		menu.uiCanvas = canvasObject.GetComponent<Canvas>();

		RectTransform single = Build.Panel("SinglePlayerControls", canvas);
		menu.singlePlayerControls = single.gameObject;
		// Build.Control gives each direction button an empty EventTrigger and no onClick.
		menu.p1Left = Build.Control("P1Left", single);
		menu.p1Right = Build.Control("P1Right", single);
		menu.p1Up = Build.Control("P1Up", single);
		Build.Button("Pause", single, menu.ShowPauseMenu);

		RectTransform two = Build.Panel("TwoPlayerControls", canvas);
		menu.twoPlayerControls = two.gameObject;
		// The two-player panel has its own P1 controls, separate from the single-player ones. It
		// starts hidden, while the single-player panel stays active.
		menu.p1MultiplayerLeft = Build.Control("P1MultiLeft", two);
		menu.p1MultiplayerRight = Build.Control("P1MultiRight", two);
		menu.p1MultiplayerUp = Build.Control("P1MultiUp", two);
		menu.p2Left = Build.Control("P2Left", two);
		menu.p2Right = Build.Control("P2Right", two);
		menu.p2Up = Build.Control("P2Up", two);
		Build.Button("Pause2P", two, menu.ShowPauseMenu);
		two.gameObject.SetActive(false);

		RectTransform pause1P = Build.Panel("PauseMenu1P", canvas);
		menu.pauseMenu1P = pause1P.gameObject;
		// The 1P pause menu offers Concede and the 2P menu a return to the main menu; both resume
		// through ContinueGame.
		Build.Button("Resume", pause1P, menu.ContinueGame);
		Build.Button("Concede", pause1P, menu.Concede);
		pause1P.gameObject.SetActive(false);

		RectTransform pause2P = Build.Panel("PauseMenu2P", canvas);
		menu.pauseMenu = pause2P.gameObject;
		Build.Button("Resume2P", pause2P, menu.ContinueGame);
		Build.Button("MainMenu2P", pause2P, () => menu.ShowMainMenu());
		pause2P.gameObject.SetActive(false);

		menu.stageCrown = Build.Image("StageCrown", canvas);
		// The stage texts are children of the crown, so hiding the crown also hides them.
		menu.stageText = Build.Text("StageText", menu.stageCrown.transform, string.Empty);
		menu.stageLevelText = Build.Text("StageLevelText", menu.stageCrown.transform, string.Empty);
		menu.stageCrown.gameObject.SetActive(false);

		menu.bigKingUI = Build.Panel("TutorialKing", canvas).gameObject;
		BigKingBehaviour tutorial = King(menu.bigKingUI);
		// Only the tutorial king gets the three tutorial images and a close button.
		tutorial.tutorialImage = Build.Image("TutorialImage", menu.bigKingUI.transform).gameObject;
		tutorial.tutorialImageMove = Build.Image("TutorialImageMove", menu.bigKingUI.transform).gameObject;
		tutorial.tutorialImageAttack = Build.Image("TutorialImageAttack", menu.bigKingUI.transform).gameObject;
		Build.Button("CloseTutorial", menu.bigKingUI.transform, menu.CloseTutorial);
		menu.bigKingUI.SetActive(false);

		RectTransform end = Build.Panel("EndScreen", canvas);
		gameManager.endScreen = end;
		Build.Image("Banner", end);
		gameManager.victoryImageP1 = new Sprite("victoryP1");
		gameManager.victoryImageP2 = new Sprite("victoryP2");
		gameManager.victoryTextImage = Build.Image("VictoryText", end);
		gameManager.p1WinsSprite = new Sprite("p1Wins");
		gameManager.p2WinsSprite = new Sprite("p2Wins");
		gameManager.youWinSprite = new Sprite("youWin");
		gameManager.youLoseSprite = new Sprite("youLose");
		// The trumpets turn at -6 and 6, so in opposite directions, with the same ping-pong
		// easing.
		gameManager.trumpets = new[] { Trumpet("TrumpetLeft", end, gameManager, -6f), Trumpet("TrumpetRight", end, gameManager, 6f) };
		gameManager.continueWithAdButton = Build.Pulse(Build.Button("ContinueWithAd", end, gameManager.ContinueWithAd));
		gameManager.continueOnceButton = Build.Pulse(Build.Button("ContinueOnce", end, gameManager.ContinueOnce));
		// Continue and Restart both call TryToRestartGame; only Continue pulses.
		gameManager.continueButton = Build.Pulse(Build.Button("Continue", end, gameManager.TryToRestartGame));
		gameManager.restartButton = Build.Button("Restart", end, gameManager.TryToRestartGame);
		gameManager.replayButton = Build.Button("Replay", end, gameManager.PlayLastRecording);
		gameManager.menuButton = Build.Pulse(Build.Button("Menu", end, () => menu.ShowMainMenu()));
		gameManager.characterUnlockedSpeechBubble = Build.Image("NewCharacterBubble", end);
		gameManager.confetteLeft = Build.Child("ConfettiLeft", end).AddComponent<ParticleSystem>();
		gameManager.confetteRight = Build.Child("ConfettiRight", end).AddComponent<ParticleSystem>();
		gameManager.confetteLose = Build.Child("ConfettiLose", end).AddComponent<ParticleSystem>();
		end.gameObject.SetActive(false);

		// Turning the canvas object off hides every control, pause menu, tutorial and end screen
		// at once. Panels that were already switched off stay off when the canvas is turned back
		// on.
		canvasObject.SetActive(false);
	}

	static Image Trumpet(string name, Transform parent, GameManager gameManager, float speed)
	{
		Image trumpet = Build.Image(name, parent);
		TrumpetMovement movement = trumpet.gameObject.AddComponent<TrumpetMovement>();
		movement.gameManager = gameManager;
		// speed passes straight into rotationSpeed, so the sign the caller chooses sets the
		// turning direction.
		movement.rotationSpeed = speed;
		movement.easing = Build.PingPong();
		return trumpet;
	}
}

/*
 * Holds shared game state and services and sets them up in Awake. It loads the save, gives a new
 * player the starting character, builds the stage tables and missions, and then starts the ad,
 * social and purchase managers.
 */
using UnityEngine;

public class Toolbox : Singleton<Toolbox> {
	/// <summary>
	/// A protected constructor keeps code outside the class hierarchy from creating instances with
	/// new.
	/// </summary>
	protected Toolbox() {}

	// Choose device layout to test functions
	public string debugDeviceModel = string.Empty;
	public bool useIPhoneXLayout = false;

	[HideInInspector]
	public MissionData missionData;

	[HideInInspector]
	public PlayerDataObject playerDataObject;
	[HideInInspector]
	public string[][] characterStages;
	[HideInInspector]
	public string[][] extraCharacterStages;
	[HideInInspector]
	public AdManager adManager;

	[HideInInspector]
	public SocialManager socialManager;

	[HideInInspector]
	public Purchaser purchaser;

	[HideInInspector]
	public bool isStageLocked;

	// Use this for initialization
	void Awake () {
		Application.targetFrameRate = 60;

		// The steps below read playerDataObject, so it must be set once Load returns.
		SaveLoad.Load();

        // Override test code in builds
        if (!UnityEngine.Debug.isDebugBuild)
        {
            // Outside debug builds, the inspector test settings give way to the real device model.
            useIPhoneXLayout = false;
            debugDeviceModel = SystemInfo.deviceModel;
        }

        bool knightAchieved = false;
		// A save without "knight" in unlockedCharacters is treated as a new player.
		for (int i = 0; i < playerDataObject.unlockedCharacters.Count; ++i) {
			if (playerDataObject.unlockedCharacters[i].Equals("knight")) {
				knightAchieved = true;
			}
		}

		if (!knightAchieved) {
			// Adds knight to both lists and resets the counters, then saves at once so this
			// starting state persists.
			playerDataObject.achievedCharacters.Add("knight");
			playerDataObject.unlockedCharacters.Add("knight");
			playerDataObject.matchLevel = 0;
			playerDataObject.adCounter = 0;
			playerDataObject.adsRemoved = false;
			playerDataObject.tutorialState = 0;
			playerDataObject.likedUsOnFacebook = false;

			SaveLoad.Save();
		}

		// The last stage lists characters that also appear in earlier stages, so a name can belong
		// to more than one stage.
		characterStages = new string[11][] {
			new string[]{ "skeleton", "peasant" },
            new string[] { "thief", "satyr" },
            new string[]{ "knight", "princess", "troubadour" },
			new string[]{ "samurai", "viking", "barbarian" },
            new string[] { "amazon", "pirate", "spartan" },
			new string[]{ "centaur", "templar"},
			new string[]{ "minotaur", "werewolf", "valkyrie" },
			new string[]{ "golem", "serpent" },
			new string[]{ "angel", "champion" },
			new string[]{ "dreadlord" },
			new string[]{ "viking", "templar", "minotaur", "golem", "serpent", "centaur", "angel", "dreadlord", "pirate", "spartan", "werewolf", "valkyrie", "champion", "duke" }
		};

		// Names may repeat within one stage, as in the first entry.
		extraCharacterStages = new string[12][] {
			new string[]{ "skeleton", "dreadlord", "skeleton", "skeleton" },
			new string[]{ "viking", "valkyrie" },
			new string[]{ "templar", "angel" },
            new string[]{ "thief", "thief" },
            new string[]{ "minotaur", "centaur" },
			new string[]{ "knight", "templar", "knight" },
			new string[]{ "werewolf", "dreadlord" },
			new string[]{ "amazon", "valkyrie", "princess" },
			new string[]{ "peasant", "golem", "peasant" },
            new string[]{ "pirate", "peasant" },
			new string[]{ "champion", "templar", "knight" },
            new string[] { "centaur", "satyr"}
		};

		// Comes after loading because InitMissions writes seeded counters into
		// playerDataObject.achievements through Toolbox.Instance.
		missionData = new MissionData ();
		missionData.InitMissions ();

		// init managers
		adManager = new AdManager ();
		adManager.Init ();

		socialManager = new SocialManager ();
		socialManager.Init ();

		purchaser = new Purchaser ();
		purchaser.Init ();
	}	
}

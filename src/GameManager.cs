/*
 * Runs one match between character1 and character2. IncreaseScoreFor is called once per goal and
 * updates the two scores. When a side reaches scoreToEndGame and player 1 is human, it schedules
 * the hatch and the end screen through delayed Invoke calls, and ShowEndScreen then records
 * achievements and mission prizes and saves. RestartGame resets scores, the goal target and the
 * time scale, has menuHandler rebuild the ball, characters, level and items, and shows a stage
 * hint or the game. On matchLevel 9 against an AI opponent, a boss sequence raises the target to
 * four goals, reshapes and reddens character2 frame by frame in Update, and summons skeleton
 * minions. Progress lives in the shared Toolbox player data, so changes are followed by
 * SaveLoad.Save, and previousMatchLevel keeps the stage lost on a defeat so the continue buttons
 * can restore it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Analytics;
using Fabric;

public class GameManager : MonoBehaviour 
{
	/// <summary>
	/// Goals needed to end a match. IncreaseScoreFor raises it to 4 on the boss stage and puts it
	/// back to 3 on the fourth goal, and RestartGame also resets it to 3.
	/// </summary>
	public int scoreToEndGame = 3;
	/// <summary>
	/// Last value passed to IncreaseScoreFor; RestartGame sets it to -1, which means no goal yet in
	/// this match.
	/// </summary>
	[HideInInspector]
	public int scoringPlayer = -1;
	public MenuHandler menuHandler;
	public RectTransform endScreen;

	public Text scoreTextP1;
	public Text scoreTextP2;
	[HideInInspector]
	public GameObject character1;
	[HideInInspector]
	public GameObject character2;
	[HideInInspector]
	public GameObject[] extraCharacters2;
	[HideInInspector]
	public GameObject level;
	public GameObject[] items;
	[HideInInspector]
	public GameObject ball;

	public Sprite victoryImageP1;
	public Sprite victoryImageP2;
	public Image victoryTextImage;
	public Sprite p1WinsSprite;
	public Sprite p2WinsSprite;
	public Sprite youWinSprite;
	public Sprite youLoseSprite;
	public Image[] trumpets;

	public Button continueWithAdButton;
	public Button continueOnceButton;
	public Button continueButton;
	public Button restartButton;
	public ParticleSystem confetteLeft;
	public ParticleSystem confetteRight;
	public ParticleSystem confetteLose;
	public Button replayButton;

	public ExecutionerController executionerController;
	[HideInInspector]
	public PlankBehaviour plankBehaviour;
	public Button menuButton;
	public Image characterUnlockedSpeechBubble;

	/// <summary>
	/// Instance created from the PlankHolder resource. RestartGame destroys the previous one and
	/// creates a new one for each match.
	/// </summary>
	GameObject plankHolder;
	public GameObject minionSpawnEffect;

	int scoreP1;
	int scoreP2;

	/// <summary>
	/// While true, Update reshapes character2 every frame. growCounter is shared by this growth and
	/// by the scale-back, and whichever phase finishes resets it to 0.
	/// </summary>
	bool isBossAngry = false;
	float growCounter = 0f;
	bool scaleBossBack = false;
	[HideInInspector]
	public bool gameEnded;
	[HideInInspector]
	public bool tutorialVisible;
	/// <summary>
	/// matchLevel as it was before a loss reset it to 0. ContinueWithAd and ContinueOnce write it
	/// back, and the continue buttons only appear when it is above 0.
	/// </summary>
	int previousMatchLevel = 0;

	// Use this for initialization
	void Start () 
	{
		// Replaces whatever array the Inspector assigned with three empty slots.
		items = new GameObject[3];
		// The spawn effect starts transparent and paused, and stays that way until
		// ShowMinionSpawnEffect reveals it.
		HideMinionSpawnEffect ();
	}

	void HideMinionSpawnEffect()
	{
		// The effect is hidden by alpha 0 rather than by deactivating the object;
		// ShowMinionSpawnEffect sets alpha back to 1.
		minionSpawnEffect.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
		minionSpawnEffect.GetComponent<BasicAnimation> ().Pause ();
	}

	void SummonAMinion()
	{
		// Runs through Invoke 6.2 seconds after a qualifying boss-stage goal, 0.2 seconds after
		// the spawn effect has been shown.
		menuHandler.InstantiateExtraCharacters(character1, "skeleton", 1, addMore: true);
	}

	void ShowMinionSpawnEffect()
	{
		minionSpawnEffect.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
		minionSpawnEffect.GetComponent<BasicAnimation> ().RunAnimOnce ();
		// Invoke finds methods by their name string, so renaming HideMinionSpawnEffect or any
		// other invoked method here would not be caught by the compiler.
		Invoke ("HideMinionSpawnEffect", .55f);
	}

	void YellForHelp()
	{
		string[] comments = new string[] { "Minions! Aid me!","Come on you lazy bone piles!", "I need help!", "Help me minions!" };
		// Random.Range with int arguments excludes the upper bound, so rand is always a valid
		// index from 0 to Length-1.
		int rand = Random.Range (0, comments.Length);
		character2.GetComponent<CharacterController> ().Speak (comments [rand]);
	}

	void YellAngryComments()
	{
		string[] comments = new string[] { "Aaarrghh!",  "Okay now I'm angry!!!", "You make me mad!", "I don't like to lose!", "That was your last goal!", "Stop it!"};
		int rand = Random.Range (0, comments.Length);
		character2.GetComponent<CharacterController> ().Speak (comments [rand]);
	}

	void YellThreeGoalsIsNotEnough()
	{
		string[] comments = new string[] { "I'm the boss and I say 3 goals isn't enough!","New rules! First to 4 wins!", "3 goals already?! Make one more!" };
		int rand = Random.Range (0, comments.Length);
		character2.GetComponent<CharacterController> ().Speak (comments [rand]);
	}

	/// <summary>
	/// Only sets the flag; Update then applies the growth in small steps each frame.
	/// </summary>
	void GrowAndTurnRed()
	{
		isBossAngry = true;
	}

	void Update()
	{
		// On each frame while angry, x shrinks by 0.01, y and z grow by 0.01, child sprites lose
		// 0.01 of green and blue, and character2 is stunned. After about 20 frames growCounter
		// reaches 0.2 and the boss is released. The steps are per frame, so the real duration
		// depends on frame rate.
		if (isBossAngry) 
		{
			float growAmount = .01f;
			character2.GetComponent<CharacterController> ().stunned = true;
			character2.transform.localScale = new Vector3 (character2.transform.localScale.x - growAmount, character2.transform.localScale.y + growAmount, character2.transform.localScale.z + growAmount);
			for (int i = 0; i < character2.transform.childCount; i++) 
			{
				SpriteRenderer rend = character2.transform.GetChild (i).GetComponent<SpriteRenderer> ();
				if (rend != null) 
				{
					// The three-argument Color constructor sets alpha to 1 and red is forced to 1,
					// so each step only takes away green and blue.
					rend.color = new Color(1f, rend.color.g - growAmount, rend.color.b - growAmount);
				}
			}
			growCounter += growAmount;
			if (growCounter >= .2f) 
			{
				isBossAngry = false;
				growCounter = 0f;
				character2.GetComponent<CharacterController> ().stunned = false;
			}
		}

		// Reverses three anger phases: about 60 steps of 0.01 add 0.6 back to x and take 0.6 from
		// y and z, matching three goals of 0.2 each. Sprite colours are not changed here.
		if (scaleBossBack) 
		{
			float growAmount = .01f;
			character2.transform.localScale = new Vector3 (character2.transform.localScale.x + growAmount, character2.transform.localScale.y - growAmount, character2.transform.localScale.z - growAmount);
			growCounter += growAmount;
			if (growCounter >= .6f) 
			{
				scaleBossBack = false;
				growCounter = 0f;
			}
		}
	}

	/// <summary>
	/// Any value other than 1 is scored for player 2.
	/// </summary>
	public void IncreaseScoreFor(int player)
	{
		scoringPlayer = player;
		if (player == 1) 
		{
			scoreP1++;
			// Boss rule, only for a human player 1 against an AI player 2 on matchLevel 9. Each of
			// goals 1 to 3 flips the AI between Dog and Defender and schedules a yell at 1.5
			// seconds, growth at 2.3, a call for help at 4.5, the spawn effect at 6 and one minion
			// at 6.2.
			if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel == 9 && scoreP1 < 4 && !character1.GetComponent<CharacterController> ().aiPlayer && character2.GetComponent<CharacterController> ().aiPlayer) 
			{
				if (character2.GetComponent<AIBehaviour> ().aiType == AIBehaviour.AIType.Dog) 
				{
					character2.GetComponent<AIBehaviour> ().aiType = AIBehaviour.AIType.Defender;
				} 
				else 
				{
					character2.GetComponent<AIBehaviour> ().aiType = AIBehaviour.AIType.Dog;
				}
				// Goals 1 and 2 get an angry yell. Goal 3 instead raises scoreToEndGame from 3 to
				// 4, so the win check below (3 >= 4) does not end the match.
				if (scoreP1 < 3) 
				{
					Invoke ("YellAngryComments", 1.5f);
				} 
				else 
				{
					scoreToEndGame++;
					Invoke ("YellThreeGoalsIsNotEnough", 1.5f);
				}
				Invoke ("GrowAndTurnRed", 2.3f);	//Giant creation timing
				Invoke ("YellForHelp", 4.5f);	//Skeletons coming timing
				Invoke ("ShowMinionSpawnEffect", 6f);	//Skeletons coming timing
				Invoke ("SummonAMinion", 6.2f);	//Skeletons coming timing
			} 
			else if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel == 9 && scoreP1 >= 4 && !character1.GetComponent<CharacterController> ().aiPlayer && character2.GetComponent<CharacterController> ().aiPlayer) 
			{
				// Fourth boss goal: the target returns to 3, so the score of 4 now passes the win
				// check below, and Update starts reversing the boss's shape.
				scoreToEndGame = 3;
				scaleBossBack = true;
			}
			// goalsMade and its missions count only when a human player 1 scores against an AI.
			if(!character1.GetComponent<CharacterController>().aiPlayer && character2.GetComponent<CharacterController>().aiPlayer)
			{
				Toolbox.Instance.playerDataObject.achievements.goalsMade++;
				for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
				{
					if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.goalsMade) 
					{
						Toolbox.Instance.missionData.missions [i].GivePrize ();
					}
				}
				SaveLoad.Save ();
			}

			// A match where player 1 is AI never ends from this check.
			if (scoreP1 >= scoreToEndGame && !character1.GetComponent<CharacterController> ().aiPlayer) 
			{
				// The right hatch opens at 1.5 seconds and the win screen appears at 3.2 seconds,
				// while every character, extras included, starts walking to the hatch at once.
				Invoke("ShowEndScreenWin", 3.2f);

				if (!character1.GetComponent<CharacterController> ().aiPlayer) 
				{
					Invoke ("OpenRightHatch", 1.5f);
					character1.GetComponent<CharacterController>().WalkToHatch();
					character2.GetComponent<CharacterController>().WalkToHatch();
					if (extraCharacters2 != null) 
					{
						for (int i = 0; i < extraCharacters2.Length; i++)
						{
							extraCharacters2 [i].GetComponent<CharacterController> ().WalkToHatch ();
						}
					}

					if (character2.GetComponent<CharacterController> ().aiPlayer) 
					{
						// A locked stage leaves matchLevel unchanged, so the same stage is played
						// again.
						if (!Singleton<Toolbox>.Instance.isStageLocked) 
						{
							Singleton<Toolbox>.Instance.playerDataObject.matchLevel++;
							SetStageText ();
						}

						// Both leaderboard reports use the level after the increment: the one with
						// the empty id from level 10, and the character's own id from level 2.
						if(Toolbox.Instance.playerDataObject.matchLevel >= 10)
						{
							Toolbox.Instance.socialManager.ReportScore(Toolbox.Instance.playerDataObject.matchLevel, "");
						}

						if(Toolbox.Instance.playerDataObject.matchLevel >= 2)
						{
							string characterLeaderboardId=character1.GetComponent<CharacterController>().androidLeaderboardID;
							Toolbox.Instance.socialManager.ReportScore(Toolbox.Instance.playerDataObject.matchLevel, characterLeaderboardId);
						}

						bool hasMission = false;
						// The foreach only detects whether the newly reached level is a key. The
						// count is then increased once through the indexer.
						foreach(KeyValuePair<int, int> entry in Toolbox.Instance.playerDataObject.achievements.reachSpecificLevelXTimes)
						{
							if (entry.Key == Toolbox.Instance.playerDataObject.matchLevel) 
							{
								hasMission = true;
							}
						}
						if (hasMission) 
						{
							Toolbox.Instance.playerDataObject.achievements.reachSpecificLevelXTimes[Toolbox.Instance.playerDataObject.matchLevel]++;
							for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
							{
								if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.reachSpecificLevelXTimes) 
								{
									Toolbox.Instance.missionData.missions [i].GivePrize ();
								}
							}
						}

						hasMission = false;
						// Splitting on '(' drops a clone suffix, so a name like "Name(Clone)"
						// gives "Name".
						string[] rawCharacterName = character1.name.Split ('(');
						foreach(KeyValuePair<string, int> entry in Toolbox.Instance.playerDataObject.achievements.reachSpecificLevelWithCharacter)
						{
							// An entry matches only when both the character name and its required
							// level equal the current ones. GivePrize(true) then goes to each
							// mission naming this character, whatever its type.
							if (entry.Key == rawCharacterName[0] && entry.Value == Toolbox.Instance.playerDataObject.matchLevel) 
							{
								hasMission = true;
							}
						}
						if (hasMission) 
						{
							for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
							{
								if (rawCharacterName[0] == Toolbox.Instance.missionData.missions [i].character) 
								{
									Toolbox.Instance.missionData.missions [i].GivePrize (true);
								}
							}
						}

						hasMission = false;
						// The opponent's key is the text before its first '2', not before '(' as
						// used elsewhere.
						rawCharacterName = character2.name.Split ('2');
						foreach(KeyValuePair<string, int> entry in Toolbox.Instance.playerDataObject.achievements.winSpecificEnemyXTimes)
						{
							if (entry.Key == rawCharacterName[0]) 
							{
								hasMission = true;
							}
						}
						if (hasMission) 
						{
							Toolbox.Instance.playerDataObject.achievements.winSpecificEnemyXTimes[rawCharacterName[0]]++;
							for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
							{
								if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.winSpecificEnemyXTimes) 
								{
									Toolbox.Instance.missionData.missions [i].GivePrize ();
								}
							}
						}

						hasMission = false;
						rawCharacterName = character1.name.Split ('(');
						foreach(KeyValuePair<string, int> entry in Toolbox.Instance.playerDataObject.achievements.winWithSpecificCharacterXTimes)
						{
							if (entry.Key == rawCharacterName[0]) 
							{
								hasMission = true;
							}
						}
						if (hasMission) 
						{
							Toolbox.Instance.playerDataObject.achievements.winWithSpecificCharacterXTimes[rawCharacterName[0]]++;
							for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
							{
								if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.winWithSpecificCharacterXTimes) 
								{
									Toolbox.Instance.missionData.missions [i].GivePrize ();
								}
							}
						}
						SaveLoad.Save ();

						string matchType = "1P";
						if (!character2.GetComponent<CharacterController> ().aiPlayer) 
						{
							matchType = "2P";
						}
						string selectedCharacter=character1.name.Split ('(')[0];
						string opponent=character2.name.Split ('(')[0];
						// stage is read after the increment above, so it reports the level just
						// reached.
						int stage = Toolbox.Instance.playerDataObject.matchLevel;
						int extraCharAmount = 0;
						if (extraCharacters2 != null)
						{
							extraCharAmount = extraCharacters2.Length;
						}

						Analytics.CustomEvent("matchWon", new Dictionary<string, object>
							{
								{ "matchType", matchType },
								{ "selectedCharacter", selectedCharacter},
								{ "opponent", opponent},
								{ "stage", stage },
								{ "extraCharacterAmount", extraCharAmount }
							});
					}
				}
			}
		} 
		else 
		{
			scoreP2++;
			// Reached when player 2 hits the target, including a human player 2 winning a
			// two-player match. ShowEndScreen then still uses the win layout because is2PMatch is
			// true.
			if (scoreP2 >= scoreToEndGame && !character1.GetComponent<CharacterController> ().aiPlayer) 
			{
				Invoke("ShowEndScreenLose", 3.2f);

				if (!character1.GetComponent<CharacterController> ().aiPlayer) 
				{
					// Mirrors the win path: the left hatch opens at 1.5 seconds and the end screen
					// appears at 3.2 seconds.
					Invoke ("OpenLeftHatch", 1.5f);
					character1.GetComponent<CharacterController> ().WalkToHatch ();
					character2.GetComponent<CharacterController> ().WalkToHatch ();
					if (extraCharacters2 != null) 
					{
						for (int i = 0; i < extraCharacters2.Length; i++) 
						{
							extraCharacters2 [i].GetComponent<CharacterController> ().WalkToHatch ();
						}
					}
				}
				bool hasMission = false;
				foreach(KeyValuePair<int, int> entry in Toolbox.Instance.playerDataObject.achievements.loseSpecificLevelXTimes)
				{
					if (entry.Key == Toolbox.Instance.playerDataObject.matchLevel) 
					{
						hasMission = true;
					}
				}
				// The loss counter for a specific level only changes against an AI opponent.
				if (hasMission && character2.GetComponent<CharacterController> ().aiPlayer) 
				{
					Toolbox.Instance.playerDataObject.achievements.loseSpecificLevelXTimes[Toolbox.Instance.playerDataObject.matchLevel]++;
					for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
					{
						if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.loseSpecificLevelXTimes) 
						{
							Toolbox.Instance.missionData.missions [i].GivePrize ();
						}
					}
				}

				if (character2.GetComponent<CharacterController> ().aiPlayer) 
				{
					// The level is saved before it is reset so a continue can restore it. For
					// example, losing on level 5 stores 5, sets matchLevel to 0, and the stage
					// text then reads "Stage 1".
					previousMatchLevel = Singleton<Toolbox>.Instance.playerDataObject.matchLevel;
					if (!Singleton<Toolbox>.Instance.isStageLocked) 
					{
						Singleton<Toolbox>.Instance.playerDataObject.matchLevel = 0;
						SaveLoad.Save ();
						SetStageText ();
					}
				}

				string matchType = "1P";
				if (!character2.GetComponent<CharacterController> ().aiPlayer) 
				{
					matchType = "2P";
				}
				string selectedCharacter = character1.name.Split ('(') [0];
				string opponent = character2.name.Split ('(') [0];
				// stage is read after the reset, so a loss against the AI on an unlocked stage
				// reports 0.
				int stage = Toolbox.Instance.playerDataObject.matchLevel;
				int extraCharAmount = 0;
				if (extraCharacters2 != null)
				{
					extraCharAmount = extraCharacters2.Length;
				}

				Analytics.CustomEvent("matchLost", new Dictionary<string, object>
					{
						{ "matchType", matchType },
						{ "selectedCharacter", selectedCharacter},
						{ "opponent", opponent},
						{ "stage", stage },
						{ "extraCharacterAmount", extraCharAmount }
					});
			}
		}
	}

	void ShowEndScreenWin()
	{
		// is2PMatch is true only when both players are human.
		bool is2PMatch = false;
		if (!character1.GetComponent<CharacterController> ().aiPlayer && !character2.GetComponent<CharacterController> ().aiPlayer)
			is2PMatch = true;
		// Passing 1 selects the win layout in ShowEndScreen.
		ShowEndScreen (1, is2PMatch);
	}

	void ShowEndScreenLose()
	{
		bool is2PMatch = false;
		if (!character1.GetComponent<CharacterController> ().aiPlayer && !character2.GetComponent<CharacterController> ().aiPlayer)
			is2PMatch = true;
		// In a two-player match, ShowEndScreen still shows trumpets and the P2 wins sprite for
		// this call.
		ShowEndScreen (2, is2PMatch);
	}

	void OpenLeftHatch()
	{
		OpenHatch (1);
	}

	void OpenRightHatch()
	{
		OpenHatch (2);
	}

	void OpenHatch(int hatchNumber)
	{
		// Hatch 1 opens when player 2 wins and hatch 2 when player 1 wins.
		executionerController.OpenHatch(hatchNumber);
	}

	void ShowEndScreen(int winningPlayer, bool is2PMatch)
	{
		// When both sides are AI, nothing is shown and nothing is recorded.
		if (character1.GetComponent<CharacterController> ().aiPlayer && character2.GetComponent<CharacterController> ().aiPlayer) 
		{
			return;
		}
		gameEnded = true;
		characterUnlockedSpeechBubble.gameObject.SetActive (false);
		menuButton.GetComponent<PulseBehaviour> ().StopPulse ();

		menuHandler.StopGameMusic ();
		EventManager.Instance.PostEvent ("State/Game Stop");
		EventManager.Instance.PostEvent ("State/Result");
		// The win fanfare plays for a single-player win and for every two-player result. The lose
		// fanfare plays only when a human loses to the AI.
		if (!is2PMatch && winningPlayer == 1) 
		{
			EventManager.Instance.PostEvent ("Music/Fanfare/Win");
		} 
		else if (is2PMatch)
		{
			EventManager.Instance.PostEvent ("Music/Fanfare/Win");
		}
		else 
		{
			EventManager.Instance.PostEvent ("Music/Fanfare/Lose");
		}

		// Exactly one of the two match-played counters increases, depending on whether player 2 is
		// AI or human.
		if (!character1.GetComponent<CharacterController> ().aiPlayer && character2.GetComponent<CharacterController> ().aiPlayer) 
		{
			Toolbox.Instance.playerDataObject.achievements.singlePlayerMatchesPlayed++;
			for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
			{
				if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.singlePlayerMatchesPlayed) 
				{
					Toolbox.Instance.missionData.missions [i].GivePrize ();
				}
			}
		} 
		else if (!character1.GetComponent<CharacterController> ().aiPlayer && !character2.GetComponent<CharacterController> ().aiPlayer) 
		{
			Toolbox.Instance.playerDataObject.achievements.twoPlayerMatchesPlayed++;
			for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
			{
				if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.twoPlayerMatchesPlayed) 
				{
					Toolbox.Instance.missionData.missions [i].GivePrize ();
				}
			}
		}

		// Both flawless checks need the score to equal the target exactly. A boss win ends 4-0
		// with the target back at 3, so it does not count here.
		if (scoreP1 == scoreToEndGame && scoreP2 == 0 && character2.GetComponent<CharacterController> ().aiPlayer) 
		{
			Toolbox.Instance.playerDataObject.achievements.matchesWonFlawless++;
			for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
			{
				if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.matchesWonFlawless) 
				{
					Toolbox.Instance.missionData.missions [i].GivePrize ();
				}
			}
		}

		if (scoreP1 == 0 && scoreP2 == scoreToEndGame && character2.GetComponent<CharacterController> ().aiPlayer) 
		{
			Toolbox.Instance.playerDataObject.achievements.matchesLostFlawless++;
			for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
			{
				if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.matchesLostFlawless) 
				{
					Toolbox.Instance.missionData.missions [i].GivePrize ();
				}
			}
		}

		// The banner is found by its child name under endScreen each time the screen opens.
		Image victoryImage = endScreen.Find ("Banner").GetComponent<Image> ();
		// Win layout: trumpets on, continue shown instead of restart, and both continue-after-loss
		// buttons hidden.
		if (winningPlayer == 1 || is2PMatch) 
		{
			for (int i = 0; i < trumpets.Length; i++) 
			{
				trumpets[i].gameObject.SetActive(true);
			}
			restartButton.gameObject.SetActive (false);
			continueButton.gameObject.SetActive (true);


			// When achieved characters outnumber unlocked ones, the menu button pulses and the
			// speech bubble appears, instead of the continue button pulsing.
			if (Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters.Count > Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters.Count) 
			{
				continueButton.GetComponent<PulseBehaviour> ().StopPulse ();
				menuButton.GetComponent<PulseBehaviour> ().Pulse ();
				characterUnlockedSpeechBubble.gameObject.SetActive (true);
			} 
			else 
			{
				continueButton.GetComponent<PulseBehaviour> ().Pulse ();
			}

			continueWithAdButton.gameObject.SetActive (false);
			continueOnceButton.gameObject.SetActive (false);

			victoryImage.sprite = victoryImageP1;
			// The p1 and p2 sprites are only used in two-player matches; a single-player win
			// always shows youWinSprite.
			if (!is2PMatch) {
				victoryTextImage.sprite = youWinSprite;
				victoryTextImage.SetNativeSize ();
			} else if (winningPlayer == 1 && is2PMatch) {
				victoryTextImage.sprite = p1WinsSprite;
				victoryTextImage.SetNativeSize ();
			} else if (winningPlayer == 2 && is2PMatch) {
				victoryTextImage.sprite = p2WinsSprite;
				victoryTextImage.SetNativeSize ();
			}
			confetteLeft.gameObject.SetActive (true);
			confetteRight.gameObject.SetActive (true);
			confetteLose.gameObject.SetActive (false);

			// main is a module accessor whose setters write through to the particle system, so
			// setting startColor on this local takes effect; the colour is 46, 116, 241 out of
			// 255.
			var main = confetteLeft.main;
			main.startColor = new Color (46f/255f, 116f/255f, 241f/255f); 

			if (!character1.GetComponent<CharacterController> ().aiPlayer && character2.GetComponent<CharacterController> ().aiPlayer) 
			{
				Toolbox.Instance.playerDataObject.achievements.matchesWon++;
				for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
				{
					if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.matchesWon) 
					{
						Toolbox.Instance.missionData.missions [i].GivePrize ();
					}
				}
			}

		} 
		else 
		{
			victoryImage.sprite = victoryImageP2;
			victoryTextImage.sprite = youLoseSprite;
			victoryTextImage.SetNativeSize ();
			for (int i = 0; i < trumpets.Length; i++) 
			{
				trumpets[i].gameObject.SetActive(false);
			}

			restartButton.gameObject.SetActive (true);
			continueButton.gameObject.SetActive (false);

			// Both continue buttons need a stage above 0 to restore and an unused continue. The ad
			// button also needs a loaded rewardedVideo, and the free button needs adsRemoved.
			if (Singleton<Toolbox>.Instance.adManager.AdReady ("rewardedVideo") && !Singleton<Toolbox>.Instance.playerDataObject.continueWithAdUsed && previousMatchLevel > 0) 
			{
				continueWithAdButton.gameObject.SetActive (true);
				continueWithAdButton.GetComponent<PulseBehaviour> ().Pulse ();
			}
			else 
			{
				continueWithAdButton.gameObject.SetActive (false);
			}

			if (Singleton<Toolbox>.Instance.playerDataObject.adsRemoved && !Singleton<Toolbox>.Instance.playerDataObject.continueWithAdUsed && previousMatchLevel > 0) 
			{
				continueOnceButton.gameObject.SetActive (true);
				continueOnceButton.GetComponent<PulseBehaviour> ().Pulse ();
			}
			else 
			{
				continueOnceButton.gameObject.SetActive (false);
			}

			confetteLeft.gameObject.SetActive (false);
			confetteRight.gameObject.SetActive (false);
			confetteLose.gameObject.SetActive (true);

			if (!character1.GetComponent<CharacterController> ().aiPlayer && character2.GetComponent<CharacterController> ().aiPlayer) 
			{
				Toolbox.Instance.playerDataObject.achievements.matchesLost++;
				for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++) 
				{
					if (Toolbox.Instance.missionData.missions [i].missionType == Mission.MissionType.matchesLost) 
					{
						Toolbox.Instance.missionData.missions [i].GivePrize ();
					}
				}
			}
		}
		// A single save covers every counter updated above. The 0.5 time scale slows the game
		// behind the end screen until RestartGame sets it back to 1.
		SaveLoad.Save ();
		endScreen.gameObject.SetActive (true);
		menuHandler.HideControls ();
		menuHandler.HideStageCrownAndText ();
		Time.timeScale = .5f;
		// The replay button is shown only when replays are turned on, matching the recording in
		// RestartGame.
		if (!Singleton<Toolbox>.Instance.playerDataObject.settings.replaysOn) 
		{
			replayButton.gameObject.SetActive (false);
		}
		else
		{
			replayButton.gameObject.SetActive (true);
		}
	}

	void WatchAd()
	{
		string zoneId = "video";
		// RestartGame is passed to adManager as a callback; when it runs depends on adManager.
		Singleton<Toolbox>.Instance.adManager.ShowAd (zoneId, "", RestartGame);
	}

	public void TryToRestartGame()
	{
		Singleton<Toolbox>.Instance.playerDataObject.adCounter++;
		SaveLoad.Save ();
		EventManager.Instance.PostEvent ("Menu/Rematch");
		// adCounter goes up on every rematch. For example, when it reaches 5 and a video is ready,
		// it returns to 0 and the ad runs before RestartGame. With no video ready, the counter
		// keeps rising and the ad is tried again on the next rematch.
		if (Singleton<Toolbox>.Instance.playerDataObject.adCounter >= 5 && Singleton<Toolbox>.Instance.adManager.AdReady("video")) 
		{
			Singleton<Toolbox>.Instance.playerDataObject.adCounter = 0;
			SaveLoad.Save ();
			WatchAd ();
		} 
		else 
		{
			RestartGame ();
		}
	}

	public void ContinueWithAd()
	{
		string zoneId = "rewardedVideo";
		Singleton<Toolbox>.Instance.adManager.ShowAd (zoneId, "", RestartGameWithAdContinue);
	}

	void RestartGameWithAdContinue()
	{
		// The level is restored before RestartGame so the hint, music and stage text use it.
		// continueWithAdUsed is set afterwards and stays set, because RestartGame clears it only
		// at level 0.
		Singleton<Toolbox>.Instance.playerDataObject.matchLevel = previousMatchLevel;
		RestartGame ();
		Singleton<Toolbox>.Instance.playerDataObject.continueWithAdUsed = true;
		Singleton<Toolbox>.Instance.playerDataObject.adCounter = 0;
		SaveLoad.Save ();
	}

	public void ContinueOnce()
	{
		// Same restore as the ad route, with the flag set first. RestartGame leaves the flag alone
		// because the restored level is above 0.
		Singleton<Toolbox>.Instance.playerDataObject.matchLevel = previousMatchLevel;
		Singleton<Toolbox>.Instance.playerDataObject.continueWithAdUsed = true;
		SaveLoad.Save ();
		SetStageText ();
		RestartGame ();
	}

	void CheckIfTutorialNeeded()
	{
		// At level 0, each new start moves tutorialState through 0, 1 and 2 and back to 0, showing
		// one of three hints each time and saving the new state.
		if (Toolbox.Instance.playerDataObject.matchLevel == 0) 
		{
			if (Singleton<Toolbox>.Instance.playerDataObject.tutorialState == 0) 
			{
				menuHandler.ShowTutorial ("Whoever burns the fool 3 times wins!", true, false, false);
				Singleton<Toolbox>.Instance.playerDataObject.tutorialState++;
				SaveLoad.Save ();
			}
			else
			{
				if (Singleton<Toolbox>.Instance.playerDataObject.tutorialState == 1) 
				{
					menuHandler.ShowTutorial ("Move by holding down the Arrow buttons.", false, true, false);
					Singleton<Toolbox>.Instance.playerDataObject.tutorialState++;
					SaveLoad.Save ();
				} 
				else
				{
					menuHandler.ShowTutorial ("Attack and jump with the sword button.", false, false, true);
					Singleton<Toolbox>.Instance.playerDataObject.tutorialState = 0;
					SaveLoad.Save ();
				}
			}
		}
		else if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel == 9) 
		{
			menuHandler.ShowTutorial ("Boss is waiting for you! Are you ready?", false, false, false);
		}
		else if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel == 10) 
		{
			menuHandler.ShowTutorial ("Congratulations! You have completed the boss stage! Now let's see how far you can get in the endless mode!", false, false, false);
		}
		else
		{
			menuHandler.ShowGame ();
		}
	}

	public void RestartGame()
	{
		// From the menu scene, neither the hint check nor the music change at the end runs.
		if (!menuHandler.isMenuSceneActive) 
		{
			CheckIfTutorialNeeded ();
		} 

		gameEnded = false;
		scoreP1 = 0;
		scoreP2=0;
		scoreTextP1.text = "" + scoreP1;
		scoreTextP2.text = "" + scoreP2;
		scoringPlayer = -1;

		// Undoes the boss stage's raise to 4 goals.
		scoreToEndGame = 3;

		// Restores normal speed after ShowEndScreen's 0.5 slowdown.
		Time.timeScale = 1f;
		endScreen.gameObject.SetActive (false);
		menuHandler.ShowControls ();

		menuHandler.InstantiateBall ();

		// The current character2 is read before the characters are rebuilt, so character2 must
		// already be set before the first call.
		if (character2.GetComponent<CharacterController> ().aiPlayer) 
		{
			menuHandler.InstantiateCharacters (true);
		} 
		else 
		{
			menuHandler.InstantiateCharacters (false);
		}

		menuHandler.InstantiateLevel ();
		menuHandler.InstantiateItems ();

		// The ball and all characters, extras included, return to their start positions before the
		// new match begins.
		ball.GetComponent<BallBehaviour> ().MoveToStartPosition ();
		character1.GetComponent<CharacterController> ().MoveToStartingPosition ();
		character2.GetComponent<CharacterController> ().MoveToStartingPosition ();
		if (extraCharacters2 != null) 
		{
			for (int i = 0; i < extraCharacters2.Length; i++)
			{
				extraCharacters2 [i].GetComponent<CharacterController> ().MoveToStartingPosition ();
			}
		}


		if (Singleton<Toolbox>.Instance.playerDataObject.settings.replaysOn)
		{
			// The recording is stopped and restarted, so each match gets its own replay.
			Everyplay.StopRecording ();
			Everyplay.StartRecording ();
		}
		
		menuHandler.HidePauseMenu();

		// Closes both hatches and calls WalkToHatch(false) on every character, undoing the
		// end-of-match walk.
		executionerController.CloseHatches ();
		character1.GetComponent<CharacterController>().WalkToHatch(false);
		character2.GetComponent<CharacterController>().WalkToHatch(false);
		if (extraCharacters2 != null) 
		{
			for (int i = 0; i < extraCharacters2.Length; i++) 
			{
				extraCharacters2 [i].GetComponent<CharacterController> ().WalkToHatch (false);
			}
		}
		if (!menuHandler.isMenuSceneActive) 
		{
			ChooseWhichSongToPlay ();
			menuHandler.StopMenuMusic ();
			EventManager.Instance.PostEvent ("State/Menu Stop");
			EventManager.Instance.PostEvent ("State/Game Start");
		}
		// The plank holder is rebuilt from the PlankHolder resource each match, and plankBehaviour
		// is refreshed to the new instance.
		Destroy (plankHolder);
		plankHolder = (GameObject)Instantiate (Resources.Load ("PlankHolder"));
		plankBehaviour = plankHolder.GetComponent<PlankBehaviour> ();
		// The plank drops only for a human against the AI. MovePlankUp raises it 2 seconds later,
		// unless a tutorial is showing.
		if (character2.GetComponent<CharacterController> ().aiPlayer && !character1.GetComponent<CharacterController> ().aiPlayer) 
		{
			plankBehaviour.MoveDown ();
		}

		// While a tutorial is showing, the controls shown above are hidden again, ball spawning
		// and the wizard's pending invokes are cancelled, and the plank stays down.
		if (tutorialVisible) 
		{
			menuHandler.HideControls ();
			ball.GetComponent<BallBehaviour> ().spawnBall = false;
			ball.GetComponent<BallBehaviour> ().wizard.GetComponent<WizardBehaviour> ().CancelAllInvokes ();
		} 
		else 
		{
			Invoke ("MovePlankUp", 2f);
			menuHandler.ShowStageCrownAndText ();
		}

		// Starting a match against the AI at level 0 clears continueWithAdUsed, so one continue is
		// allowed per climb from stage 1.
		if (character2.GetComponent<CharacterController> ().aiPlayer && Singleton<Toolbox>.Instance.playerDataObject.continueWithAdUsed && Singleton<Toolbox>.Instance.playerDataObject.matchLevel == 0 && !character1.GetComponent<CharacterController> ().aiPlayer) 
		{
			Singleton<Toolbox>.Instance.playerDataObject.continueWithAdUsed = false;
			SaveLoad.Save ();
		}

		if (!character1.GetComponent<CharacterController> ().aiPlayer) //Only the 1st player's analytics
		{
			string matchType = "1P";
			if (!character2.GetComponent<CharacterController> ().aiPlayer) 
			{
				matchType = "2P";
			}
			string selectedCharacter = character1.name.Split ('(') [0];
			string opponent = character2.name.Split ('(') [0];
			int stage = Toolbox.Instance.playerDataObject.matchLevel;

			Analytics.CustomEvent("matchStarted", new Dictionary<string, object>
				{
					{ "matchType", matchType },
					{ "selectedCharacter", selectedCharacter},
					{ "opponent", opponent},
					{ "stage", stage }
				});
		}
		// Refreshed last so the label matches any level restored or reset before this call.
		SetStageText ();
	}

	void SetStageText()
	{
		// matchLevel counts from 0, so the display adds 1; the boss level 9 shows as "Stage 10".
		menuHandler.stageText.text = "Stage\n" + (Singleton<Toolbox>.Instance.playerDataObject.matchLevel + 1);
	}

	public void ChooseWhichSongToPlay()
	{
		// Songs by matchLevel: 0–1 song 1, 2–3 song 2, 4–5 song 3, 6–8 song 4, 9 song 5, and 10 or
		// more random.
		if (Toolbox.Instance.playerDataObject.matchLevel < 2) 
		{
			EventManager.Instance.PostEvent ("Music/Game/1/Play");
		} 
		else if (Toolbox.Instance.playerDataObject.matchLevel < 4) 
		{
			EventManager.Instance.PostEvent ("Music/Game/2/Play");
		} 
		else if (Toolbox.Instance.playerDataObject.matchLevel < 6) 
		{
			EventManager.Instance.PostEvent ("Music/Game/3/Play");
		} 
		else if (Toolbox.Instance.playerDataObject.matchLevel < 9)
		{
			EventManager.Instance.PostEvent ("Music/Game/4/Play");
		}
		else if (Toolbox.Instance.playerDataObject.matchLevel == 9) 
		{
			EventManager.Instance.PostEvent ("Music/Game/5/Play");
		}
		else 
		{
			EventManager.Instance.PostEvent ("Music/Game/Random/Play");
		}
	}

	void MovePlankUp()
	{
		plankBehaviour.MoveUp ();
	}

	public void SpawnBall()
	{
		// Only moves the existing ball back to its start position; no new ball is created.
		ball.GetComponent<BallBehaviour> ().MoveToStartPosition ();
	}

	public void PlayLastRecording()
	{
		// Stops the current recording before playing the last one; nothing happens when replays
		// are off.
		if (Singleton<Toolbox>.Instance.playerDataObject.settings.replaysOn)
		{
			Everyplay.StopRecording ();
			Everyplay.PlayLastRecording();
		}
	}

	public int GetScore(int playerIndex)
	{
		// Any index other than 1 returns player 2's score.
		if (playerIndex == 1) 
		{
			return scoreP1;
		} 
		else 
		{
			return scoreP2;
		}
	}
}

/*
 * Holds the whole player profile, which SaveLoad writes and reads back as one serialized object.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PlayerDataObject
{
	public ArrayList achievedCharacters;
	public ArrayList unlockedCharacters;
	public Achievements achievements;
	public Settings settings;

	public int matchLevel;
	public int adCounter;
	public bool adsRemoved;
	public bool continueWithAdUsed;
	public int tutorialState;
	public bool likedUsOnFacebook;

	/// <summary>
	/// Creates empty lists and fresh achievements and settings, so a new profile has no null
	/// members.
	/// </summary>
	public PlayerDataObject()
	{
		achievedCharacters = new ArrayList();
		unlockedCharacters = new ArrayList();
		achievements = new Achievements();
		settings = new Settings();
	}
}

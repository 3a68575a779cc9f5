/*
 * Debug panel that shows and edits the saved stage index, the stage lock flag and the set of
 * achieved characters, all held on the Toolbox singleton. Each edit method returns immediately
 * outside debug builds. Stage and character changes are written with SaveLoad.Save, while the lock
 * flag is only changed in memory. OnEnable refreshes all three labels whenever the panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMenuBehaviour : MonoBehaviour {
    public Text matchLevelText;
    public Text stageLockedText;
    public Text charactersOpenText;

    void OnEnable()
    {
        // matchLevel is zero-based and the label shows it plus one, so level 0 reads as stage 1.
        matchLevelText.text = "Current stage: " + (Singleton<Toolbox>.Instance.playerDataObject.matchLevel + 1);
        stageLockedText.text = "Stage locked: " + Singleton<Toolbox>.Instance.isStageLocked;
        // Characters count as open when there are at least as many achieved characters as
        // missions.
        if (Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters.Count >= Singleton<Toolbox>.Instance.missionData.missions.Count)
        {
            charactersOpenText.text = "Characters open: True";
        } else
        {
            charactersOpenText.text = "Characters open: False";
        }
    }

    public void IncreseStage()
    {
        if (!Debug.isDebugBuild) { return; }

        Singleton<Toolbox>.Instance.playerDataObject.matchLevel += 1;
        SaveLoad.Save();
        matchLevelText.text = "Current stage: " + (Singleton<Toolbox>.Instance.playerDataObject.matchLevel + 1);
    }

    public void DecreaseStage()
    {
        if (!Debug.isDebugBuild) { return; }

        Singleton<Toolbox>.Instance.playerDataObject.matchLevel -= 1;
        // Clamped at zero, so decreasing at stage 1 leaves it at stage 1.
        if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel < 0)
        {
            Singleton<Toolbox>.Instance.playerDataObject.matchLevel = 0;
        }
        SaveLoad.Save();
        matchLevelText.text = "Current stage: " + (Singleton<Toolbox>.Instance.playerDataObject.matchLevel + 1);
    }

    public void LockStage()
    {
        if (!Debug.isDebugBuild) { return; }

        Singleton<Toolbox>.Instance.isStageLocked = true;
        stageLockedText.text = "Stage locked: " + Singleton<Toolbox>.Instance.isStageLocked;
    }

    public void UnLockStage()
    {
        if (!Debug.isDebugBuild) { return; }

        Singleton<Toolbox>.Instance.isStageLocked = false;
        stageLockedText.text = "Stage locked: " + Singleton<Toolbox>.Instance.isStageLocked;
    }

    /// <summary>
    /// Works as a toggle. With fewer achieved characters than missions, it adds each mission's
    /// prize character that is not already present. Otherwise it resets progress to "knight" alone
    /// and replaces the achievements with a new object. The result is saved either way.
    /// </summary>
    public void OpenAllCharacters()
    {
        if (!Debug.isDebugBuild) { return; }

        if (Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters.Count < Singleton<Toolbox>.Instance.missionData.missions.Count)
        {
            for (int i = 0; i < Singleton<Toolbox>.Instance.missionData.missions.Count; i++)
            {
                string characterName = Singleton<Toolbox>.Instance.missionData.missions[i].prizeCharacterName;

                bool charExists = false;
                for (int j = 0; j < Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters.Count; j++)
                {
                    if (Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters[j].Equals(characterName))
                    {
                        charExists = true;
                    }
                }

                if (!charExists)
                {
                    Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters.Add(characterName);
                }
            }

            charactersOpenText.text = "Characters open: True";
        }
        else
        {
            // RemoveRange over the full count empties both lists before the default character is
            // added back.
            Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters.RemoveRange(0, Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters.Count);
            Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters.RemoveRange(0, Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters.Count);
            Singleton<Toolbox>.Instance.playerDataObject.achievements = new Achievements();
            Singleton<Toolbox>.Instance.playerDataObject.achievedCharacters.Add("knight");
            Singleton<Toolbox>.Instance.playerDataObject.unlockedCharacters.Add("knight");

            charactersOpenText.text = "Characters open: False";
        }
        SaveLoad.Save();
    }

    /// <summary>
    /// Hides the panel; the next activation runs OnEnable again and refreshes the labels.
    /// </summary>
    public void CloseDebug()
    {
        gameObject.SetActive(false);
    }
}

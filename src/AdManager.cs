/*
 * Wraps Unity Ads. Init starts the service, ShowAd records a prize name and a callback and shows
 * an ad if one is ready, and AdCallbackHandler acts on the result. The prize and callback are kept
 * in fields, so when the result arrives only the most recent ShowAd call is remembered.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    [HideInInspector]
    string prize;
    Action method;

    [SerializeField]
    string gameID = "YOUR_UNITY_ADS_GAME_ID";

    public void Init()
    {
        Advertisement.Initialize(gameID, true);
    }

    /// <summary>
    /// Empty zone and prize strings are turned into null before use.
    /// </summary>
    public void ShowAd(string zone = "", string prizeName = "", Action callbackMethod = null)
    {
        if (string.Equals(zone, string.Empty))
        {
            zone = null;
        }

        if (string.Equals(prizeName, string.Empty))
        {
            prizeName = null;
        }

        prize = prizeName;
        method = callbackMethod;

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackHandler;

        // When no ad is ready nothing is shown and the callback is not called.
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
    }

    void AdCallbackHandler(ShowResult result)
    {
        switch (result)
        {
            // A finished ad grants the prize on every mission whose prizeCharacterName equals the
            // stored name, not just the first; a null prize matches missions whose name is also
            // null.
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                for (int i = 0; i < Singleton<Toolbox>.Instance.missionData.missions.Count; i++)
                {
                    if (prize == Singleton<Toolbox>.Instance.missionData.missions[i].prizeCharacterName)
                    {
                        Singleton<Toolbox>.Instance.missionData.missions[i].GivePrize(true);
                    }
                }

                if (method != null)
                {
                    method();
                }
                break;
            // Skipped and failed ads give no prize but still run the stored callback, so the
            // caller continues in every case.
            case ShowResult.Skipped:
                Debug.Log("Ad skipped");

                if (method != null)
                {
                    method();
                }
                break;
            case ShowResult.Failed:
                Debug.Log("Ad Callback failed");

                if (method != null)
                {
                    method();
                }
                break;
        }
    }

    public bool AdReady(string zone = null)
    {
        // Once ads are removed this reports false even when an ad is loaded.
        if (Singleton<Toolbox>.Instance.playerDataObject.adsRemoved)
        {
            return false;
        }

        return Advertisement.IsReady(zone);
    }

    public bool IsTimeToShowInterstitial()
    {
        return true;
    }

    System.Collections.IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
        {
            yield return null;
        }

        Time.timeScale = currentTimeScale;
    }
}

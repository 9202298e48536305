/*
 * Wraps Unity Ads for one rewarded-video placement. Init starts the service, and VideoIsReady and
 * ShowAd check that same placement. A finished view restores the player's moves through the game
 * status.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager
{
    private static Action<UnityEngine.Advertisements.ShowResult> m_showResultCallback;
    public static void Init()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    public static bool VideoIsReady
    {
        get
        {
            return Advertisement.IsReady("rewardedVideo");
        }
    }

    public static void ShowAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // The result callback is the only route to the reward. Skipped or failed views only
            // log.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Debug.Log("IS NOT READY");
        }
    }

    static void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("ADS FINISHED");
                
                // Reached only for ShowResult.Finished, so skipping the ad earns nothing.
                Game.Data.GameStatus.RestoreMoves();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}

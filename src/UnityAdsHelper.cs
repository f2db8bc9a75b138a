/*
 * Shows a Unity Ads rewarded video when the rewardedVideo placement is ready and logs how the
 * viewing ended.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class UnityAdsHelper : MonoBehaviour
{

    public void ShowRewardedAd()
    {

        // When the placement is not ready, the call does nothing and HandleShowResult is never
        // invoked.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Debug.Log("UnityAdsHelper ShowRewardedAd ::::::::::::::::::::::::::::::::  1111111111111111111111111111111111");
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Only logs the outcome; no reward is granted here, even for Finished.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        Debug.Log("UnityAdsHelper HandleShowResult result ====> " + result);

        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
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

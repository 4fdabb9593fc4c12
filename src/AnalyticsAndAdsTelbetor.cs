/*
 * Static entry point that game code calls for level and session events, custom events, and banner,
 * interstitial and rewarded-video requests. Most of these methods return without doing anything.
 * Only HideBanner and ShowRewardedVideo act: the first forwards to SDK.Instance, and the second
 * updates ad bookkeeping on MainValues.mainValues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AnalyticsAndAdsTelbetor
{
    public static void LevelStarted(int level)
    {
    }


    public static void LevelFailed(int level)
    {
    }

    public static void LevelPassed(int level)
    {
    }


    public static void ApplicationInstalled()
    {
    }

    public static void ApplicationSession()
    {
    }


    public static void SendEvent(string name)
    {
    }

    public static void SendEvent(string name, string param)
    {
    }

    public static void SendEvent(string name, Dictionary<string, object> param)
    {
    }


    public static void ShowBanner()
    {
        // The banner is allowed only when both the NoAds and IsFreeNoADs flags are false. The
        // branch body is empty, so the call does nothing either way.
        if (!MainValues.mainValues.NoAds && !MainValues.mainValues.IsFreeNoADs)
        {
        }
    }

    public static void HideBanner()
    {
        SDK.Instance.Banner("2");
    }

    public static void ShowInterstitial()
    {
    }

    public static bool IsRewardedVideoAvailable()
    {
        // The method always reports that a rewarded video is available, so callers never take a
        // "no video" path.
        return true;
    }

    public static void ShowRewardedVideo(Action<bool> rewardedFinished)
    {
        // The time and the levels-without-ads counter are recorded before the event is sent. The
        // rewardedFinished callback is not invoked by this method.
        MainValues.mainValues.LastAdTime = Time.time;
        MainValues.mainValues.CurrentLevelsWithoutAds = 0;
        AnalyticsAndAdsTelbetor.SendEvent("Video_all");
    }
}

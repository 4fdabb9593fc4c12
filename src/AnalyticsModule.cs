/*
 * Routes game events toward analytics back ends that are switched on or off by inspector flags.
 * All three SendEvent overloads funnel into AnalyticSendEvent. That method first passes the event
 * name through AppsFlyerFilter, which picks out ad-placement events and translates them to an
 * ad-type label. The faceBook flag also decides whether OnHideUnity pauses the game by setting
 * Time.timeScale.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsModule : MonoBehaviour
{

    [SerializeField] bool faceBook;
    [SerializeField] bool gameAnalytics;
    [SerializeField] bool appsFlyer;

    bool fbIsLoaded = false;

    void InitCallback()
    {

        if (faceBook)
        {
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (faceBook)
        {
            // When the game is hidden, timeScale 0 freezes time-based movement and physics. When
            // it is shown again, the game resumes at normal speed. If faceBook is false, timeScale
            // is left unchanged.
            if (!isGameShown)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }

    void Start()
    {
        if (gameAnalytics)
        {
        }
    }

    public void SendEvent(string evnt)
    {
        // Callers without parameters still pass a non-null empty dictionary, so AnalyticSendEvent
        // never receives null from this overload.
        Dictionary<string, object> param = new Dictionary<string, object>() { };
        AnalyticSendEvent(evnt, param);
    }
    public void SendEvent(string evnt, string eventValue)
    {
        Dictionary<string, object> param = new Dictionary<string, object>() { };
        // Only this overload sets isValue to true. Its eventValue reaches AppsFlyerFilter as the
        // param argument.
        AnalyticSendEvent(evnt, param, true, eventValue);
    }
    public void SendEvent(string evnt, Dictionary<string, object> param)
    {
        AnalyticSendEvent(evnt, param);
    }

    void AnalyticSendEvent(string evnt, Dictionary<string, object> param, bool isValue = false, string eventValue = "")
    {
        // The filter runs on every event, whichever back-end flags are set.
        AppsFlyerFilter(evnt, eventValue);
        if (faceBook)
        {
        }
    }

    void AppsFlyerFilter(string evnt, string param)
    {
        // The three checks are independent, and the seven names are distinct, so any event name
        // matches at most one branch. Any other name, such as "Video_all", is ignored here.
        if (evnt == "Banner" || evnt == "Video__chestroom_keys" || evnt == "Video_extra_reward")
        {
            AppsFlyerSendEventVideoPlacement(evnt);
        }
        if (evnt == "Video_fillbox_get" || evnt == "Interstitial_ad" || evnt == "Video_shop_free_gun")
        {
            AppsFlyerSendEventVideoPlacement(evnt);
        }
        if (evnt == "Video_shop_free_rocket" || evnt == "Video_skip_level")
        {
            AppsFlyerSendEventVideoPlacement(evnt);
        }
    }

    void AppsFlyerSendEventVideoPlacement(string videoPlacement)
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>() { };
        // Placement names are collapsed into three ad types. For example, "Video_skip_level"
        // becomes "REWARD_VIDEO", "Interstitial_ad" becomes "INTERSTITIAL" and "Banner" becomes
        // "BANNER". The order of the checks does not matter, because no result equals another
        // input name.
        if (videoPlacement == "Video_shop_free_gun")
            videoPlacement = "REWARD_VIDEO";
        if (videoPlacement == "Video_shop_free_rocket")
            videoPlacement = "REWARD_VIDEO";
        if (videoPlacement == "Video_extra_reward")
            videoPlacement = "REWARD_VIDEO";
        if (videoPlacement == "Video_fillbox_get")
            videoPlacement = "REWARD_VIDEO";
        if (videoPlacement == "Video__chestroom_keys")
            videoPlacement = "REWARD_VIDEO";
        if (videoPlacement == "Video_skip_level")
            videoPlacement = "REWARD_VIDEO";

        if (videoPlacement == "Interstitial_ad")
            videoPlacement = "INTERSTITIAL";
        if (videoPlacement == "Banner")
            videoPlacement = "BANNER";
    }

    public void AppsFlyerPurchased(string name, string value)
    {
    }
}

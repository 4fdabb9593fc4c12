/*
 * Schedules localized reminders on one channel when the app loses focus. Start clears the channel
 * and arms a one-shot flag. The first focus loss after that takes three texts from a persisted
 * rotating index and schedules a next-day reminder plus two series spread over the following week.
 */
using I2.Loc;
using Garvotro;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class LocalNotificationManager : GarvotroSingleMonoBehaviour<LocalNotificationManager>
{

    // status
    private bool isPause;

    // NotificationIndex
    private int NotificationIndex { get { return CryptoPrefs.GetInt("NotificationFlg", 0); } set { CryptoPrefs.SetInt("NotificationFlg", value); } }
    private string[] notificationTexts = { "0", "1" };
    bool canAddFlg = false;

    /// <summary>
    /// Advances the stored index before reading and wraps it to 0 at the array length. With two
    /// texts and a stored 0, successive calls return entry 1, then 0, then 1. The index lives in
    /// CryptoPrefs, so the rotation carries over between sessions.
    /// </summary>
    private string NextNotificationText()
    {
        NotificationIndex += 1;
        if(NotificationIndex >= notificationTexts.Length)
        {
            NotificationIndex = 0;
        }

        return notificationTexts[NotificationIndex];
    }

    private void Awake()
    {
        // Replaces the placeholder texts with localized terms before Start arms scheduling.
        notificationTexts[0] = LocalizationManager.GetTermTranslation("Notification/SignIn", true, 0, true, false, null, null);
        notificationTexts[1] = LocalizationManager.GetTermTranslation("Notification/Offline", true, 0, true, false, null, null);
    }
    /// <summary>
    /// Built once from the lowercased URL scheme and shared by scheduling and cancelling.
    /// </summary>
    private static readonly string ChannelId = "garvotro-" + StaticStringsURLScheme.MyURLSchemes.ToLower() + "-notification";
    public void Init()
    {
    }

    private void Start()
    {
        CancelAllNotifications();
    }

    /// <summary>
    /// appicaition foused
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        // 在離開遊戲的時候賦予推送
        if(isFocus != true)
        {
            // Arguments are evaluated left to right, so the three messages come from the rotation
            // in order and the stored index moves three steps.
            AddCommonLocalNotifications(NextNotificationText(), NextNotificationText(), NextNotificationText(), true);
        }
    }

    /// <summary>
    /// send notification to system
    /// </summary>
    private void SendLocalNotification(string title, string message, DateTime trigger, bool isRepeatDay)
    {
        NotificationService.Schedule(ChannelId, title, message, trigger, isRepeatDay);
    }

    /// <summary>
    /// Cancels the reminders scheduled before and arms scheduling. It is private and called only
    /// from Start, so each instance schedules at most once.
    /// </summary>
    private void CancelAllNotifications()
    {
        if (canAddFlg == true) { return; }
        NotificationService.CancelAll(ChannelId);
        canAddFlg = true;
    }

    /// <summary>
    /// add the notifcations every day
    /// </summary>
    /// <param name="morrowMsg">Next day notification Content</param>
    /// <param name="day357Msg">Coming notification3,5,7 Content</param>
    /// <param name="day468Msg">Coming notification4,6,8 Content</param>
    /// <param name="isRepeatDay">repeat flag passed to each notification</param>
    public void AddCommonLocalNotifications(string morrowMsg, string day357Msg, string day468Msg, bool isRepeatDay)
    {
        Debug.Log("AddCommonLocalNotifications " + canAddFlg);
        // Clearing the flag makes scheduling one-shot: only CancelAllNotifications sets it back,
        // so calls before Start or after the first run do nothing.
        if (canAddFlg == false) { return; }
        canAddFlg = false;

        DateTime nowTime = DateTime.Now;
        DateTime trigger;
        string appName = LocalizationManager.GetTermTranslation("AppName", true, 0, true, false, null, null);

        if (!string.IsNullOrEmpty(morrowMsg))
        {
            // From 06:00 to 22:59 the reminder fires exactly one day later. At 23:xx it moves to
            // 22:00 the next day, so 23:30 on day D gives D+1 22:00. Before 06:00 it fires at
            // 22:00 today.
            if (nowTime.Hour >= 6 && nowTime.Hour <= 22)
            {
                SendLocalNotification(appName, morrowMsg, nowTime.AddDays(1), isRepeatDay);
            }
            else if (nowTime.Hour > 22)
            {
                trigger = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 22, 0, 0).AddDays(1);
                SendLocalNotification(appName, morrowMsg, trigger, isRepeatDay);
            }
            else
            {
                trigger = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 22, 0, 0);
                SendLocalNotification(appName, morrowMsg, trigger, isRepeatDay);
            }
        }

        // 3,5,7のお知らせ
        if (!string.IsNullOrEmpty(day357Msg))
        {
           // 18時15分
            trigger = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 18, 15, 0).AddDays(1);
            SendLocalNotification(appName, day357Msg, trigger, isRepeatDay);

            // 2回目のお昼
            if (nowTime.Hour < 6)
            {
                // Before 06:00 the midday reminders shift a day earlier. At 03:00 on day D they
                // fall at 12:15 on D+1, D+3 and D+5; otherwise on D+2, D+4 and D+6.
                for (int i = 2; i <= 6; i = i + 2)
                {
                    trigger = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 12, 15, 0).AddDays(i - 1);
                    SendLocalNotification(appName, day357Msg, trigger, isRepeatDay);
                }
            }
            else
            {
                for (int i = 2; i <= 6; i = i + 2)
                {
                    trigger = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 12, 15, 0).AddDays(i);
                    SendLocalNotification(appName, day357Msg, trigger, isRepeatDay);
                }
            }
        }

        // 4,6のお知らせ
        if (!string.IsNullOrEmpty(day468Msg))
        {
            // The evening series fires at 18:15 on D+3, D+5 and D+7, or on D+2, D+4 and D+6 before
            // 06:00.
            if (nowTime.Hour < 6)
            {
                for (int i = 3; i <= 7; i = i + 2)
                {
                    trigger = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 18, 15, 0).AddDays(i - 1);
                    SendLocalNotification(appName, day468Msg, trigger, isRepeatDay);
                }
            }
            else
            {
                for (int i = 3; i <= 7; i = i + 2)
                {
                    trigger = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 18, 15, 0).AddDays(i);
                    SendLocalNotification(appName, day468Msg, trigger, isRepeatDay);
                }
            }
        }

    }
}

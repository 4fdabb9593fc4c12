// Stand-in for the phone's local notification service (what LocalNotificationManager hands its
// reminders to): Schedule keeps each reminder in Scheduled and prints it through EngineHost.Output,
// and CancelAll prints how many it cancels; nothing is ever shown, since the game runs in game time,
// not wall-clock time.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScheduledNotification
{
    public int Id;
    public string ChannelId;
    public string Title;
    public string Text;
    public DateTime FireTime;
    public bool RepeatDaily;

    public override string ToString()
    {
        return "Notification #" + Id + " [" + ChannelId + "] at " + FireTime.ToString("yyyy-MM-dd HH:mm")
            + (RepeatDaily ? " (daily)" : "") + ": " + Title + " - " + Text;
    }
}

public static class NotificationService
{
    private static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
    private static int nextId = 1;

    public static IReadOnlyList<ScheduledNotification> Scheduled => scheduled;

    /// Schedules one reminder and returns its id.
    public static int Schedule(string channelId, string title, string text, DateTime fireTime, bool repeatDaily = false)
    {
        ScheduledNotification n = new ScheduledNotification
        {
            Id = nextId++,
            ChannelId = channelId,
            Title = title,
            Text = text,
            FireTime = fireTime,
            RepeatDaily = repeatDaily,
        };
        scheduled.Add(n);
        EngineHost.Output(n.ToString());
        return n.Id;
    }

    public static void Cancel(int id)
    {
        scheduled.RemoveAll(n => n.Id == id);
    }

    /// Cancels every reminder of the channel, or of all channels when channelId is null.
    public static void CancelAll(string channelId = null)
    {
        int cancelled = scheduled.RemoveAll(n => channelId == null || n.ChannelId == channelId);
        if (cancelled > 0)
        {
            EngineHost.Output("Notifications cancelled: " + cancelled);
        }
    }
}

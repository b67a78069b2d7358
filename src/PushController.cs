/*
 * Schedules four repeating local notifications when its GameObject starts, then deactivates that
 * object. Each PushDate gives a time of day, a localization key for the text and a repeat span.
 * Init turns the time into seconds from now and passes everything through ScheduleNotification to
 * LocalNotifications.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PushController : MonoBehaviour
{
    private const string HEADER_KEY = "#DinoPushHeader";

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // Clearing first makes each start replace the earlier schedule instead of adding to it.
        CancelAllLocalNotifications();

        List<PushDate> dates = new List<PushDate>() {
            new PushDate(0, "9:00", "#DinoPushTextMorning", 7, TimeSpan.FromDays(1)),
            new PushDate(1, "16:00", "#DinoPushTextDinner", 7, TimeSpan.FromDays(1)),
            new PushDate(2, "19:00", "#DinoPushTextEvening", 7, TimeSpan.FromDays(1)),
            new PushDate(3, "9:00", "#DinoPushTextWeek", 1, TimeSpan.FromDays(8)),
        };
        // Seconds are dropped, so a notification can fire up to a minute late.
        TimeSpan currentTimeForSec = TimeSpan.FromHours(DateTime.Now.Hour) + TimeSpan.FromMinutes(DateTime.Now.Minute);
        foreach (PushDate item in dates)
        {
            // TimeSpan.Parse reads "9:00" as 9 hours. At 10:30 the delta is -1.5 h, so one repeat
            // span is added: 22.5 h (81000 s) for the daily entries, or 8 days minus 1.5 h for id
            // 3.
            TimeSpan delta = TimeSpan.Parse(item.time).Add(-currentTimeForSec);
            if (delta.TotalSeconds <= 0f)
                delta = delta.Add(item.repeatTimeSpan);
            ScheduleNotification(item, (int)delta.TotalSeconds, (int)item.repeatTimeSpan.TotalSeconds);
        }

        gameObject.SetActive(false);
    }

    public static void ScheduleNotification(PushDate date, int time, int repeatDelaySecond)
    {
        string title = Localization.GetText(HEADER_KEY);
        string message = Localization.GetText(date.text);
        ScheduleLocalNotification(date.id, title, message, time, repeatDelaySecond);
    }

    public static void CancelAllLocalNotifications()
    {
        LocalNotifications.CancelAll();
    }

    public static void ScheduleLocalNotification(int id, string title, string message, int seconds, int repeatDelaySecond = 0)
    {
        LocalNotifications.Schedule(id, title, message, seconds, repeatDelaySecond);
    }

    public static void ToastNotification(string title)
    {
        Debug.Log("ToastNotification: " + title);
    }


}

[Serializable]
public class PushDate
{
    public int count;
    public string time;
    public string text;
    public int id;
    public TimeSpan repeatTimeSpan;

    public PushDate(int id, string time, string text, int count, TimeSpan repeatTimeSpan)
    {
        this.id = id;
        this.time = time;
        this.text = text;
        this.count = count;
        this.repeatTimeSpan = repeatTimeSpan;
    }
}

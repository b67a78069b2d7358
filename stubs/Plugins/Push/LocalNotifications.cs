// Stand-in for the phone's local-notification plug-in behind PushController: records what is scheduled and cancelled.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotifications
{
    public struct Scheduled
    {
        public int Id;
        public string Title;
        public string Message;
        public int Seconds;
        public int RepeatSeconds;
    }

    static readonly List<Scheduled> scheduled = new List<Scheduled>();
    static bool hooked;

    public static IReadOnlyList<Scheduled> Pending => scheduled;

    public static void Schedule(int id, string title, string message, int seconds, int repeatSeconds)
    {
        Hook();
        // An entry never fires or expires here, unlike a real scheduled notification; it leaves
        // Pending only through a new Schedule with the same id, CancelAll or a host reset.
        scheduled.RemoveAll(s => s.Id == id);
        scheduled.Add(new Scheduled { Id = id, Title = title, Message = message, Seconds = seconds, RepeatSeconds = repeatSeconds });
        Debug.Log("LocalNotifications: #" + id + " in " + seconds + " s" + (repeatSeconds > 0 ? ", every " + repeatSeconds + " s" : "") + ": " + title + " - " + message);
    }

    public static void CancelAll()
    {
        Hook();
        scheduled.Clear();
        Debug.Log("LocalNotifications: all cancelled");
    }

    static void Hook()
    {
        if (hooked) return;
        hooked = true;
        EngineHost.OnReset += scheduled.Clear;
    }
}

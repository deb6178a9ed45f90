// Stand-in for the device's local notification plug-in, which is not rebuilt: it keeps what is
// scheduled, cancels by id, and reports both.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Scheduled
    {
        public int Id;
        public long Delay;
        public string Title;
        public string Message;
    }

    public static readonly List<Scheduled> Pending = new List<Scheduled>();

    // The delay is in seconds.
    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor)
    {
        Scheduled s = new Scheduled();
        s.Id = id;
        s.Delay = delay;
        s.Title = title;
        s.Message = message;
        Pending.Add(s);
        Engine.Log("[notification] #" + id + " in " + delay + " s: " + title + " - " + message);
    }

    public static void CancelNotification(int id)
    {
        int n = Pending.RemoveAll(s => s.Id == id);
        Engine.Log("[notification] #" + id + " cancelled (" + n + " pending)");
    }
}

// Stands in for Android Native's local notifications: keeps the scheduled ones with their ids and
// prints [notification] lines instead of posting them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationManager : SA.Common.Pattern.Singleton<AndroidNotificationManager> {
	public record Notification(int Id, string Title, string Message, int Seconds);

	// host-facing: the notifications scheduled and not cancelled, in scheduling order
	public static readonly List<Notification> Scheduled = new List<Notification>();
	static int _lastId;

	static AndroidNotificationManager() {
		HostLoop.Resetting += () => { Scheduled.Clear(); _lastId = 0; };
	}

	public int ScheduleLocalNotification(string title, string message, int seconds) {
		Notification n = new Notification(++_lastId, title, message, seconds);
		Scheduled.Add(n);
		Console.Out.WriteLine("[notification] scheduled #" + n.Id + " in " + seconds + "s: " + title + " - " + message);
		return n.Id;
	}

	public void CancelLocalNotification(int id, bool clearFromPrefs = true) {
		Scheduled.RemoveAll(n => n.Id == id);
		Console.Out.WriteLine("[notification] cancelled #" + id);
	}

	public void CancelAllLocalNotifications() {
		Scheduled.Clear();
		Console.Out.WriteLine("[notification] cancelled all");
	}
}

// Stand-in for an Android local-notification plug-in (LocalNotification; the device's notification
// tray is not available here): keeps the pending notifications by id and prints a line; nothing is
// shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public static readonly Dictionary<int, string> pending = new Dictionary<int, string>();

	public static void SendNotification(int id, TimeSpan delay, string title, string message)
	{
		pending[id] = title + ": " + message;
		Debug.Log("Notification " + id + " in " + delay + ": " + pending[id]);
	}

	public static void CancelNotification(int id)
	{
		if (pending.Remove(id)) Debug.Log("Notification " + id + " cancelled");
	}
}

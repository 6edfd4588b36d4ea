/*
 * Handles one gift reminder. ScheduleAll stores the gift time 24 hours ahead through Prizes and
 * schedules a local notification with id 1 and the same delay. CancelAll removes the notification
 * by that id. Init does nothing.
 */
using UnityEngine;

public static class Notifications
{
	const int giftNotificationId = 1;
	static readonly System.TimeSpan giftDelay = System.TimeSpan.FromHours(24);

	public static void Init()
	{
    }

	public static void CancelAll()
	{
		LocalNotification.CancelNotification(giftNotificationId);
	}

	public static void ScheduleAll()
	{
		Prizes.ScheduleGift(giftDelay);
		LocalNotification.SendNotification(giftNotificationId, giftDelay, "A gift is waiting", "Come back for a free hood sticker!");
    }
}

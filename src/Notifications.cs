using UnityEngine;

public static class Notifications
{
	public static void Init()
	{
    }

	public static void CancelAll()
	{
	}

	public static void ScheduleAll()
	{
    }
}

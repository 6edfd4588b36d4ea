// Stand-in for the Google Analytics plug-in (Google's analytics service is not available here):
// logging a screen sends and records nothing.
public static class GoogleAnalytics
{
	public static void LogScreen(string title)
	{
	}
}

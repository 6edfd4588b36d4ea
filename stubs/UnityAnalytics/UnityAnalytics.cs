// Stand-in for Unity Analytics (UnityEngine.Cloud.Analytics; Unity's analytics service is not
// available here): starting the SDK sends and records nothing.
namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string appId)
		{
		}
	}
}

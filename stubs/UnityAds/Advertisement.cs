// Stand-in for Unity Ads (UnityEngine.Advertisements; Unity's ad service is not available here):
// ready once initialised; Show plays no video and reports `nextResult` (Finished unless a test sets
// another) to the result callback on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public enum DebugLevel { NONE }

		public static DebugLevel debugLevel;
		public static bool allowPrecache;
		public static ShowResult nextResult = ShowResult.Finished;
		static bool initialized;
		static bool showing;

		public static bool isSupported { get { return true; } }

		public static void Initialize(string appId, bool testMode)
		{
			initialized = true;
		}

		public static bool isReady()
		{
			return initialized && !showing;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			if (!isReady()) return;
			showing = true;
			Engine.Post(() => {
				showing = false;
				if (options != null && options.resultCallback != null) options.resultCallback(nextResult);
			});
		}
	}
}

// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialised, and Show plays the
// video to its end at once, answering Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool initialized;

		public static bool isShowing { get { return false; } }

		public static void Initialize(string gameId, bool testMode)
		{
			initialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return initialized;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Console.WriteLine("Ads: video " + (placementId ?? "(default)") + " shown to the end");
			if (showOptions != null && showOptions.resultCallback != null)
			{
				showOptions.resultCallback(ShowResult.Finished);
			}
		}
	}
}

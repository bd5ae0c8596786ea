// Stands in for Unity Ads (UnityEngine.Advertisements). No network: the host says when an ad is ready
// (Advertisement.SetReady) and how a shown ad ends (Advertisement.CompleteShow); cleared by Engine.OnReset.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool ready;
		static ShowOptions showing;

		static Advertisement()
		{
			Engine.OnReset += () => { ready = false; showing = null; };
		}

		public static bool isShowing => showing != null;

		public static void SetReady(bool value) => ready = value;

		public static bool IsReady(string placementId = null) => ready && showing == null;

		// An ad that is not ready fails at once; otherwise it plays until the host completes it.
		public static void Show(string placementId, ShowOptions options)
		{
			if (!IsReady(placementId)) { options?.resultCallback?.Invoke(ShowResult.Failed); return; }
			showing = options ?? new ShowOptions();
		}

		public static void CompleteShow(ShowResult result)
		{
			ShowOptions o = showing;
			showing = null;
			o?.resultCallback?.Invoke(result);
		}
	}
}

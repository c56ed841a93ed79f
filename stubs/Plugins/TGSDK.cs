// Stand-in for the Together (TGSDK) rewarded-video ad SDK (not the real SDK): plays no ad.
// Initialize and PreloadAd report success; once preloaded every scene can show an ad, and ShowAd
// reports the ad shown, completed, rewarded and closed, in that order, before it returns.
using System;
using UnityEngine;

namespace Together
{
	public static class TGSDK
	{
		public static Action<string> SDKInitFinishedCallback;
		public static Action<string> PreloadAdSuccessCallback;
		public static Action<string> PreloadAdFailedCallback;
		public static Action<string> CPAdLoadedCallback;
		public static Action<string> VideoAdLoadedCallback;
		public static Action<string> AdShowSuccessCallback;
		public static Action<string> AdShowFailedCallback;
		public static Action<string> AdCompleteCallback;
		public static Action<string> AdCloseCallback;
		public static Action<string> AdClickCallback;
		public static Action<string> AdRewardSuccessCallback;
		public static Action<string> AdRewardFailedCallback;

		static bool initialized;
		static bool preloaded;

		public static void SetDebugModel(bool debug)
		{
			Debug.Log("[TGSDK] SetDebugModel(" + debug + ")");
		}

		public static void Initialize(string appId)
		{
			Debug.Log("[TGSDK] Initialize(" + appId + ")");
			initialized = true;
			Report(SDKInitFinishedCallback, appId);
		}

		/// <summary>There is no ad dashboard here, so the success message lists no scene ids.</summary>
		public static void PreloadAd()
		{
			if (!initialized)
			{
				Report(PreloadAdFailedCallback, "SDK not initialized");
				return;
			}
			preloaded = true;
			Report(PreloadAdSuccessCallback, string.Empty);
			Report(VideoAdLoadedCallback, string.Empty);
		}

		public static bool CouldShowAd(string scene) => preloaded;

		public static void ShowAd(string scene)
		{
			if (!preloaded)
			{
				Report(AdShowFailedCallback, scene);
				return;
			}
			Debug.Log("[TGSDK] ShowAd(" + scene + "): no ad is played");
			Report(AdShowSuccessCallback, scene);
			Report(AdCompleteCallback, scene);
			Report(AdRewardSuccessCallback, scene);
			Report(AdCloseCallback, scene);
		}

		/// <summary>No cross-promotion image is ever available.</summary>
		public static string GetCPImagePath(string scene) => null;
		public static void ShowCPView(string scene) { }
		public static void ReportCPClose(string scene) { }

		public static int GetIntParameterFromAdScene(string scene, string key, int defaultValue) => defaultValue;
		public static float GetFloatParameterFromAdScene(string scene, string key, float defaultValue) => defaultValue;
		public static string GetStringParameterFromAdScene(string scene, string key, string defaultValue) => defaultValue;

		static void Report(Action<string> callback, string message) => callback?.Invoke(message);
	}
}

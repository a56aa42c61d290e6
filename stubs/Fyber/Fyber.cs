// Stands in for the Fyber ads SDK (FyberPlugin): a request makes an ad of its format available after
// the seconds a download takes (a request while one of its format downloads joins that one); Ad.Start prints [ad], raises AdStarted, and on a later frame AdFinished "CLOSE_FINISHED".
using System;
using UnityEngine;

namespace FyberPlugin {
	public enum AdFormat { INTERSTITIAL, REWARDED_VIDEO }
	public enum AdStatus { OK, Error }

	public class Fyber {
		public string AppId, SecurityToken;

		public static Fyber With(string appId) { return new Fyber { AppId = appId }; }
		public Fyber WithSecurityToken(string token) { SecurityToken = token; return this; }
		public Settings Start() { return new Settings(); }
	}

	public class Settings {
		public bool notifyOnCompletion = true, notifyOnReward = true;
		public Settings NotifyUserOnCompletion(bool notify) { notifyOnCompletion = notify; return this; }
		public Settings NotifyUserOnReward(bool notify) { notifyOnReward = notify; return this; }
	}

	public static class FyberCallback {
		public static event Action<string> NativeError;
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;

		static FyberCallback() {
			HostLoop.Resetting += () => {
				NativeError = null; AdAvailable = null; AdNotAvailable = null;
				RequestFail = null; AdStarted = null; AdFinished = null; downloading.Clear();
			};
		}

		const float downloadSeconds = 3;

		static readonly System.Collections.Generic.HashSet<AdFormat> downloading = new System.Collections.Generic.HashSet<AdFormat>();

		/// <summary>
		/// Every request here ends in AdAvailable once the download wait passes. AdNotAvailable,
		/// RequestFail and NativeError are never raised, though the SDK raises them when no ad is
		/// served or a request fails.
		/// </summary>
		internal static void Available(AdFormat format) {
			if (!downloading.Add(format)) return;
			Later.After(downloadSeconds, () => { downloading.Remove(format); AdAvailable?.Invoke(new Ad(format)); });
		}

		internal static void Shown(Ad ad) {
			AdStarted?.Invoke(ad);
			Later.Run(() => AdFinished?.Invoke(new AdResult { AdFormat = ad.AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" }));
		}
	}

	public class Ad {
		public AdFormat AdFormat { get; }
		public Ad(AdFormat format) { AdFormat = format; }

		public void Start() {
			Console.Out.WriteLine(AdFormat == AdFormat.INTERSTITIAL ? "[ad] interstitial shown" : "[ad] rewarded video shown");
			FyberCallback.Shown(this);
		}
	}

	public class AdResult {
		public AdFormat AdFormat;
		public AdStatus Status;
		public string Message;
	}

	public class RequestError {
		public string Description;
	}

	public class InterstitialRequester {
		public static InterstitialRequester Create() { return new InterstitialRequester(); }
		public void Request() { FyberCallback.Available(AdFormat.INTERSTITIAL); }
	}

	public class RewardedVideoRequester {
		public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
		public void Request() { FyberCallback.Available(AdFormat.REWARDED_VIDEO); }
	}
}

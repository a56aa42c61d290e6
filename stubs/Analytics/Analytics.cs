// Stands in for the analytics SDKs (AppsFlyer, GameAnalyticsSDK.GameAnalytics, KHD.FlurryAnalytics) and
// holds AnalyticsLog, which records every analytics call (Facebook's too) and prints it as [event].
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AnalyticsLog {
	public static readonly List<string> Events = new List<string>(); // host-facing, in call order

	static AnalyticsLog() { HostLoop.Resetting += Events.Clear; }

	internal static void Record(string name) {
		Events.Add(name);
		Console.Out.WriteLine("[event] " + name);
	}

	internal static void Call(string method, params object[] args) {
		Record(method + "(" + string.Join(", ", args) + ")");
	}
}

public static class AppsFlyer {
	public static void init(string devKey) { AnalyticsLog.Call("AppsFlyer.init", devKey); }
	public static void setAppID(string appId) { AnalyticsLog.Call("AppsFlyer.setAppID", appId); }
	public static void createValidateInAppListener(string objectName, string success, string failure) {
		AnalyticsLog.Call("AppsFlyer.createValidateInAppListener", objectName, success, failure);
	}
	public static void loadConversionData(string objectName, string success, string failure) {
		AnalyticsLog.Call("AppsFlyer.loadConversionData", objectName, success, failure);
	}
	/// <summary>
	/// Only logged: no receipt is checked and no listener method is ever called back, unlike
	/// AppsFlyer.
	/// </summary>
	public static void validateReceipt(string publicKey, string purchaseData, string signature, string price,
			string currency, Dictionary<string, string> extra) {
		AnalyticsLog.Call("AppsFlyer.validateReceipt", purchaseData, price, currency);
	}
}

namespace GameAnalyticsSDK {
	public static class GameAnalytics {
		/// <summary>
		/// The receipt and signature are dropped, so nothing is validated as GameAnalytics would.
		/// </summary>
		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId,
				string cartType, string receipt, string signature) {
			AnalyticsLog.Call("GameAnalytics.NewBusinessEventGooglePlay", currency, amount, itemType, itemId, cartType);
		}
	}
}

namespace KHD {
	public class FlurryAnalytics {
		public static FlurryAnalytics Instance { get; } = new FlurryAnalytics();

		public void LogEvent(string eventName) { AnalyticsLog.Record(eventName); }

		public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters) {
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> p in parameters) pairs.Add(p.Key + "=" + p.Value);
			AnalyticsLog.Record(eventName + " {" + string.Join(", ", pairs) + "}");
		}
	}
}

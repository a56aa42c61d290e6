// Stands in for the Facebook SDKs (Stan's Assets SPFacebook, Facebook.Unity.FB): calls are recorded
// in AnalyticsLog as [event]; SPFacebook.Init reports completion on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SPFacebook : SA.Common.Pattern.Singleton<SPFacebook> {
	public static event Action OnInitCompleteAction;
	static SPFacebook() { HostLoop.Resetting += () => OnInitCompleteAction = null; }

	public void Init() {
		AnalyticsLog.Call("SPFacebook.Init");
		Later.Run(() => OnInitCompleteAction?.Invoke());
	}
}

namespace Facebook.Unity {
	public static class FB {
		public static void ActivateApp() { AnalyticsLog.Call("FB.ActivateApp"); }

		public static void LogPurchase(float amount, string currency = null, Dictionary<string, object> parameters = null) {
			AnalyticsLog.Call("FB.LogPurchase", amount, currency);
		}
	}
}

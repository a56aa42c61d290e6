// Stands in for Android Native's settings asset and utility calls: the rating page opens as a URL.
using UnityEngine;

public class AndroidNativeSettings {
	public static AndroidNativeSettings Instance { get; } = new AndroidNativeSettings();
	public string base64EncodedPublicKey = "";
}

public static class AndroidNativeUtility {
	public static void OpenAppRatingPage(string url) { Application.OpenURL(url); }
}

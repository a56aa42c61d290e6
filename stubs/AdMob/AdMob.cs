// Stands in for the AdMob banner plugin (AndroidAdMobController, GoogleMobileAdBanner): banners only
// remember whether they are visible and print [ad] lines when that changes.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { BANNER }

public class AndroidAdMobController {
	public static AndroidAdMobController Instance { get; private set; } = new AndroidAdMobController();
	public string AdUnitId;
	public readonly List<GoogleMobileAdBanner> Banners = new List<GoogleMobileAdBanner>(); // host-facing

	static AndroidAdMobController() { HostLoop.Resetting += () => Instance = new AndroidAdMobController(); }

	public void Init(string adUnitId) { AdUnitId = adUnitId; }

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner(anchor, size);
		Banners.Add(banner);
		return banner;
	}
}

public class GoogleMobileAdBanner {
	public readonly TextAnchor Anchor;
	public readonly GADBannerSize Size;
	public bool IsVisible { get; private set; }
	/// <summary>
	/// Never raised in this stub, since no ad loads or is tapped; the plugin's banner raises it
	/// when the user opens the ad.
	/// </summary>
	public event Action<GoogleMobileAdBanner> OnOpenedAction;

	public GoogleMobileAdBanner(TextAnchor anchor, GADBannerSize size) { Anchor = anchor; Size = size; }

	public void Show() { SetVisible(true); }
	public void Hide() { SetVisible(false); }

	void SetVisible(bool visible) {
		if (IsVisible == visible) return;
		IsVisible = visible;
		Console.Out.WriteLine(visible ? "[ad] banner shown" : "[ad] banner hidden");
	}
}

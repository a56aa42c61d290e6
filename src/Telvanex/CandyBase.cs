using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Random = UnityEngine.Random;
using SA.Common.Pattern;
using KHD;

using FyberPlugin;
using DG.Tweening;

namespace Telvanex {
public class CandyBase : MonoBehaviour {
	private const float _adsWaitToRetry = 2; // seconds
	private const float _inchToCm = 2.54f;
	
	public AudioClip popupOpenSound, popupCloseSound, sceneReturnSound, storePurchaseSound;
	
	public string FYBER_ID;
	public string FYBER_TOKEN;

	public bool tempDisableBanners = false;

	// Interstitial and RewardedVideo Ads
	private Ad _interstitialAd;
	private Ad _rewardedVideoAd;

	// Currently viewing Ads
	private bool _viewingAds = false; // used to skip banners if either of these two types of ads are being watched

	// Banner Ad
	public string ADMOB_BANNER_ID;
	private GoogleMobileAdBanner _banner; // Admob Ads

	private static bool _blockInteraction = false;
	
	private DateTime _appStartedOn;
	private bool _appTimeSaved = false; // prevent double saving
	
	
	// TEMP SO RESUME AND START DON'T BOTH HAPPEN AT THE SAME TIME
	private bool _started = false;
	
	private bool _isDeviceAllowedToLandscapeLeft = false;
	private bool _isDeviceAllowedToLandscapeRight = false;
	private bool _isDeviceAllowedToPortrait = false;
	private bool _isDeviceAllowedToPortraitUpsideDown = false;
	private ScreenOrientation _deviceCurrentOrientationSetting;

	private bool _interstitialScheduled = false;
	private bool _rewardedVideoScheduled = false;
	
	protected string bundleID = string.Empty;
	
	private float _dragThresholdCM = 0.12f;
	// is a measure of how far a finger (or mouse) has to travel on the first drag event; useful with handling low DPI mobile screens

	private static bool _quitDialogVisible = false;
	
	protected bool firstRun;	
	
	public string productName;	// human readable name of the app
	public string versionString;	// the version #, not the revision! check description of the bundleVersion itself
	public string marketplaceUrl;	// for sharing app on fb and twitter
	public bool previousWasCover;	// does the current scene display above previous scene?
	public CandyScene currentScene;	// scene that is at the top of the stack
	public Stack<CandyScene> previousSceneStack;	// the previous scene that was not a cover
	public Stack<CandySlideDirection> previousRevealDirectionStack;	// all of the different reveal directions since the last cover display
	public HashSet<CandyScene> exitOnlyScenes;	// if back button is pressed do this scene give option to quit game
	public CandyPopup currentPopup;	// dialog in use
	
	private bool _noAds;
	public bool noAds {
		get { return _noAds; }
		set {
			_noAds = value;
			
			CryptoPlayerPrefs.SetInt("noAds", _noAds ? 1 : 0);
			
			if (_noAds) {
				HideBanner();
			} else {
				ShowBanner();
			}
		}
	}
	
	public bool videoAdNowShowing;
	
	private EventSystem _eventSystem;
	
	public static CandyExternal OPEN_EXTERNAL = CandyExternal.NONE;	// disables ad on resume
	
	// BEGIN - Singleton
	public static CandyBase instance;
	// END - Singleton
	
	// BEGIN - Debugging
	public static void DebugLog(string text) {
#if UNITY_EDITOR
		Debug.Log(text);
#endif
	}
	// END - Debugging
	
	#region Flurry
	
	public static void LogFlurryEvent(string flurryEventName) {
		FlurryAnalytics.Instance.LogEvent(flurryEventName);
	}
	
	public static void LogFlurryEventWithParameters(string flurryEventName, Dictionary<string, string> parameters) {
		FlurryAnalytics.Instance.LogEventWithParameters(flurryEventName, parameters);
	}
	
	#endregion
	
	#region INITIALIZATION
	public virtual void Awake() {
		CryptoPlayerPrefs.setSalt(salt);
		CryptoPlayerPrefs.useRijndael(true);
		CryptoPlayerPrefs.useXor(true);
		
		_appTimeSaved = false;
		_appStartedOn = DateTime.UtcNow;
	}
	
	public virtual void Start() {
		instance = this;
		
		Settings s = Fyber
			.With(FYBER_ID)
			.WithSecurityToken(FYBER_TOKEN)
			.Start();
		
		s.NotifyUserOnCompletion(false);
		s.NotifyUserOnReward(false);
		
		exitOnlyScenes = new HashSet<CandyScene>();
		previousSceneStack = new Stack<CandyScene>();
		previousRevealDirectionStack = new Stack<CandySlideDirection>();
		firstRun = CryptoPlayerPrefs.HasKey("firstRun") ? CryptoPlayerPrefs.GetString("firstRun").Equals("true") : true;
		if (firstRun) {
			InitPrefs();
		} else {
			_noAds = (CryptoPlayerPrefs.GetInt("noAds") == 1);
		}
		
		_started = true;
	}
	
	private void StartAfterStart() {
		if (_eventSystem == null) {
			_eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		}
		SetDragThreshold();
	
		CancelNotifications();
	
		if (!noAds) {
			ShowBanner();
			
			_interstitialScheduled = true;
			Invoke("ScheduleLoadInterstitial", _adsWaitToRetry);
			
			LoadRewardedVideo();
			_rewardedVideoScheduled = true;
			Invoke("ScheduleLoadRewardedVideo", _adsWaitToRetry);
		}
	}
	
	#endregion
	
	#region CONTROLLER INPUT
	public virtual void Update() {
		if (_started) {
			_started = false;
			StartAfterStart();	
		}
		
		AndroidBackButton();
	}
	
	private void SetDragThreshold() {
		if (_eventSystem != null) {
			_eventSystem.pixelDragThreshold = (int)(_dragThresholdCM * Screen.dpi / _inchToCm);
		}
	}
	
	#endregion
	
	#region VIDEO ADS
	
	#region Fyber Callback Listeners
	private void OnEnable() {
		FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable	+= OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.AdStarted += OnAdStarted;
		FyberCallback.AdFinished += OnAdFinished;
	}
	
	private void OnDisable() {
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable	-= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.AdStarted -= OnAdStarted;
		FyberCallback.AdFinished -= OnAdFinished;
		
		_viewingAds = false;
	}
	
	public void OnNativeExceptionReceivedFromSDK(string message) {
		DebugLog("******** Fyber Native SDK Exception with Message: " + message);
		_viewingAds = false;
	}
	
	private void OnRequestFail(RequestError error) {
		DebugLog("******** Fyber Request Fail Error with Message: " + error.Description + "\n\nERROR:\n" + error.ToString());
		_viewingAds = false;
	}
	
	private void OnAdNotAvailable(AdFormat adFormat) {
		switch(adFormat) {
			case AdFormat.INTERSTITIAL :
				DebugLog("******** Fyber Request For Interstitial resulted in AdNotAvailable!");
				_interstitialAd = null;
				
				if (!_interstitialScheduled) {
					_interstitialScheduled = true;
					Invoke("ScheduleLoadInterstitial", _adsWaitToRetry);
				}
				break;
			case AdFormat.REWARDED_VIDEO :
				DebugLog("******** Fyber Request For Rewarded Video resulted in AdNotAvailable!");
				_rewardedVideoAd = null;
				
				if (!_rewardedVideoScheduled) {
					_rewardedVideoScheduled = true;
					Invoke("ScheduleLoadRewardedVideo", _adsWaitToRetry);
				}
				break;
		}
		
		_viewingAds = false;
	}
	
	private void OnAdAvailable(Ad ad) {
		switch(ad.AdFormat) {
			case AdFormat.INTERSTITIAL	:
				DebugLog("******** Fyber Request For Interstitial worked, CACHED!");
				_interstitialAd = ad;
				break;
			case AdFormat.REWARDED_VIDEO	:
				DebugLog("******** Fyber Request For Rewarded Video worked, CACHED!");
				_rewardedVideoAd = ad;
				
				A7.Main.MainInstance().RewardedVideoNowAvailable();
				break;
		}
	}
	
	private void OnAdStarted(Ad ad) {
		switch(ad.AdFormat) {
		case AdFormat.INTERSTITIAL	:
			DebugLog("******** Fyber Interstitial STARTED!");
			
			A7.Main.MainInstance().ToggleMusic(false);
			
			break;
		case AdFormat.REWARDED_VIDEO	:
			DebugLog("******** Fyber Rewarded Video STARTED!");
			
			A7.Main.MainInstance().ToggleMusic(false);
			
			break;
		}
	}
	
	private void OnAdFinished(AdResult result) {
		DebugLog("*** ---- result: " + result + " -- status: " + result.Status + " -- message: " + result.Message);
		switch(result.AdFormat) {
			case AdFormat.INTERSTITIAL	:
				DebugLog("******** Fyber Interstitial CLOSED with result: " + result.Status + " and message: " + result.Message);
				
				InterstitialEnded();
				
				_interstitialAd = null;
				LoadInterstitial();
				break;
			case AdFormat.REWARDED_VIDEO	:
				DebugLog("******** Fyber Rewarded Video CLOSED with result: " + result.Status + " and message: " + result.Message);
				
				if (result.Message.Equals("CLOSE_FINISHED")) {
					RewardForVideoWatched();
				}
				
				_rewardedVideoAd = null;
				LoadRewardedVideo();
				break;
		}
		
		_viewingAds = false;
	}
	
	public void ClearViewFlag() {
		_viewingAds = false;
	}
	
	public virtual void RewardForVideoWatched() {
	}
	
	public virtual void InterstitialEnded() {
		// OVERRIDE
	}
	#endregion
	
	private void ScheduleLoadInterstitial() {
		_interstitialScheduled = false;
		LoadInterstitial();
	}

	// Interstitial/Banner Ad are cached so they load quickly when needed
	private void LoadInterstitial() {
		if (_interstitialAd == null) {
			InterstitialRequester.Create().Request();
		}
	}
	
	public bool IsInterstitialAdAvailable() {
		bool result = _interstitialAd != null;
		DebugLog("******** Fyber is Interstitial Ad AVAILABLE? " + result);
		
		if (_viewingAds) {
			DebugLog("******** Fyber is already busy SHOWING something ELSE, ABORT!");
			return false;
		}
		
		if (!result) {
			DebugLog("******** Fyber NO Interstitial Ad - trying to load for the next time!");
			LoadInterstitial();
		}
		
		return result;
	}

	 // Display a view controller that comes up over the application's top view and contains an interstitial ad.
	public bool PresentInterstitial() {
		DebugLog("******** Fyber trying to SHOW Interstitial");
		
		if (_viewingAds) {
			DebugLog("******** Fyber is already busy SHOWING something ELSE, ABORT!");
			return false;
		}
		
		bool result = false;
		
		if (_interstitialAd != null) {
			_viewingAds = true;
			result = true;
			
			DebugLog("******** Fyber WILL SHOW Interstitial");
			
			_interstitialAd.Start();
			_interstitialAd = null;
		} else {
			DebugLog("******** Fyber NO Interstitial - trying to load for the next time!");
			LoadInterstitial();
		}
		
		return result;
	}
	
	private void ScheduleLoadRewardedVideo() {
		_rewardedVideoScheduled = false;
		LoadRewardedVideo();
	}

	// Rewarded Video Ad is cached so it loads quickly when needed
	private void LoadRewardedVideo() {
		if (_rewardedVideoAd == null) {
			RewardedVideoRequester.Create().Request();
		}
	}
	
	public bool IsRewardedVideoAvailable() {
		bool result = _rewardedVideoAd != null;
		DebugLog("******** Fyber is Rewarded Video AVAILABLE? " + result);
		
		if (!result) {
			DebugLog("******** Fyber NO Rewarded Video - trying to load for the next time!");
			LoadRewardedVideo();
		}
		
		return result;
	}

	 // Display a view controller that comes up over the application's top view and contains a rewarded video ad.
	public bool PresentRewardedVideo() {
		DebugLog("******** Fyber trying to SHOW Rewarded Video");
		if (_viewingAds) {
			DebugLog("******** Fyber is already busy SHOWING something ELSE, ABORT!");
			return false;
		}
		
		bool result = false;
		
		if(_rewardedVideoAd != null) {
			_viewingAds = true;
			result = true;
			
			DebugLog("******** Fyber WILL SHOW Rewarded Video");
			
			_rewardedVideoAd.Start();
			_rewardedVideoAd = null;
		}
		
		return result;
	}
	
	#endregion
	
	// a tween on the dummy object is used as the timer so that the wait obeys pausing
	public static void GameWait(float duration, GameObject dummyObject, Action handler) {
    	dummyObject.transform.DOScale(dummyObject.transform.localScale, duration).OnComplete(()=>{handler();});
	}
	
	#region BLOCK INTERACTION
	public virtual void TouchDownOnGUI() {
		BlockInteraction();
	}
	
	public virtual void TouchUpOnGUI() {
		UnblockInteraction();
	}
	
	public static bool IsInteractionBlocked() {
		return _blockInteraction;
	}
	
	public static void BlockInteraction() {
		_blockInteraction = true;	
	}
	
	public static void UnblockInteraction() {
		_blockInteraction = false;	
	}
	
	#endregion
	
	#region APPLICATION FLOW
	protected virtual void InitPrefs() {
		CryptoPlayerPrefs.SetString("firstRun", "false");
		CryptoPlayerPrefs.SetString("demo", "telvanex");
		
		CryptoPlayerPrefs.SetInt("isMuted", 0);

		CryptoPlayerPrefs.SetInt("hasLeftReview", 0);
		CryptoPlayerPrefs.SetInt("reviewNever", 0);
		CryptoPlayerPrefs.SetLong("reviewTimeStamp", 0);
		
		CryptoPlayerPrefs.SetInt("facebookLikedApp", 0);
		CryptoPlayerPrefs.SetInt("facebookLikedCompany", 0);
		CryptoPlayerPrefs.SetInt("twitterFollowedCompany", 0);
		
		CryptoPlayerPrefs.SetInt("noAds", 0);
		_noAds = false;
		
		CryptoPlayerPrefs.SetLong("candyStoreLastOfferTimeStamp", DateTime.UtcNow.AddHours(-24).ToFileTime());
		
		// last session and login days
		CryptoPlayerPrefs.SetString("lastSessionTimeStamp", DateTime.UtcNow.ToString());
		CryptoPlayerPrefs.SetInt("loginDaysCumulative", 0);
		CryptoPlayerPrefs.SetInt("loginDaysConsecutive", 0);
		CryptoPlayerPrefs.SetInt("lastLoginRewardWasOffline", 0);
		
		CryptoPlayerPrefs.SetInt("honestAboutDeviceTime", 1);
		CryptoPlayerPrefs.SetString("dateLastCaughtUsingFakeTime", DateTime.UtcNow.AddDays(-356).ToString());
		
		CryptoPlayerPrefs.Save();
	}

	private int _salt = -1;
	private byte[] _hash;
	public byte[] hash {
		get {
			if(_hash == null) {
				MD5 md5 = new MD5CryptoServiceProvider();
				
				_hash = md5.ComputeHash(Encoding.UTF8.GetBytes(bundleID + SystemInfo.deviceModel + SystemInfo.graphicsDeviceName));
			}
			return _hash;
		}
		set { _hash = value; }
	}

	public int salt {
		get {
			if(_salt == -1) {
				int tmpSalt = 0;
				for(int i = 0, len = (int) Math.Ceiling(hash.Length / 4.0); i < len; i++) {
					byte b0 = i * 4 < hash.Length ? hash[i * 4] : (byte) 0;
					byte b1 = i * 4 + 1 < hash.Length ? hash[i * 4 + 1] : (byte) 0;
					byte b2 = i * 4 + 2 < hash.Length ? hash[i * 4 + 2] : (byte) 0;
					byte b3 = i * 4 + 3 < hash.Length ? hash[i * 4 + 3] : (byte) 0;
					tmpSalt += b0 + (b1 << 8) + (b2 << 16) + (b3 << 24);
				}
				
				_salt = Math.Abs(tmpSalt);
			}
			return _salt;
		}
	}
	
	public bool IsUserHonestAboutDeviceTime() {
		DateTime currentTimeUTC1 = DateTime.UtcNow;

		DateTime currentTimeUTC2 = DateTime.UtcNow;

		long elapsedSeconds = Convert.ToInt64((currentTimeUTC2 - currentTimeUTC1).TotalSeconds);

		bool serverFastForward = (elapsedSeconds < 21600);

		//IF USER IS HONEST, THIS SHOULDN'T TRIGGER
		if(serverFastForward) {
			//we want to make sure this was not because of processor issues and resume is being called too early by Unity
			if(CryptoPlayerPrefs.GetInt("honestAboutDeviceTime") == 0) {
				DateTime timeOfLastFastForward = DateTime.Parse(CryptoPlayerPrefs.GetString("dateLastCaughtUsingFakeTime"));
				
				//let's make sure setting device back correctly after 3 days has passed can happen - note, we show them it can with any check regardless of this method also
				if(timeOfLastFastForward.CompareTo(DateTime.UtcNow.AddDays(-3)) <= 0) {
					CryptoPlayerPrefs.SetInt("honestAboutDeviceTime", 1);	
				}
			}
		} else {
			CryptoPlayerPrefs.SetInt("honestAboutDeviceTime", 0);
			CryptoPlayerPrefs.SetString("dateLastCaughtUsingFakeTime", currentTimeUTC2.ToString());
		}
		
		CryptoPlayerPrefs.Save();
		
		return CryptoPlayerPrefs.GetInt("honestAboutDeviceTime") == 1;
	}

	public bool IsUserConnectedToInternet() {
		try {
			//Creating the HttpWebRequest
			HttpWebRequest request = WebRequest.Create("http://www.google.com") as HttpWebRequest;
			//Setting the Request method HEAD, you can also use GET too.
			request.Timeout = 5000;
			request.Method = "HEAD";
			//Getting the Web Response.
			request.Credentials = CredentialCache.DefaultNetworkCredentials;
			using HttpWebResponse response = request.GetResponse() as HttpWebResponse;
			//Returns TRUE if the Status code == 200 
			return response.StatusCode == HttpStatusCode.OK;
		} catch {
			return false;
		}
	}
	
	public void ShowBanner() {
		DebugLog("****************** Requested Banner to SHOW");
		
		if (noAds || !A7.Main.MainInstance().eligibleForBanners) {
			return; // cannot modify due to structure shared by other apps
		}
		
		if (_viewingAds) {
			DebugLog("******** Fyber is already busy SHOWING an Ad, ABORT!");
			return;
		}
		
		if (tempDisableBanners) {
			DebugLog("******** Banners are temporarily disabled, ABORT!");
			return;
		}
		
		if (_banner == null) {
	   		AndroidAdMobController.Instance.Init(ADMOB_BANNER_ID); // Banner Ad Unit ID
			_banner = AndroidAdMobController.Instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
			
		    _banner.OnOpenedAction += OnOpenedAction;
		}
		
		_banner.Show();
	}
	
    private void OnOpenedAction(GoogleMobileAdBanner banner) {
		_banner.OnOpenedAction -= OnOpenedAction;
        DebugLog("Banner was just clicked");
    }
	
	public void HideBanner() {
		DebugLog("****************** Requested Banner to HIDE");
		if (_banner == null) {
			DebugLog("****************** NO Banner exists, nothing to HIDE");
			return;
		}
		
		DebugLog("****************** Banner WILL hide");
		_banner.Hide();
	}
	
	// USER TIME IN APP
	public static int UserMinutesInApp() {
		long secondsInApp = Convert.ToInt64((DateTime.UtcNow - instance._appStartedOn).TotalSeconds);
		
		if (CryptoPlayerPrefs.HasKey("userCumulativeSecondsInApp")) {
			secondsInApp += CryptoPlayerPrefs.GetLong("userCumulativeSecondsInApp");
		}
		
		return Mathf.RoundToInt(secondsInApp / 60f);
	}
	
	#region ANDROID UI SUPPORT
	protected virtual void AndroidBackButton() {
		if(Input.GetKeyUp(KeyCode.Escape)) {
			if (currentPopup != null) {
				currentPopup.Close();
			} else if (currentScene != null) {
				if (exitOnlyScenes != null && exitOnlyScenes.Contains(currentScene) &&
				currentScene.gameObject.activeSelf && !_blockInteraction) {
					if (!_quitDialogVisible) {
						_quitDialogVisible = true;
						AndroidDialog dialog = AndroidDialog.Create("Quit?", "Are you sure you want to quit the game?");
						dialog.ActionComplete += OnDialogCloseQuitApplication;
					}
				} else if (currentScene.gameObject.activeSelf && previousSceneStack.Count > 0 && !_blockInteraction) {
					CandySlideDirection lastRevealDirection = previousRevealDirectionStack.Pop();
					CandySlideDirection slideDirection = lastRevealDirection == CandySlideDirection.Right ? CandySlideDirection.Right : (lastRevealDirection == CandySlideDirection.Left ? CandySlideDirection.Left : (lastRevealDirection == CandySlideDirection.Up ? CandySlideDirection.Down : CandySlideDirection.Up));
					
					if (previousWasCover) {
						previousRevealDirectionStack.Push(lastRevealDirection);
						currentScene.SlideOut(slideDirection);
					} else {
						currentScene.SlideOut(slideDirection);
						previousSceneStack.Pop().SlideIn(slideDirection);
					}
				}
			}
		}
	}
	
	private static void OnDialogCloseQuitApplication(AndroidDialogResult result) {
		DebugLog("QUITING??? : " + result);
	    switch(result) {
	    case AndroidDialogResult.YES:
			instance.ExitingApp();
			Application.Quit();
	        break;
	    case AndroidDialogResult.NO:
			_quitDialogVisible = false;
	        break;
	    }
	}
	#endregion
	
	protected virtual void ExitingApp() {
		UpdateNotifications();
	
		SaveTime();
	}
	
	private void SaveTime() {
		if (_appTimeSaved) {
			return;
		}
		
		long secondsInApp = Convert.ToInt64((DateTime.UtcNow - _appStartedOn).TotalSeconds);
		
		if (CryptoPlayerPrefs.HasKey("userCumulativeSecondsInApp")) {
			secondsInApp += CryptoPlayerPrefs.GetLong("userCumulativeSecondsInApp");
		}

		CryptoPlayerPrefs.SetLong("userCumulativeSecondsInApp", secondsInApp);
		CryptoPlayerPrefs.Save();
		DebugLog("SAVED TIME: " + secondsInApp);
		
		_appTimeSaved = true;
	}
	
	protected virtual void UpdateNotifications() {
		DebugLog("**NOTIFICATIONS SET FROM EXITING!!!");
	}
	
	protected virtual void CancelNotifications() {
		DebugLog("CANCELLING NOTIFICATIONS ALL AT ONCE!!");
		AndroidNotificationManager.Instance.CancelAllLocalNotifications();
	}
	
	#region APP PAUSE/RESUME CALLBACK HANDLER
	IEnumerator OnApplicationPause(bool pauseStatus) {
		DebugLog("*******APPLICATION PAUSE: " + pauseStatus + "\n***********");
		
		if (pauseStatus) {
			DebugLog("PAUSING!!!");
			A7.Main.MainInstance().ToggleMusic(false);
			
			if (!instance.videoAdNowShowing && OPEN_EXTERNAL == CandyExternal.NONE) {
				ExitingApp();
			} else if (instance.videoAdNowShowing) {
				SaveTime();
				
				_isDeviceAllowedToLandscapeLeft = Screen.autorotateToLandscapeLeft;
				_isDeviceAllowedToLandscapeRight = Screen.autorotateToLandscapeRight;
				_isDeviceAllowedToPortrait = Screen.autorotateToPortrait;
				_isDeviceAllowedToPortraitUpsideDown = Screen.autorotateToPortraitUpsideDown;
				_deviceCurrentOrientationSetting = Screen.orientation;
				
				DebugLog("**VIDEO SHOWING PAUSING!!!");
			}
		} else {
			DebugLog("RESUMING!!!");
			
			A7.Main.MainInstance().ToggleMusic(A7.Main.MainInstance().musicOn);
			
			if (instance.videoAdNowShowing) {
				A7.Main.MainInstance().UnblockInteraction();
				instance.videoAdNowShowing = false;
				
				Screen.autorotateToLandscapeLeft = _isDeviceAllowedToLandscapeLeft;
				Screen.autorotateToLandscapeRight = _isDeviceAllowedToLandscapeRight;
				Screen.autorotateToPortrait = _isDeviceAllowedToPortrait;
				Screen.autorotateToPortraitUpsideDown = _isDeviceAllowedToPortraitUpsideDown;
				Screen.orientation = _deviceCurrentOrientationSetting;
				
				DebugLog("**VIDEO ENDED RESUMING!!!");
				_appStartedOn = DateTime.UtcNow;
				_appTimeSaved = false;
			} else if (OPEN_EXTERNAL == CandyExternal.NONE) {
				CancelNotifications();
				_appStartedOn = DateTime.UtcNow;
				_appTimeSaved = false;

				A7.Main.MainInstance().CheckDeepReward();
				A7.Main.MainInstance().ShowInterstitialOnResume();
			}
			
			OPEN_EXTERNAL = CandyExternal.NONE;
		}
	
    	yield return new WaitForFixedUpdate();
		DebugLog("AFTER YIELD!");
	}
	#endregion
	#endregion
}
}

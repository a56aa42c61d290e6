/*
 * Runs a Unity word-puzzle game as the concrete subclass of CandyBase: it starts services,
 * migrates and defaults saved prefs, loads level and definition text, lays the scene out for the
 * screen, and handles game, store, ad and notification events. Start sets a flag so the first
 * Update calls StartAfterStart once, which loads levels before Resize and restores the save before
 * CheckDeepReward. Progress, hints, timestamps and notification IDs live in CryptoPlayerPrefs.
 * Billing is a chain of static callbacks: connect, fetch products, consume owned purchases, then
 * grant hints once a consume succeeds.
 */
using SimpleJSON_Candy;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityStandardAssets.ImageEffects;

namespace Telvanex.A7
{
	/// <summary>
	/// Stored as CandyBase.instance in Start; MainInstance casts that static back to Main, which is
	/// how the static billing callbacks and the property setters reach this object.
	/// </summary>
	public class Main : CandyBase
	{

		/// <summary>
		/// SKUs registered with the billing client in InitStore and matched in
		/// OnProcessingConsumedProduct, which grants 10, 45, 125, 200 and 550 hints for IAP1 to
		/// IAP5 and also sets noAds.
		/// </summary>
		public const string IAP1 = "com.telvanex.apollo7.iap1";
		public const string IAP2 = "com.telvanex.apollo7.iap2";
		public const string IAP3 = "com.telvanex.apollo7.iap3";
		public const string IAP4 = "com.telvanex.apollo7.iap4";
		public const string IAP5 = "com.telvanex.apollo7.iap5";

		/// <summary>
		/// StartAfterStart reassigns these cameras by matching each camera's name, so a camera
		/// missing from the scene keeps whatever reference was set before.
		/// </summary>
		public Camera mainCamera;
		public Camera blurCamera;
		public BlurOptimized mainCameraBlur;
		public Camera overlayCamera;
	    /// <summary>
	    /// Parsed from the gameState pref, which InitPrefs seeds with an empty JSON object;
	    /// ReloadLevelsAndReset removes all of its keys when the level set changes.
	    /// </summary>
	    public JSONClass gameState;
		/// <summary>
		/// Kept in prefs as the text "true" or "false" and compared as a string in LoadSavedGame.
		/// </summary>
		public bool gameCompletedBefore = false;
		int _totalSophistication;
		int _hintCount;
		int _hintsRewardedNeededToBeDisplayed;
		/// <summary>
		/// Added to hintsRewardedNeededToBeDisplayed once for each pack that a progress coupon
		/// skips past in CandyCreditRedeemedValue.
		/// </summary>
		public int hintsRewardedForPackCompletion;
		public int hintsRewardedForKeyword;
		/// <summary>
		/// Amount granted by CheckDeepReward and quoted in the deep notification text.
		/// </summary>
		public int hintsRewardedForDeepNotification;
		/// <summary>
		/// Once the stored deepNotificationHintsAwarded total reaches this cap,
		/// LocalNotificationDeepString returns empty and no deep notification is scheduled.
		/// </summary>
		public int maxTotalHintsFromDeepNotification;
		/// <summary>
		/// startHints, startPack and startLevel only seed prefs in InitPrefs; later runs read the
		/// saved values instead.
		/// </summary>
		public int startHints;
		public int startPack;
		public int startLevel;
		public int kSuperlativesWordLengthMinimum;
		public int kSuperlativesIncorrectGuessesMinimum;
		public int kSuperlativesSecondsWithoutTouch;
		/// <summary>
		/// LoadSavedGame uses the length of this array as the highest valid pack number when
		/// checking the saved currentPack.
		/// </summary>
		public string[] levelTitles;
		/// <summary>
		/// Set in Resize to the ratio between the new board width and the pack board's width before
		/// it was resized.
		/// </summary>
		public float packCellScaleXFactor;
		public bool musicOn;
		public bool soundEffectsOn;
		public bool voiceEffectsOn;

		/// <summary>
		/// Becomes true only after product details are retrieved and owned purchases are sent for
		/// consumption in OnRetrieveProductsFinished.
		/// </summary>
		public bool storeInited = false;

		public int packForReviewRope;
		/// <summary>
		/// Both ad eligibility getters need strictly more minutes in the app than this value, so a
		/// value of 10 needs 11 minutes or more.
		/// </summary>
		public int playtimeMinutesBeforeAds;
		/// <summary>
		/// eligibleForAds compares currentPack with packBeforeAds and eligibleForBanners with
		/// packBeforeBanners, both with greater-than-or-equal.
		/// </summary>
		public int packBeforeAds;
		public int packBeforeBanners;

		/// <summary>
		/// Pack number to level number to level info; the info keys are "pack" and "level" (both
		/// kept as the raw text), "chars" (one-letter strings), "theme" and "solutions", all filled
		/// in LoadGameData.
		/// </summary>
		Dictionary<int, Dictionary<int, Dictionary<String, System.Object>>> _packLevels;
		/// <summary>
		/// Built in OnRetrieveProductsFinished with every value stored as a string, including
		/// price, which is the float formatted as text and parsed back with float.Parse where
		/// needed. It stays null until retrieval succeeds, and OnProductPurchased skips its
		/// analytics while it is null.
		/// </summary>
		static Dictionary<string, Dictionary<string, string>> _productInfoDict;
		/* 
		product info will have a dictionary item for each product with the following keys
			- price (float)
			- currency (String)
			- localizedPrice (String)
		*/

		bool _updaterMovedToNonUSLevels = false;
		/// <summary>
		/// Lookup word to a map holding "from" (source text, or empty) and "forms" (a list of maps
		/// with "form" and a "definitions" string list), built by LoadDefinitions.
		/// </summary>
		Dictionary<string, Dictionary<string, object>> _dictionary;
		/// <summary>
		/// Count of non-empty lines in the active level text, which is one per level.
		/// </summary>
		int _totalGameLevels;
		/// <summary>
		/// Set at the end of Start and cleared by the first Update, so StartAfterStart runs exactly
		/// once, one frame after Start.
		/// </summary>
		bool _mainStarted = false;
		/// <summary>
		/// _background and _currentHintCountText are found by name in StartAfterStart; the
		/// hintCount setter and music methods depend on that lookup having run.
		/// </summary>
		GameObject _background;
		GameObject _currentHintCountText;
		/// <summary>
		/// Taken from the DOTweenAnimation components on the background by tween id in
		/// StartAfterStart and used by LoadPackgroundForPack for the cross-fade.
		/// </summary>
		Tween _bgFadeOutTween;
		Tween _bgFadeInTween;

		/// <summary>
		/// Set when a resume interstitial actually shows, so InterstitialEnded knows to run the
		/// login reward check it skipped.
		/// </summary>
		bool _interstitialFromResumeHappened = false;

	    /// <summary>
	    /// The setter refreshes three Home texts and the progress dial from the current pack and
	    /// level prefs, so those prefs must already hold the position the player is at.
	    /// </summary>
	    public int totalSophistication {
			get { return _totalSophistication; }
			set {
				_totalSophistication = value;
				Home.instance.sophisticationText.text = "" + value;

				// Number of levels finished before the current one, counting every earlier pack in
				// full.
				int levelsCompleted = Main.MainInstance().LevelsCountAtPackAndLevel(CryptoPlayerPrefs.GetInt("currentPack"), CryptoPlayerPrefs.GetInt("currentLevel"));
				Home.instance.positionText.text = PositionForGameLevelsCompleted(levelsCompleted);
				// The last pack's levels are left out of the total, and the integer division
				// truncates before rounding. With 48 levels done, 500 in all and 20 in the last
				// pack: 4800 / 480 = 10, shown as "10%".
				int pc = (_totalGameLevels == 0) ? 0 : Mathf.RoundToInt(100 * levelsCompleted / (_totalGameLevels - Main.MainInstance().TotalLevelsForPack(Main.MainInstance().TotalPacks())));
				Home.instance.progressPercentText.text = "" + pc + "%";
				// Maps 0% to 90 degrees and 100% to -90 degrees in a straight line; anything above
				// 100% stays at -90. At 10% this gives 90 - 18 = 72.
				float rot = pc > 100 ? -90.0f : 90.0f - 180.0f * pc / 100.0f;
				Home.instance.progressIndicator.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rot));
			}
		}

		// note - be sure to update from the outside if you want the UI to update!!
		public int hintCount {
			get { return _hintCount; }
			// Writes the pref without Save, so a crash before the next Save loses the change.
			// _currentHintCountText is found in StartAfterStart, and LoadSavedGame, which runs
			// after that lookup, is the first setter call at startup.
			set {
				_hintCount = value;
				CryptoPlayerPrefs.SetInt("hintCount", _hintCount);
				Home.instance.totalHintsText.text = "" + _hintCount;
				// The hint count text shows "+N" only when there are hints, and goes blank at zero
				// or below.
				if (_hintCount > 0) {
					_currentHintCountText.GetComponent<UnityEngine.UI.Text>().text = "+" + _hintCount;
				} else {
					_currentHintCountText.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
				}
			}
		}

		/// <summary>
		/// Hints earned but not yet shown to the player; CheckDeepReward and the progress coupon
		/// add to it, and the setter writes the pref without saving.
		/// </summary>
		public int hintsRewardedNeededToBeDisplayed {
			get { return _hintsRewardedNeededToBeDisplayed; }
			set {
				_hintsRewardedNeededToBeDisplayed = value;
				CryptoPlayerPrefs.SetInt("hintsRewardedNeededToBeDisplayed", _hintsRewardedNeededToBeDisplayed);
			}
		}

		/// <summary>
		/// Reading this getter has a side effect: the first time it is true it logs an analytics
		/// event and saves the adsTurnedOnForTheFirstTime flag, so later reads do not log again.
		/// </summary>
		public bool eligibleForAds {
			get {
				bool eligible = ((CandyBase.instance.noAds == false) && (CandyBase.UserMinutesInApp() > Main.MainInstance().playtimeMinutesBeforeAds) && (CryptoPlayerPrefs.GetInt("currentPack") >= Main.MainInstance().packBeforeAds));
				CandyBase.DebugLog("ELIGIBLE FOR ADS??? " + eligible);
				if (eligible && !CryptoPlayerPrefs.HasKey("adsTurnedOnForTheFirstTime")) {
					CandyBase.LogFlurryEvent("Ads Turned On For User");
					CryptoPlayerPrefs.SetInt("adsTurnedOnForTheFirstTime", 1);
					CryptoPlayerPrefs.Save();
				}
				return eligible;
			}
		}

		/// <summary>
		/// Same rule as eligibleForAds but with packBeforeBanners as the pack threshold and no
		/// first-time event.
		/// </summary>
		public bool eligibleForBanners {
			get {
				bool eligible = ((CandyBase.instance.noAds == false) && (CandyBase.UserMinutesInApp() > Main.MainInstance().playtimeMinutesBeforeAds) && (CryptoPlayerPrefs.GetInt("currentPack") >= Main.MainInstance().packBeforeBanners));
				CandyBase.DebugLog("ELIGIBLE FOR BANNERS??? " + eligible);
				return eligible;
			}
		}

		/// <summary>
		/// Numbered from 1 so each value equals its pack number; code casts a pack int straight to
		/// this type, and CAFE_TERMINAL is 32, the last pack DifficultyForPack knows.
		/// </summary>
		public enum PACK_CAFES {
			CAFE_AMERICAN = 1,
			CAFE_ITALIAN,
			CAFE_MEXICAN,
			CAFE_CHINESE,
			CAFE_BRITISH,
			CAFE_GREEK,
			CAFE_AUSTRALIAN,
			CAFE_JAPANESE,
			CAFE_CANADIAN,
			CAFE_CUBAN,
			CAFE_FRENCH,
			CAFE_THAI,
			CAFE_GERMAN,
			CAFE_SPANISH,
			CAFE_JAMAICAN,
			CAFE_BRAZILIAN,
			CAFE_ARGENTINE,
			CAFE_INDIAN,
			CAFE_LEBANESE,
			CAFE_PERUVIAN,
			CAFE_KOREAN,
			CAFE_VIETNAMESE,
			CAFE_TURKISH,
			CAFE_MONGOLIAN,
			CAFE_PERSIAN,
			CAFE_INDONESIAN,
			CAFE_FILIPINO,
			CAFE_MOROCCAN,
			CAFE_AFGHAN,
			CAFE_ETHIOPIAN,
			CAFE_VOODOO,
			CAFE_TERMINAL
		}

		/// <summary>
		/// Returned by SoupForPack, which falls back to SOUP_RED for any pack it does not list.
		/// </summary>
		public enum SOUP_COLORS {
			SOUP_RED = 1,
			SOUP_YELLOW,
			SOUP_BROWN,
			SOUP_GREEN
		}

		/// <summary>
		/// Starts at 0 because the int value is appended to the music resource path, for example
		/// MUSIC_MEDITERRANEAN (3) loads "Music/a7_msc3".
		/// </summary>
		public enum PACK_MUSIC
		{
			MUSIC_GENERAL = 0,
			MUSIC_LATIN_1,
			MUSIC_LATIN_2,
			MUSIC_MEDITERRANEAN,
			MUSIC_MEXICAN,
			MUSIC_BRITISH,
			MUSIC_AUSTRALIAN,
			MUSIC_ASIAN,
			MUSIC_GERMAN,
			MUSIC_JAMAICAN,
			MUSIC_INDIAN,
			MUSIC_MIDDLE_EASTERN,
			MUSIC_AFRICAN,
			MUSIC_VOODOO
		}

		/// <summary>
		/// Casts the shared base instance; this throws InvalidCastException if CandyBase.instance
		/// holds another subclass, and returns null before any instance is set.
		/// </summary>
		public static Main MainInstance ()
		{
			return ((Main)CandyBase.instance);
		}

		/// <summary>
		/// bundleID is set before base.Awake so the base class sees it during its own Awake.
		/// </summary>
		public override void Awake() {
			bundleID = "com.telvanex.apollo7";
			base.Awake();
		}

		// Use this for initialization
		public override void Start () {
			// base.Start runs first, and only then is this object made the shared instance and the
			// store, analytics and Facebook set up.
			base.Start();

			CandyBase.instance = this;

			// prevent the device from sleeping
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			// INIT STORE
			InitStore();

			/// FIRE UP APPSFLYER
			AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
			AppsFlyer.setAppID("com.telvanex.apollo7");
			AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
			AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");

			SPFacebook.OnInitCompleteAction += FBSDKInited;
			SA.Common.Pattern.Singleton<SPFacebook>.Instance.Init();

			// Backfills timestamps for installs whose prefs predate these keys, dating them in the
			// past so the related cooldowns are already over: 600 s for rewarded video.
			if (!CryptoPlayerPrefs.HasKey("lastRewardedTimeStamp")) {
				CryptoPlayerPrefs.SetString("lastRewardedTimeStamp", DateTime.UtcNow.AddSeconds(-600).ToString());
				CryptoPlayerPrefs.Save();
			}

			// When freeHintButtonUsed is absent, the free hint conversion timestamp is backdated
			// 1800 s.
			if (!CryptoPlayerPrefs.HasKey("freeHintButtonUsed")) {
				CryptoPlayerPrefs.SetString("lastFreeHintButtonConversionTimeStamp", DateTime.UtcNow.AddSeconds(-1800).ToString());
				CryptoPlayerPrefs.Save();
			}

			// One-time migration keyed on voodooOnBoardShown being absent: it adds the later
			// onboarding flags and moves onBoardStep to a state that suits how far the player
			// already got.
			if (!CryptoPlayerPrefs.HasKey("voodooOnBoardShown")) {
				CryptoPlayerPrefs.SetInt("voodooOnBoardShown", 0);
				CryptoPlayerPrefs.SetInt("voodooCompleteOnBoardShown", 0);
				CryptoPlayerPrefs.SetInt("terminalOnBoardShown", 0);

				// An onBoardStep of -1 from older data is resolved by looking at the saved pack
				// and level.
				if (CryptoPlayerPrefs.GetInt("onBoardStep") == -1) {

					// they have not necessarily gone through all onboarding steps
					int curPack = CryptoPlayerPrefs.GetInt("currentPack");
					int curLevel = CryptoPlayerPrefs.GetInt("currentLevel");

					if (curPack == 1 && curLevel < 7) {
						// a new player!
						CryptoPlayerPrefs.SetInt("onBoardStep", (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_EMPTY);

					} else {
						// For returning players, each onboarding message whose trigger point is
						// already passed is marked shown. With pack 3, level 8: worldTour (pack >
						// 1), stars (pack > 2) and dictionary (pack 3, level > 7) are set, but
						// tooClever (needs pack > 4, or pack 4 past level 1) is not.
						CryptoPlayerPrefs.SetInt("onBoardStep", (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_EMPTY);

						// look where the user was to see which messages we should have already displayed											
						if (curPack > 1 || (curPack == 1 && curLevel > 7))
							CryptoPlayerPrefs.SetInt("worldTourOnBoardShown", 1);
						if (curPack > 2 || (curPack == 2 && curLevel > 2))
							CryptoPlayerPrefs.SetInt("starsOnBoardShown", 1);
						if (curPack > 3 || (curPack == 3 && curLevel > 7))
							CryptoPlayerPrefs.SetInt("dictionaryOnBoardShown", 1);
						if (curPack > 4 || (curPack == 4 && curLevel > 1))
							CryptoPlayerPrefs.SetInt("tooCleverOnBoardShown", 1);
					}
				} else {
					// Only a player still on pack 1, level 1 is sent back into onboarding at step
					// 4; anyone else skips it.
					if (CryptoPlayerPrefs.GetInt("currentPack") == 1 && CryptoPlayerPrefs.GetInt("currentLevel") == 1) {
						// a new player
						CryptoPlayerPrefs.SetInt("onBoardStep", (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_4);
					} else {
						CryptoPlayerPrefs.SetInt("onBoardStep", (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_EMPTY);
					}
				}
					
				CryptoPlayerPrefs.Save();
			} 

			// Chooses the level set once from the device country; a non-US result also sets
			// _updaterMovedToNonUSLevels so the first LoadGameData reloads and clears state for
			// that set.
			if (!CryptoPlayerPrefs.HasKey("levelsCountry")) {
				string country = DetectDefaultLevelsForUserLocale();
				CandyBase.DebugLog("Updater levels country: " + country);
				CryptoPlayerPrefs.SetString("levelsCountry", country);
				if (!country.Equals("US")) {
					_updaterMovedToNonUSLevels = true;
				}
				CryptoPlayerPrefs.Save();
			}                

			// Backfills the login reward and daily notification keys for installs that lack them,
			// with the last session and keyword redemption dated one day back.
			if (!CryptoPlayerPrefs.HasKey("loginRewardConsecutiveSingleHintDays")) {
				CryptoPlayerPrefs.SetInt("loginRewardConsecutiveSingleHintDays", 0);
				CryptoPlayerPrefs.SetString("dateOfLastKeywordRedemption", DateTime.UtcNow.AddDays(-1).ToString());
				CryptoPlayerPrefs.SetInt("dailyNotificationsSet", 0);
				CryptoPlayerPrefs.SetString("lastSessionTimeStamp", DateTime.UtcNow.AddDays(-1).ToString());
				CryptoPlayerPrefs.SetInt("loginDaysCumulative", 0);
				CryptoPlayerPrefs.SetInt("loginDaysConsecutive", 0);
				CryptoPlayerPrefs.SetInt("lastLoginRewardWasOffline", 0);
				CryptoPlayerPrefs.SetInt("honestAboutDeviceTime", 1); //unless they're caught for cheating, assume they aren't :)
				CryptoPlayerPrefs.SetString("dateLastCaughtUsingFakeTime", DateTime.UtcNow.AddDays(-356).ToString());
				CryptoPlayerPrefs.Save();
			}


			// Defers the rest of startup to the first Update; see StartAfterStart.
			_mainStarted = true;

		}

		/// <summary>
		/// Handlers are subscribed before Connect so the setup callback cannot be missed; the five
		/// SKUs must be added before connecting so product retrieval covers them.
		/// </summary>
		void InitStore () {
			//Events
			AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
			AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

			// add products
			GoogleProductTemplate p = new GoogleProductTemplate(); 
			p.SKU = IAP1;
			AndroidInAppPurchaseManager.Client.AddProduct(p); 

			p = new GoogleProductTemplate(); 
			p.SKU = IAP2;
			AndroidInAppPurchaseManager.Client.AddProduct(p); 

			p = new GoogleProductTemplate(); 
			p.SKU = IAP3;
			AndroidInAppPurchaseManager.Client.AddProduct(p); 

			p = new GoogleProductTemplate(); 
			p.SKU = IAP4;
			AndroidInAppPurchaseManager.Client.AddProduct(p); 

			p = new GoogleProductTemplate(); 
			p.SKU = IAP5;
			AndroidInAppPurchaseManager.Client.AddProduct(p); 

			//Connection to Service
			AndroidInAppPurchaseManager.Client.Connect();

		}
			
		/// <summary>
		/// Startup work that needs scene objects and the results of Start. The order matters: data
		/// loads before Resize, panels are hidden before onboarding may show one, and LoadSavedGame
		/// runs before CheckDeepReward and the music choice.
		/// </summary>
		void StartAfterStart() {
			foreach (Camera cam in Camera.allCameras) {
				if (cam.name.Equals("Main Camera")) {
					mainCamera = cam;
				} else if (cam.name.Equals("Overlay Camera")) {
					overlayCamera = cam;
				} else if (cam.name.Equals("Blur Camera")) {
					blurCamera = cam;
				}
			}

			_background = GameObject.Find("Background");
			_currentHintCountText = GameObject.Find("Current Hint Count");

			// Only tweens with the ids BG_Fade_OUT and BG_Fade_IN are kept; if either is missing,
			// a faded LoadPackgroundForPack call has no tween to use.
			DOTweenAnimation[] allTweens = _background.GetComponents<DOTweenAnimation>();
			foreach (DOTweenAnimation tweenAnimation in allTweens) {
				if (tweenAnimation.tween.id.Equals("BG_Fade_OUT")) {
					_bgFadeOutTween = tweenAnimation.tween;
				} else if (tweenAnimation.tween.id.Equals("BG_Fade_IN")) {
					_bgFadeInTween = tweenAnimation.tween;
				}
			}

			/*
			 * load the game data before things are initialized in Resize()
			 */
			LoadGameData();
			LoadDefinitions();

			// Resize scales the Main transform and places buttons, panels and instruction cards
			// for the current screen; multi-touch is then turned off so only one finger drives a
			// swipe.
			Resize();
			Input.multiTouchEnabled = false;

			// Every panel and overlay starts hidden; each is shown later by its own controller.
			Home.instance.gameObject.SetActive(false);
			PackSelect.instance.gameObject.SetActive(false);
			LevelSelect.instance.gameObject.SetActive(false);
			Instructions.instance.gameObject.SetActive(false);
			DictionaryView.instance.gameObject.SetActive(false);
			SettingsPanelPopup.instance.gameObject.SetActive(false);
			StorePanelPopup.instance.gameObject.SetActive(false);
			FreeHintsPanelPopup.instance.gameObject.SetActive(false);
			DictionaryLookupPanelPopup.instance.gameObject.SetActive(false);
			MenuPanelPopup.instance.gameObject.SetActive(false);
			DailyGiftPanelPopup.instance.gameObject.SetActive(false);
			JpReview.instance.gameObject.SetActive(false);
			JpMessage.instance.gameObject.SetActive(false);
			JpMessage.instance.guideHandObject.SetActive(false);

			// A brand new install (InitPrefs stores A7_ONBOARDING_STEP_EMPTY) gets the welcome
			// card right away, over the logo and with no entry animation.
			if (CryptoPlayerPrefs.GetInt("onBoardStep") == (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_EMPTY) {

				// new user showing first time welcome onboard message
				JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_UNRELATED_MESSAGE;
				JpMessage.instance.showLogo = true;
				JpMessage.instance.continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_FADE_TEXT_AND_SHOW_NEXT;
				JpMessage.instance.jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_COVER;
				JpMessage.instance.animateJPEntry = false;
				JpMessage.instance.animateText = false;
				JpMessage.instance.text1 = "Welcome to\nLetter Soup!";
				// Runs when the message is set up, to place and size the first line of text.
				JpMessage.instance.setupAction = () => {
					JpMessage.instance.text1CustomY = 1.5f;
					JpMessage.instance.text1CustomSize = 110;
				};
				// Dismissing the welcome card moves onboarding to step 1 and shows the next
				// message in the same panel.
				JpMessage.instance.nextAction = () => {
					JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_1;
					JpMessage.instance.ShowMessages();
				};
				// Draws the noodle opaque while the welcome card is on screen.
				Noodle noodle = GameObject.Find("Noodle").GetComponent<Noodle>();
				noodle.RenderOpaque();
				JpMessage.instance.Show();
			}

			// add static scenes
			CandyBase.instance.exitOnlyScenes.Add(Home.instance);

			// init previous stack of scenes traversed with home as the first
			CandyBase.instance.previousSceneStack.Push(Home.instance);
			// The scene stack and reveal direction stack are pushed in pairs, because Back pops
			// one of each; Home goes first as the bottom of both.
			CandyBase.instance.previousRevealDirectionStack.Push(CandySlideDirection.Left); // for sure home is revealed before ANY scenes!

			// set this for our initial state
			CandyBase.instance.currentScene = Game.instance;

			// LoadSavedGame must come before CheckDeepReward, because loading assigns
			// hintsRewardedNeededToBeDisplayed from prefs and would otherwise wipe out the deep
			// reward amount added to it.
			LoadSavedGame();
			CheckDeepReward();

			// INIT SOUNDS
			AudioSource bgSound = _background.GetComponent<AudioSource>();
			bgSound.Stop();
			bgSound.loop = true;
			// LevelSelect.currentPack has just been set by LoadSavedGame; the pack number is cast
			// to a cafe and mapped to a track. For pack 2 (Italian) this loads "Music/a7_msc3".
			bgSound.clip = Resources.Load<AudioClip>("Music/a7_msc" + ((int)MusicForPack((PACK_CAFES)LevelSelect.instance.currentPack)));
			bgSound.Play();

			// this will load the game data and resize the game scene
			Game.instance.InitAndShow();

			// Runs the cell setup a short delay later rather than in this frame.
			Invoke("DelayedStartup", 0.01f);

		}

		// Update is called once per frame
		public override void Update () {
			// The flag turns itself off before StartAfterStart, so that method cannot run twice
			// even if it takes several frames of follow-up work.
			base.Update();
			if (_mainStarted) {
				_mainStarted = false;
				StartAfterStart();
			}
		}

		/// <summary>
		/// Builds the pack and level selection cells after the scenes have been laid out.
		/// </summary>
		void DelayedStartup () {
			PackSelect.instance.SetupPackCells();
			LevelSelect.instance.SetupLevelCells();
		}

		/// <summary>
		/// Runs when the base class sets up fresh prefs: turns on all audio, puts progress at
		/// startPack and startLevel with startHints, and sets onboarding to the welcome step.
		/// </summary>
		protected override void InitPrefs() {
			base.InitPrefs();

			// user settings
			CryptoPlayerPrefs.SetInt("musicOn", 1);
			musicOn = true;
			CryptoPlayerPrefs.SetInt("soundEffectsOn", 1);
			soundEffectsOn = true;
			CryptoPlayerPrefs.SetInt("voiceEffectsOn", 1);
			voiceEffectsOn = true;

			// progress
			CryptoPlayerPrefs.SetString("gameCompletedBefore", "false");
			CryptoPlayerPrefs.SetInt("lastPack", startPack);
			CryptoPlayerPrefs.SetInt("lastLevel", startLevel);
			CryptoPlayerPrefs.SetInt("currentPack", startPack);
			CryptoPlayerPrefs.SetInt("currentLevel", startLevel);
			CryptoPlayerPrefs.SetInt("hintCount", startHints);
			CryptoPlayerPrefs.SetInt("hintsRewardedNeededToBeDisplayed", 0); // it's hints we haven't given up front after completing a sophistication milestone
			CryptoPlayerPrefs.SetInt("totalSophistication", 0);
			CryptoPlayerPrefs.SetString("gameState", "{}");
			CryptoPlayerPrefs.SetInt("reviewRopeShouldShow", 1);

			// deep local notifications for hints
			CryptoPlayerPrefs.SetInt("deepNotificationHintsAwarded", 0);
			CryptoPlayerPrefs.SetString("deepNotificationDate", string.Empty);


			// -1 marks that no notification is scheduled; CancelNotifications skips IDs with this
			// value.
			CryptoPlayerPrefs.SetInt("shallowNotificationID", -1);
			CryptoPlayerPrefs.SetInt("deepNotificationID", -1);

			// onboarding prefs
			CryptoPlayerPrefs.SetInt("onBoardStep", (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_EMPTY); // unrelated message
			CryptoPlayerPrefs.SetInt("worldTourOnBoardShown", 0);
			CryptoPlayerPrefs.SetInt("starsOnBoardShown", 0);
			CryptoPlayerPrefs.SetInt("dictionaryOnBoardShown", 0);
			CryptoPlayerPrefs.SetInt("tooCleverOnBoardShown", 0);
			CryptoPlayerPrefs.SetInt("voodooOnBoardShown", 0);
			CryptoPlayerPrefs.SetInt("voodooCompleteOnBoardShown", 0);
			CryptoPlayerPrefs.SetInt("terminalOnBoardShown", 0);


			CryptoPlayerPrefs.SetInt("dictionaryDisclaimerCount", 0);
			// Cooldown timestamps are backdated so the first interstitial (300 s gap), rewarded
			// video (600 s) and free hint button (1800 s) are allowed at once.
			CryptoPlayerPrefs.SetString("lastInterstitialTimeStamp", DateTime.UtcNow.AddSeconds(-300).ToString());
			CryptoPlayerPrefs.SetString("lastRewardedTimeStamp", DateTime.UtcNow.AddSeconds(-600).ToString());
			CryptoPlayerPrefs.SetString("lastFreeHintButtonConversionTimeStamp", DateTime.UtcNow.AddSeconds(-1800).ToString());
			// Fresh installs get the device-based level set directly, without the reload path that
			// Start uses for older installs.
			CryptoPlayerPrefs.SetString("levelsCountry", DetectDefaultLevelsForUserLocale());

			// hint reward system and login bonus
			CryptoPlayerPrefs.SetInt("loginRewardConsecutiveSingleHintDays", 0);
			CryptoPlayerPrefs.SetString("dateOfLastKeywordRedemption", DateTime.UtcNow.AddDays(-1).ToString());
			CryptoPlayerPrefs.SetInt("dailyNotificationsSet", 0);

			CryptoPlayerPrefs.Save();
			
		}

		/// <summary>
		/// Reads the country code of the default java.util.Locale, upper-cased and trimmed, and
		/// keeps "US" if the locale is null. Ireland is mapped to GB and New Zealand to AU; any
		/// other code is returned unchanged.
		/// </summary>
		string DetectDefaultLevelsForUserLocale() {
			string defaultLevels = "US";
			// Both Java handles sit in using blocks, so they are disposed even if a call throws.
			using (AndroidJavaClass cls = new AndroidJavaClass("java.util.Locale"))
			{
				if (cls != null) {
					using (AndroidJavaObject locale = cls.CallStatic<AndroidJavaObject>("getDefault")) {
						if (locale != null) {
							defaultLevels = locale.Call<string>("getCountry").ToUpper().Trim(); // "US", "GB", etc...
							CandyBase.DebugLog("Android Locale Country: " + defaultLevels);
							if (defaultLevels.Equals("IE")) {
								// Ireland users should have United Kingdom levels
								defaultLevels = "GB";
							} else if (defaultLevels.Equals("NZ")) {
								// New Zealand should have Australia levels (are both "English")
								defaultLevels = "AU";
							}
						}
					}
				}
			}
			CandyBase.DebugLog("Detected Levels Country: " + defaultLevels);
			return (defaultLevels);
		}

		/// <summary>
		/// After the base exit handling, any half-finished swipe in the game scene is cleared:
		/// touch state, the current word, bezier points and the drawn noodle.
		/// </summary>
		protected override void ExitingApp() {
			base.ExitingApp();

			// also clear the game word since if the ad is open when the app
			// is re-entered sometimes a noodle will remain (with no word)
			if (currentScene == Game.instance) {
				Game.instance.wasTouched = false;
				Game.instance.currentWord = string.Empty;
				Game.instance.ClearNoodleTouch();
				Game.instance.bezierPoints = new List<Vector3>();
				Noodle noodle = GameObject.Find("Noodle").GetComponent<Noodle>();
				noodle.Clear();
			}
		}
		/// <summary>
		/// The back button is ignored while a JP message or review overlay is open, or while
		/// onboarding has not reached A7_ONBOARDING_EMPTY.
		/// </summary>
		protected override void AndroidBackButton() {
			if (!JpMessage.instance.gameObject.activeSelf && !JpReview.instance.gameObject.activeSelf && CryptoPlayerPrefs.GetInt("onBoardStep") == (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_EMPTY) {
				base.AndroidBackButton();
			}
		}

		/// <summary>
		/// Grants the deep notification reward when the player returns after its scheduled time.
		/// The date is cleared on every call whatever the outcome, so each scheduled deep
		/// notification pays out at most once.
		/// </summary>
		public void CheckDeepReward() {
			CandyBase.DebugLog("Notification Time is: " + CryptoPlayerPrefs.GetString("deepNotificationDate"));
			// An empty date means none is pending; the stored value comes from DateTime.ToString,
			// and DateTime.Parse reads it back with the current culture.
			if (CryptoPlayerPrefs.GetString("deepNotificationDate").Length > 0 && DateTime.UtcNow > DateTime.Parse(CryptoPlayerPrefs.GetString("deepNotificationDate"))) {
				CandyBase.DebugLog("Deep Notification and will reward hints!");
				CandyBase.LogFlurryEvent("Hints Rewarded - Deep Local Notification");
				CryptoPlayerPrefs.SetInt("deepNotificationHintsAwarded", CryptoPlayerPrefs.GetInt("deepNotificationHintsAwarded") + hintsRewardedForDeepNotification);
				// The running total feeds the cap that LocalNotificationDeepString checks, while
				// the pending display count lets Game show the hints later; PendingPlusOne only
				// runs when the game scene is current.
				hintsRewardedNeededToBeDisplayed += hintsRewardedForDeepNotification;
				if (currentScene == Game.instance) {
					Game.instance.PendingPlusOne();
				}
			}
			CryptoPlayerPrefs.SetString("deepNotificationDate", string.Empty);
			CryptoPlayerPrefs.Save();
		}
		

		/// <summary>
		/// Schedules a shallow reminder (a word from the current level) and a deep reminder (free
		/// hints), and keeps their IDs so CancelNotifications can remove them. Either one is
		/// skipped when its text is empty.
		/// </summary>
		protected override void UpdateNotifications() {
			base.UpdateNotifications();

			string shallowString = LocalNotificationShallowString();
			string deepString = LocalNotificationDeepString();

			// The shallow timing uses local clock hours, while the deep date is stored in UTC for
			// CheckDeepReward.
			int curHour = DateTime.Now.Hour;
			int curMinute = DateTime.Now.Minute;

			int shallowSeconds = 0;
			// Deep reminders fire 47 hours from now plus up to 2 random hours.
			int deepSeconds = 23*3600 + 24*3600 + UnityEngine.Random.Range(0, 7200);

			// Aims at about 7 pm local time. At 10:30: (19 - 10) × 3600 - 30 × 60 = 30600 s, which
			// lands at 19:00, plus up to an hour of random delay. From 16:00 to 18:59 it waits 3
			// to 4 hours; from 19:00 on, 23 to 25 hours.
			if (shallowString.Length > 0) {
				// show a shallow notification at 7pm
				if (curHour >= 16 && curHour < 19) {
					// 3 hours + random 0-1 hours
					shallowSeconds = 3*3600 + UnityEngine.Random.Range(0, 3600);
				} else if (curHour >= 19) {
					// 23 hours + random 0-2 hours
					shallowSeconds = 23*3600 + UnityEngine.Random.Range(0, 7200);
				} else {
					// its between 00 and 15 hours
					shallowSeconds = ((19 - curHour))*60*60 - (curMinute*60) + UnityEngine.Random.Range(0, 3600);
				}
				int shallowID = SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification("Letter Soup", shallowString, shallowSeconds);
				CryptoPlayerPrefs.SetInt("shallowNotificationID", shallowID);
			}

			if (deepString.Length > 0) {
				int deepID = SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification("Letter Soup", deepString, deepSeconds);
				// The UTC fire time is saved so CheckDeepReward can tell on return whether it has
				// passed.
				CryptoPlayerPrefs.SetString("deepNotificationDate", DateTime.UtcNow.AddSeconds(deepSeconds).ToString());
				CryptoPlayerPrefs.SetInt("deepNotificationID", deepID);
			}

			// login day rewards notifications
			if (CryptoPlayerPrefs.GetInt("dailyNotificationsSet") == 0 && IsUserEligibleForLoginReward()) {
				// The daily gift set is scheduled only once per install, guarded by
				// dailyNotificationsSet, and only while IsUserEligibleForLoginReward returns true.
				SetDailyNotifications();
				CryptoPlayerPrefs.SetInt("dailyNotificationsSet", 1);
			}

			CryptoPlayerPrefs.Save();

			CandyBase.DebugLog("Shallow notification in " + shallowSeconds + " seconds will be: \n" + shallowString + "\n");
			CandyBase.DebugLog("Deep notification in " + deepSeconds + " seconds will be: \n" + deepString + "\n");
		}

		/// <summary>
		/// Schedules 20 daily gift reminders, the i-th on a fixed day offset (0, 1, 2, 3, 4, 7, ...
		/// 46), each with a random title emoji and a body cycling through five lines by i % 5.
		/// </summary>
		void SetDailyNotifications() {
			int maxDailyNotifications = 20; // the max notifications to be scheduled at initial login
			for (int i = 0; i < maxDailyNotifications; i++) {

				// need to choose the day we want this notification to be scheduled
				int whichDay = 1000;
				// The loop runs i from 0 to 19, so only the cases up to 19 are used.
				switch (i) {
				case 0: 
					whichDay = 0; // day one (day of first login)
					break;
				case 1: 
					whichDay = 1; // day two (day after first login)
					break;
				case 2: 
					whichDay = 2;
					break;
				case 3: 
					whichDay = 3;
					break;
				case 4: 
					whichDay = 4;
					break;
				case 5: 
					whichDay = 7;
					break;
				case 6: 
					whichDay = 8;
					break;
				case 7: 
					whichDay = 9;
					break;
				case 8: 
					whichDay = 12;
					break;
				case 9: 
					whichDay = 14;
					break;
				case 10: 
					whichDay = 16;
					break;
				case 11: 
					whichDay = 18;
					break;
				case 12: 
					whichDay = 21;
					break;
				case 13: 
					whichDay = 24;
					break;
				case 14: 
					whichDay = 27;
					break;
				case 15: 
					whichDay = 30;
					break;
				case 16: 
					whichDay = 33;
					break;
				case 17: 
					whichDay = 37;
					break;
				case 18: 
					whichDay = 41;
					break;
				case 19: 
					whichDay = 46;
					break;
				case 20: 
					whichDay = 51;
					break;
				default: 
					if (i > 20) {
						whichDay = 51 + 5 * ((i - 20));
					}
					break;
				}

				// we are setting across days using seconds, so we need to have a time during the day
				// that is not in the middle of the night
				int fireDifferenceBasedOnClock = 0;
				DateTime now = DateTime.Now;
				// Picks a base delay so reminders avoid night hours. From 09:00 to 22:59 it is
				// exactly 24 h. Before 09:00 it is 7 pm the next day; at 03:00 that is (24 + 16) ×
				// 3600. At 23:00 it is (19 + 1) × 3600 = 20 h, which is also 7 pm the next day.
				if (now.Hour >= 9 && now.Hour < 23) {
					// exactly 24 hours from now
					fireDifferenceBasedOnClock = 24*3600;
				} else if (now.Hour < 19) {
					// 7pm on the next day
					fireDifferenceBasedOnClock = (24 + (19 - now.Hour))*3600;
				} else {
					// 7pm on the day after
					fireDifferenceBasedOnClock = (19 + (24 - now.Hour))*3600;
				}

				// Adds whole days on top of the base delay. For whichDay 7 at 14:00, 86400 + 7 ×
				// 86400 = 691200 s.
				int fireDifference = fireDifferenceBasedOnClock + (whichDay*86400); // seconds difference from now to next notification

				// message titles
				string messageTitle = " Daily Gift";
				// Range(0, 5) gives 0 to 4; 0 and 4 both fall to the default emoji, so that one
				// appears about twice as often as each of the others.
				int rndTitle = UnityEngine.Random.Range(0, 5);
				switch (rndTitle) {
				case 1:
					messageTitle = (Char.ConvertFromUtf32(0x23F0)) + " " + messageTitle;
					break;
				case 2:
					messageTitle = (Char.ConvertFromUtf32(0x1F389)) + " " + messageTitle;
					break;
				case 3:
					messageTitle = (Char.ConvertFromUtf32(0x1F64C)) + " " + messageTitle;
					break;
				default:
					messageTitle = (Char.ConvertFromUtf32(0x1F381)) + " " + messageTitle;
					break;
				}

				// we can have as many message slogans as we want, and we can add emoticons
				string messageBody = string.Empty;
				// Bodies cycle in order with i, so reminders 0, 5, 10 and 15 share the first line.
				switch (i % 5) {
				case 0:
					messageBody = "Your gift today is fresh out of the kitchen!";
					break;
				case 1:
					messageBody = "Come & get today's gift while it's still hot!";
					break;
				case 2:
					messageBody = "Open today to get your soup-er daily gift before it disappears!";
					break;
				case 3:
					messageBody = "Come get today's gift, compliments of the chef...";
					break;
				case 4:
					messageBody = "Soup's on! Come and get today's gift!";
					break;
				}

				// The returned IDs are not kept, so CancelNotifications, which only knows the
				// shallow and deep IDs, does not cancel these.
				SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(messageTitle, messageBody, fireDifference);
				CandyBase.DebugLog("Daily notification in " + fireDifference + " seconds will be: \n" + messageTitle + " - " + messageBody + "\n");
			}
		}

		/// <summary>
		/// Cancels the two tracked reminders if their stored IDs are valid, then resets both IDs to
		/// -1 and saves so a second call does nothing.
		/// </summary>
		protected override void CancelNotifications() {
			CandyBase.DebugLog("CANCELLING NOTIFICATIONS ONE BY ONE!!");
			int shallowID = CryptoPlayerPrefs.GetInt("shallowNotificationID");
			int deepID = CryptoPlayerPrefs.GetInt("deepNotificationID");

			// GetInt is read before the key check, so a missing key is skipped here by HasKey
			// rather than by the -1 test.
			if (CryptoPlayerPrefs.HasKey("shallowNotificationID") && shallowID != -1) {
				CandyBase.DebugLog("CANCELLING SHALLOW: " + shallowID);
				SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(shallowID, true);
			}
			if (CryptoPlayerPrefs.HasKey("deepNotificationID") && deepID != -1) {
				CandyBase.DebugLog("CANCELLING DEEP: " + deepID);
				SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(deepID, true);
			}

			CryptoPlayerPrefs.SetInt("shallowNotificationID", -1);
			CryptoPlayerPrefs.SetInt("deepNotificationID", -1);
			CryptoPlayerPrefs.Save();
		}
		
		/// <summary>
		/// Returns empty when Game has no shallow word, which suppresses the shallow reminder.
		/// Otherwise it picks one of five templates using minutes in app modulo 5, with the word
		/// upper-cased.
		/// </summary>
		string LocalNotificationShallowString() {
			string result = string.Empty;

			if (Game.instance.shallowNotificationWord.Length > 0) {
				switch (CandyBase.UserMinutesInApp() % 5) {
				case 0:
					result = "Here's a clue! A word you haven't found on this level is '" + Game.instance.shallowNotificationWord.ToUpper() + "'!";
					break;
				case 1:
					result = "Need a helping hand? The word '" + Game.instance.shallowNotificationWord.ToUpper() + "' may or may not be in your soup!";
					break;
				case 2:
					result = "'" + Game.instance.shallowNotificationWord.ToUpper() + "' would be a soup-er word to find in your soup, wouldn't it?";
					break;
				case 3:
					result = "\"" + Game.instance.shallowNotificationWord.ToUpper() + "\"";
					break;
				case 4:
					result = "Gazing into your crystal ball may reveal the word: " + Game.instance.shallowNotificationWord.ToUpper() + "!";
					break;
				}
			}
			
			return(result);
		}
		
		/// <summary>
		/// Offers the deep reward only while the hints awarded so far are below
		/// maxTotalHintsFromDeepNotification. With a cap of 9 and 3 per award, offers stop after
		/// the third award, when the total reaches 9.
		/// </summary>
		string LocalNotificationDeepString() {
			string result = string.Empty;
			
			if (CryptoPlayerPrefs.GetInt("deepNotificationHintsAwarded") < Main.MainInstance().maxTotalHintsFromDeepNotification) {
				result = "Open now to claim " + Main.MainInstance().hintsRewardedForDeepNotification.ToString() + " free hints!";
			}
			return(result);
		}

		/// <summary>
		/// Instance wrappers that pass straight through to the static CandyBase interaction lock.
		/// </summary>
		public void BlockInteraction() {
			CandyBase.BlockInteraction();
		}
		
		public void UnblockInteraction() {
			CandyBase.UnblockInteraction();
		}

		/// <summary>
		/// Any GUI touch also cancels a swipe that is in progress on the board.
		/// </summary>
		public override void TouchDownOnGUI() {
			base.TouchDownOnGUI();
			Game.instance.ClearNoodleTouch();
		}

		/// <summary>
		/// Ignored while interaction is blocked. Otherwise it plays the first child AudioSource
		/// named "Back Button" when sound effects are on and slides back to the previous scene.
		/// </summary>
		public void Back() {
			if (CandyBase.IsInteractionBlocked()) return;
			if (soundEffectsOn) {
				foreach (AudioSource audioSource in GetComponentsInChildren<AudioSource>()) {
					if (audioSource.name.Equals("Back Button")) {
						audioSource.Play();
						break;
					}
				}
			}

			// The direction a scene was revealed with is reversed to hide it. A scene that came in
			// from the right now leaves to the left, and the previous scene enters from that same
			// side.
			CandySlideDirection revealDirection = CandyBase.instance.previousRevealDirectionStack.Pop();

			// bubbleRevealDirection is a bit opposite: if we are first revealed from offscreen right we need to hide off screen left
			CandySlideDirection bubbleRevealDirection;
			if (revealDirection == CandySlideDirection.Right) {
				bubbleRevealDirection = CandySlideDirection.Left;
			} else if (revealDirection == CandySlideDirection.Left) {
				bubbleRevealDirection = CandySlideDirection.Right;
			} else if (revealDirection == CandySlideDirection.Up) {
				bubbleRevealDirection = CandySlideDirection.Down;
			} else {
				bubbleRevealDirection = CandySlideDirection.Up;
			}

			currentScene.SlideOut(bubbleRevealDirection);
			// Both stacks are popped on every Back, which keeps them the same depth; popping an
			// empty stack throws InvalidOperationException.
			previousSceneStack.Pop().SlideIn(bubbleRevealDirection);
		}
	
		/// <summary>
		/// Parses the level text into _packLevels, picking the US data when levelsCountry is "US"
		/// and the other set for any other value.
		/// </summary>
		void LoadGameData() {

			// On the first run after the country was set to non-US in Start, control goes through
			// ReloadLevelsAndReset, which saves the country, calls back into this method with the
			// flag now cleared, and empties gameState.
			if (_updaterMovedToNonUSLevels) {
				_updaterMovedToNonUSLevels = false;
				ReloadLevelsAndReset(CryptoPlayerPrefs.GetString("levelsCountry"));
				return;
			}

			_packLevels = new Dictionary<int, Dictionary<int, Dictionary<String, System.Object>>>();
			string[] entries;

			// Read in all level data from the levelsCSV file
			// Format of each entry looks like (while skipping the comma):
			// [Pack#,LevelNum,Chars,Theme(,Solution)+]
			// where Chars is a set of characters that make up the game board
			// and Solution(s) is/are all of the possible answers to the given level
			// ex. [1,1,VCIO,Space,VISIO,VIOL,COIL,EVIL]
			string CSVfile = string.Empty;

			// alphaOne is used only for "US"; every other country code, including GB and AU, reads
			// alphaTwo.
			if (CryptoPlayerPrefs.GetString("levelsCountry").Equals("US")) {
				CandyBase.DebugLog("***~~~~~~~~~ *** LOADING US LEVELS");
				CSVfile = GamerAccess.instance.alphaOne;
			} else {
				CandyBase.DebugLog("***~~~~~~~~~ *** LOADING GB LEVELS");
				CSVfile = GamerAccess.instance.alphaTwo;
			}
			// Splitting on both CR and LF with empty entries removed handles either line ending
			// and skips blank lines, so the entry count equals the level count.
			entries = CSVfile.Split(new char[] {'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
			_totalGameLevels = entries.Length;
			foreach (string entry in entries) {
				// Empty fields are dropped, so doubled commas do not create empty solutions. An
				// entry with fewer than four fields throws when indexed, and a non-numeric pack or
				// level throws from int.Parse.
				string [] sides = entry.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
				Dictionary<String, System.Object> info = new Dictionary<String, System.Object>();
				info["pack"] = sides[0];
				info["level"] = sides[1];
				string chars = sides[2];
				string[] letterArray = new string[chars.Length];
				for (int i=0; i<chars.Length; i++) {
					letterArray[i] = chars.Substring(i, 1);
				}
				info["chars"] = letterArray;
				info["theme"] = sides[3];
				// Everything after the theme is a solution. For
				// "1,1,VCIO,Space,VISIO,VIOL,COIL,EVIL" the chars are V, C, I, O, the theme is
				// Space, and four solutions follow.
				string[] solutions = new string[(sides.Length - 4)];
				for (int j=4; j < sides.Length; j++) {
					solutions[j-4] = sides[j];
				}
				info["solutions"] = solutions;
				// A repeated pack and level pair overwrites the earlier entry silently, while
				// _totalGameLevels still counts both lines.
				int packKey = int.Parse(sides[0]);
				int levelKey = int.Parse(sides[1]);
				if (!_packLevels.ContainsKey(packKey)) {
					_packLevels[packKey] = new Dictionary<int, Dictionary<String, System.Object>>();
				}
				_packLevels[packKey][levelKey] = info;
			}
		}
	
		/// <summary>
		/// Restores settings, position, hints and game state from prefs. Assigning through the
		/// properties also refreshes the Home texts and the hint badge.
		/// </summary>
		void LoadSavedGame() {

			// preference settings
			musicOn = CryptoPlayerPrefs.GetInt("musicOn") == 1;
			AudioSource music = _background.GetComponent<AudioSource>();
			if (musicOn) {
				music.volume = 0.75f;
			} else {
				music.volume = 0.0f;
			}

			soundEffectsOn = CryptoPlayerPrefs.GetInt("soundEffectsOn") == 1;
			voiceEffectsOn = CryptoPlayerPrefs.GetInt("voiceEffectsOn") == 1;

			// make sure pack/level is within bounds else back up to the saved lastPack/lastLevel
			int pack = CryptoPlayerPrefs.GetInt("currentPack");
			int level = CryptoPlayerPrefs.GetInt("currentLevel");

			// A saved pack past the number of titled packs falls back to the saved lastPack and
			// lastLevel; the level is not checked on its own.
			if (pack > levelTitles.Length) {
				pack = CryptoPlayerPrefs.GetInt("lastPack");
				level = CryptoPlayerPrefs.GetInt("lastLevel");
			}

			LevelSelect.instance.currentPack = pack;
			Game.instance.currentLevel = level;

			// hintsRewardedNeededToBeDisplayed is assigned outright here, so any amount added to
			// it before this call is lost; StartAfterStart runs CheckDeepReward afterwards for
			// that reason.
			hintCount = CryptoPlayerPrefs.GetInt("hintCount");
			hintsRewardedNeededToBeDisplayed = CryptoPlayerPrefs.GetInt("hintsRewardedNeededToBeDisplayed");
			totalSophistication = CryptoPlayerPrefs.GetInt("totalSophistication");
			gameCompletedBefore = CryptoPlayerPrefs.GetString("gameCompletedBefore").Equals("true");			

			// The cast assumes the saved JSON is an object; InitPrefs seeds it with an empty
			// object.
			gameState = (JSONClass)JSON.Parse(CryptoPlayerPrefs.GetString("gameState"));
			CandyBase.DebugLog("LOADED GAME STATE: " + gameState.ToString());
		}
			
		/// <summary>
		/// Lays the scene out in world units taken from the main orthographic camera. The
		/// background is scaled to cover the screen, and boards, buttons, panels and instruction
		/// cards are sized and placed from that scale.
		/// </summary>
		void Resize() {
			SpriteRenderer spriteRenderer = _background.GetComponent<SpriteRenderer>();
			transform.localScale = new Vector3(1f, 1f, 1f);
			float spriteWidth = spriteRenderer.sprite.bounds.size.x;
			float spriteHeight = spriteRenderer.sprite.bounds.size.y;
			float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
			float worldScreenWidth = Screen.width * (worldScreenHeight / Screen.height);
			Vector3 newScale = new Vector3(1f, 1f, 1f);
			// Scale-to-cover: the sprite's short side is matched to the screen. With a 10 × 20
			// sprite, a 1080 × 1920 screen and orthographic size 5, the world width is 5.625; the
			// sprite is narrower (0.5 < 0.5625), so the scale is 5.625 / 10 = 0.5625 and the
			// height of 11.25 overflows the 10-unit screen.
			if ((spriteWidth / spriteHeight) > ((float)Screen.width / (float)Screen.height)) {
				newScale.y = worldScreenHeight / spriteHeight;
				newScale.x = newScale.y;
			} else {
				newScale.x = worldScreenWidth / spriteWidth;
				newScale.y = newScale.x;
			}
			transform.localScale = newScale;

			// we need to rescale the blackboard based on these "new" values
			GameObject gameBlackboard = GameObject.Find("Game Blackboard");
			GameObject game = GameObject.Find("Game");
			SpriteRenderer boardSpriteRenderer = gameBlackboard.GetComponent<SpriteRenderer>();
			float boardSpriteWidth = boardSpriteRenderer.sprite.bounds.size.x;
			Vector3 boardRescaledVector = new Vector3(1f, 1f, 1f);

			// The blackboard's x scale cancels both the Main scale and the Game scale, so its
			// rendered width equals the full world screen width.
			boardRescaledVector.x = worldScreenWidth / (boardSpriteWidth * newScale.x * (game.transform.localScale.x));
			gameBlackboard.transform.localScale = boardRescaledVector;

			// Half the rendered board width, measured from the board's center to either edge.
			float blackboardWorldWidth = boardSpriteWidth * boardRescaledVector.x * newScale.x * (game.transform.localScale.x) / 2.0f;

			GameObject menuButton = GameObject.Find("Menu Button");
			// The menu and store buttons sit just past the left and right board edges, offset by
			// three quarters of their own half width; the back button later reuses the menu x.
			float menuButtonWorldXPos = gameBlackboard.transform.position.x - blackboardWorldWidth - (0.75f * menuButton.GetComponent<UnityEngine.UI.Image>().sprite.bounds.size.x * newScale.x / 2.0f);
			menuButton.transform.position = new Vector3(menuButtonWorldXPos, menuButton.transform.position.y, menuButton.transform.position.z);

			GameObject storeButton = GameObject.Find("Store Button");
			float storeButtonWorldXPos = gameBlackboard.transform.position.x + blackboardWorldWidth + (0.75f *  storeButton.GetComponent<UnityEngine.UI.Image>().sprite.bounds.size.x * newScale.x / 2.0f);
			storeButton.transform.position = new Vector3(storeButtonWorldXPos,  storeButton.transform.position.y,  storeButton.transform.position.z);

			GameObject hintsButton = GameObject.Find("Hint Button");
			// The hint and stir buttons sit a full half width past the edges; the free hint button
			// shares the hint button x so the two swap in place.
			float hintsButtonWorldXPos = gameBlackboard.transform.position.x - blackboardWorldWidth - (hintsButton.GetComponent<UnityEngine.UI.Image>().sprite.bounds.size.x * newScale.x) / 2.0f;
			hintsButton.transform.position = new Vector3(hintsButtonWorldXPos, hintsButton.transform.position.y, hintsButton.transform.position.z);

			GameObject freeHintsButton = GameObject.Find("Free Hint Button");
			freeHintsButton.transform.position = new Vector3(hintsButtonWorldXPos, freeHintsButton.transform.position.y, freeHintsButton.transform.position.z);

			GameObject stirButton = GameObject.Find("Stir Button");
			float stirButtonWorldXPos = gameBlackboard.transform.position.x + blackboardWorldWidth + (stirButton.GetComponent<UnityEngine.UI.Image>().sprite.bounds.size.x * newScale.x) / 2.0f;
			stirButton.transform.position = new Vector3(stirButtonWorldXPos, stirButton.transform.position.y, stirButton.transform.position.z);

			GameObject backButton = GameObject.Find("Back Button");
			backButton.transform.position = new Vector3(menuButtonWorldXPos, backButton.transform.position.y, backButton.transform.position.z);

			// rescaling the home screen board
			GameObject homeBoard = GameObject.Find("Home Blackboard");
			RectTransform homeBoardRect = (RectTransform)homeBoard.transform;
			// The home board takes 98% of the screen width in its own local units. Its height
			// keeps the same margin as the width: the full height minus the 2% taken from the
			// width.
			float newBoardWidth = worldScreenWidth / homeBoardRect.localScale.x * 0.98f;
			float newBoardHeight = worldScreenHeight / homeBoardRect.localScale.y - (worldScreenWidth / homeBoardRect.localScale.x - newBoardWidth);
			homeBoardRect.sizeDelta = new Vector2(newBoardWidth, newBoardHeight);

			GameObject homeCupButton = GameObject.Find("Home Settings Button");
			float homeCupButtonWorldXPos = 1.1f - (newBoardWidth * newScale.x * homeBoardRect.localScale.x) / 2.0f;
			homeCupButton.transform.position = new Vector3(homeCupButtonWorldXPos, homeCupButton.transform.position.y, homeCupButton.transform.position.z);

			GameObject versionAndCopyrightText = GameObject.Find("Home Version and Copyright");
			int currentYear = DateTime.Now.Year;
			versionAndCopyrightText.GetComponent<UnityEngine.UI.Text>().text = productName + " v" + versionString + " © " + currentYear + " Telvanex, LLC";

			GameObject packBoard = GameObject.Find("Pack Blackboard");
			RectTransform packBoardRect = (RectTransform)packBoard.transform;
			// Computed before the pack board is resized, so it compares the new width with the old
			// one.
			packCellScaleXFactor = newBoardWidth / packBoardRect.rect.width;
			// Removes the board's vertical offset from both the top and the bottom.
			float packBoardHeight = newBoardHeight - (Math.Abs(packBoardRect.localPosition.y) / packBoardRect.localScale.y) * 2.0f;
			packBoardRect.sizeDelta = new Vector2(newBoardWidth, packBoardHeight);
			GameObject packScrollView = GameObject.Find("Pack Scroll View");
			((RectTransform)packScrollView.transform).sizeDelta = new Vector2(newBoardWidth, packBoardHeight - 60.0f); // 60 is the great container height
			// The level scroll view copies the pack scroll view's size, and both controllers cache
			// the height for their cell layout.
			PackSelect.instance.scrollViewHeight = ((RectTransform)packScrollView.transform).sizeDelta.y;

			GameObject levelBoard = GameObject.Find("Level Blackboard");
			RectTransform levelBoardRect = (RectTransform)levelBoard.transform;
			levelBoardRect.sizeDelta = new Vector2(newBoardWidth, packBoardHeight);
			GameObject levelScrollView = GameObject.Find("Level Scroll View");
			((RectTransform)levelScrollView.transform).sizeDelta = ((RectTransform)packScrollView.transform).sizeDelta;
			LevelSelect.instance.scrollViewHeight = ((RectTransform)levelScrollView.transform).sizeDelta.y;

			/*
			 * OVERLAYS
			 */

			float overlayScale = 0.85f * newScale.x;

			// settings / store / menu
			GameObject settingsOverlay = GameObject.Find("Settings Panel");
			// The popup panels all share one uniform scale of 85% of the background scale.
			RectTransform settingsRectTransform = (RectTransform)settingsOverlay.transform;
			settingsRectTransform.localScale = new Vector3(overlayScale, overlayScale, overlayScale);
			GameObject storeOverlay = GameObject.Find("Store Panel");
			RectTransform storeRectTransform = (RectTransform)storeOverlay.transform;
			storeRectTransform.localScale = new Vector3(overlayScale, overlayScale, overlayScale);
			GameObject freeHintsOverlay = GameObject.Find("Free Hints Panel");
			RectTransform freeHintsRectTransform = (RectTransform)freeHintsOverlay.transform;
			freeHintsRectTransform.localScale = new Vector3(overlayScale, overlayScale, overlayScale);
			GameObject dictionaryLookupOverlay = GameObject.Find("Dictionary Lookup Panel");
			RectTransform dictionaryLookupRectTransform = (RectTransform)dictionaryLookupOverlay.transform;
			dictionaryLookupRectTransform.localScale = new Vector3(overlayScale, overlayScale, overlayScale);
			GameObject menuOverlay = GameObject.Find("Menu Panel");
			RectTransform menuRectTransform = (RectTransform)menuOverlay.transform;
			menuRectTransform.localScale = new Vector3(overlayScale, overlayScale, overlayScale);
			GameObject dailyGiftOverlay = GameObject.Find("Daily Gift Panel");
			RectTransform dailyGiftRectTransform = (RectTransform)dailyGiftOverlay.transform;
			dailyGiftRectTransform.localScale = new Vector3(overlayScale, overlayScale, overlayScale);

			// instructions & dictionary overlay
			GameObject instructionsBGImage = GameObject.Find("Instructions BG Image");
			RectTransform instructionsBGImageRectTransform = (RectTransform)instructionsBGImage.transform;
			// The instructions and dictionary frames fill the screen; the previous size is kept so
			// the close button and scroll view can be moved in proportion.
			float newOverlayFrameWidth = worldScreenWidth / instructionsBGImageRectTransform.localScale.x;
			float newOverlayFrameHeight = worldScreenHeight / instructionsBGImageRectTransform.localScale.y;
			float prevOverlayFrameWidth = instructionsBGImageRectTransform.sizeDelta.x;
			float prevOverlayFrameHeight = instructionsBGImageRectTransform.sizeDelta.y;
			instructionsBGImageRectTransform.sizeDelta = new Vector2(newOverlayFrameWidth, newOverlayFrameHeight);

			GameObject instructionsFrame = GameObject.Find("Instructions Frame");
			RectTransform instructionsFrameRectTransform = (RectTransform)instructionsFrame.transform;
			instructionsFrameRectTransform.sizeDelta = new Vector2(newOverlayFrameWidth - 25.0f, newOverlayFrameHeight - 25.0f);

			GameObject instructionsCloseButton = GameObject.Find("Instructions Close Button");
			RectTransform instructionsCloseRectTransform = (RectTransform)instructionsCloseButton.transform;
			// Moves the close button by half the change in size, which keeps it at the same
			// distance from the top right corner.
			float iClosePosX = instructionsCloseRectTransform.localPosition.x + (prevOverlayFrameWidth - newOverlayFrameWidth) / 2.0f;
			float iClosePosY = instructionsCloseRectTransform.localPosition.y + (newOverlayFrameHeight - prevOverlayFrameHeight) / 2.0f;
			instructionsCloseRectTransform.localPosition = new Vector3(iClosePosX, iClosePosY, instructionsCloseRectTransform.localPosition.z);

			GameObject instructionsScroll = GameObject.Find("Instructions Scroll View");
			RectTransform instructionsScrollRectTransform = (RectTransform)instructionsScroll.transform;
			float newScrollViewWidth = instructionsFrameRectTransform.sizeDelta.x - 14f;
			// The scroll view keeps its former share of the frame height, and its width is the
			// inner frame less a 14-unit margin.
			float newScrollViewHeight = newOverlayFrameHeight * (instructionsScrollRectTransform.sizeDelta.y / prevOverlayFrameHeight);
			instructionsScrollRectTransform.sizeDelta = new Vector2(newScrollViewWidth, newScrollViewHeight);

			int totalInstructionsCards = 5;

			GameObject instructionsContent = GameObject.Find("Instructions Content");
			Instructions instructionsController = GameObject.Find("Instructions").GetComponent<Instructions>();
			instructionsController.totalCards = totalInstructionsCards;
			RectTransform instructionsContentRectTransform = (RectTransform)instructionsContent.transform;
			// The content strip holds five cards side by side, each as wide as the viewport.
			instructionsContentRectTransform.sizeDelta = new Vector2(totalInstructionsCards * newScrollViewWidth, instructionsContentRectTransform.sizeDelta.y);

			GameObject welcomeInstructionCard = GameObject.Find("Instructions Welcome Card");
			// Each card's children must be rescaled before the card's own size is changed, because
			// the ratio is read from the card's current size.
			InstructionsTextResizing(welcomeInstructionCard, instructionsScrollRectTransform.sizeDelta);
			RectTransform welcomeInstructionCardRectTransform = (RectTransform)welcomeInstructionCard.transform;
			welcomeInstructionCardRectTransform.sizeDelta = instructionsScrollRectTransform.sizeDelta;
			// Card centers sit at 0.5, 1.5, ... 4.5 viewport widths, so each card fills one page
			// of the strip.
			welcomeInstructionCardRectTransform.localPosition = new Vector3(0.5f * newScrollViewWidth, welcomeInstructionCardRectTransform.localPosition.y, welcomeInstructionCardRectTransform.localPosition.z);

			GameObject swipeInstructionCard = GameObject.Find("Instructions Swipe Card");
			InstructionsTextResizing(swipeInstructionCard, instructionsScrollRectTransform.sizeDelta);
			RectTransform swipeInstructionCardRectTransform = (RectTransform)swipeInstructionCard.transform;
			swipeInstructionCardRectTransform.sizeDelta = instructionsScrollRectTransform.sizeDelta;
			swipeInstructionCardRectTransform.localPosition = new Vector3(1.5f * newScrollViewWidth, swipeInstructionCardRectTransform.localPosition.y, swipeInstructionCardRectTransform.localPosition.z);

			GameObject findInstructionCard = GameObject.Find("Instructions Find Card");
			InstructionsTextResizing(findInstructionCard, instructionsScrollRectTransform.sizeDelta);
			RectTransform findInstructionCardRectTransform = (RectTransform)findInstructionCard.transform;
			findInstructionCardRectTransform.sizeDelta = instructionsScrollRectTransform.sizeDelta;
			findInstructionCardRectTransform.localPosition = new Vector3(2.5f * newScrollViewWidth, findInstructionCardRectTransform.localPosition.y, findInstructionCardRectTransform.localPosition.z);

			GameObject dictionaryInstructionCard = GameObject.Find("Instructions Dictionary Card");
			InstructionsTextResizing(dictionaryInstructionCard, instructionsScrollRectTransform.sizeDelta);
			RectTransform dictionaryInstructionCardRectTransform = (RectTransform)dictionaryInstructionCard.transform;
			dictionaryInstructionCardRectTransform.sizeDelta = instructionsScrollRectTransform.sizeDelta;
			dictionaryInstructionCardRectTransform.localPosition = new Vector3(3.5f * newScrollViewWidth, dictionaryInstructionCardRectTransform.localPosition.y, dictionaryInstructionCardRectTransform.localPosition.z);

			GameObject easyInstructionCard = GameObject.Find("Instructions Easy Card");
			InstructionsTextResizing(easyInstructionCard, instructionsScrollRectTransform.sizeDelta);
			RectTransform easyInstructionCardRectTransform = (RectTransform)easyInstructionCard.transform;
			easyInstructionCardRectTransform.sizeDelta = instructionsScrollRectTransform.sizeDelta;
			easyInstructionCardRectTransform.localPosition = new Vector3(4.5f * newScrollViewWidth, easyInstructionCardRectTransform.localPosition.y, easyInstructionCardRectTransform.localPosition.z);

			GameObject dictionaryBGImage = GameObject.Find("Dictionary BG Image");
			RectTransform dictionaryBGImageRectTransform = (RectTransform)dictionaryBGImage.transform;
			// The ratio is taken before the background is resized, and it later scales the
			// definition scroll width to match.
			float dictionaryRatio = newOverlayFrameWidth / dictionaryBGImageRectTransform.sizeDelta.x;
			dictionaryBGImageRectTransform.sizeDelta = new Vector2(newOverlayFrameWidth, newOverlayFrameHeight);

			GameObject dictionaryFrame = GameObject.Find("Dictionary Frame");
			RectTransform dictionaryFrameRectTransform = (RectTransform)dictionaryFrame.transform;
			dictionaryFrameRectTransform.sizeDelta = new Vector2(newOverlayFrameWidth - 25.0f, newOverlayFrameHeight - 25.0f);

			GameObject dictionaryCloseButton = GameObject.Find("Dictionary Close Button");
			RectTransform dictionaryCloseRectTransform = (RectTransform)dictionaryCloseButton.transform;
			// The dictionary close button reuses the position computed for the instructions close
			// button, since both frames share the same size.
			dictionaryCloseRectTransform.localPosition = new Vector3(iClosePosX, iClosePosY, instructionsCloseRectTransform.localPosition.z);

			GameObject dictionaryDefinitionScroll = GameObject.Find("Dictionary Definition Scroll");
			RectTransform dictionaryDefinitionScrollRectTransform = (RectTransform)dictionaryDefinitionScroll.transform;
			float newDictionaryScrollViewWidth = dictionaryDefinitionScrollRectTransform.sizeDelta.x * dictionaryRatio;
			dictionaryDefinitionScrollRectTransform.sizeDelta = new Vector2(newDictionaryScrollViewWidth, dictionaryDefinitionScrollRectTransform.sizeDelta.y);

			GameObject jpReviewBoardImage = GameObject.Find("JP Review Board");
			RectTransform jpReviewBoardImageRectTransform = (RectTransform)jpReviewBoardImage.transform;
			// The review board uses the same 98% width rule as the home board, keeping its height.
			float newReviewBoardWidth = worldScreenWidth / homeBoardRect.localScale.x * 0.98f;
			jpReviewBoardImageRectTransform.sizeDelta = new Vector2(newReviewBoardWidth, jpReviewBoardImageRectTransform.sizeDelta.y);

		}

		/// <summary>
		/// Scales every Text and Image under the card by the ratio of the new card size to the
		/// card's current size. Positions and sizes scale on both axes, and font size follows the
		/// width ratio, rounded. A card 400 wide going to 600 gives ratio 1.5, so a 40-point font
		/// becomes 60.
		/// </summary>
		void InstructionsTextResizing(GameObject cardObject, Vector2 newCardSize) {
			float ratioWidth = newCardSize.x / (cardObject.GetComponent<RectTransform>().sizeDelta.x);
			float ratioHeight = newCardSize.y / (((RectTransform)cardObject.transform).sizeDelta.y);
			foreach (UnityEngine.UI.Text text in cardObject.GetComponentsInChildren<UnityEngine.UI.Text>()) {
				RectTransform textTransform = (RectTransform)text.gameObject.transform;
				textTransform.sizeDelta = new Vector2(textTransform.sizeDelta.x * ratioWidth, textTransform.sizeDelta.y * ratioHeight);
				textTransform.localPosition = new Vector3(textTransform.localPosition.x * ratioWidth, textTransform.localPosition.y * ratioHeight, textTransform.localPosition.z);
				text.fontSize = Mathf.RoundToInt(text.fontSize * ratioWidth);		
			}
			foreach (UnityEngine.UI.Image image in cardObject.GetComponentsInChildren<UnityEngine.UI.Image>()) {
				RectTransform imageTransform = (RectTransform)image.gameObject.transform;
				imageTransform.sizeDelta = new Vector2(imageTransform.sizeDelta.x * ratioWidth, imageTransform.sizeDelta.y * ratioHeight);
				imageTransform.localPosition = new Vector3(imageTransform.localPosition.x * ratioWidth, imageTransform.localPosition.y * ratioHeight, imageTransform.localPosition.z);
			}
		}

		/// <summary>
		/// Switches the background sprite and music to the given pack's; with fade, the swap
		/// happens while the background is faded out.
		/// </summary>
		public void LoadPackgroundForPack(int pack, bool fade = true) {
			CandyBase.DebugLog("CHANGING PACKGROUND TO: " + pack);

			if (fade) {
				// The DOTween completion callback is replaced on each call, so only the latest
				// pack's swap runs when the fade-out ends; the fade-in restarts from inside that
				// callback.
				_bgFadeOutTween.OnComplete(new DG.Tweening.TweenCallback(() => {
					_background.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Packgrounds/a7_bg" + pack);
					AudioSource bgSound = _background.GetComponent<AudioSource>();
					bgSound.Stop();
					bgSound.loop = true;
					bgSound.clip = Resources.Load<AudioClip>("Music/a7_msc" + ((int)MusicForPack((PACK_CAFES)pack)));
					bgSound.Play();
					_bgFadeInTween.Restart(true);
					})
				);
				// Restarting from the beginning makes a second call during a fade start the
				// fade-out over.
				_bgFadeOutTween.Restart(true);
			} else {
				// do it ASAP
				_background.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Packgrounds/a7_bg" + pack);
				AudioSource bgSound = _background.GetComponent<AudioSource>();
				bgSound.Stop();
				bgSound.loop = true;
				bgSound.clip = Resources.Load<AudioClip>("Music/a7_msc" + ((int)MusicForPack((PACK_CAFES)pack)));
				bgSound.Play();
			}

		}

		/// <summary>
		/// Changes only the volume and leaves the clip playing, so turning music back on resumes
		/// where the track is; 0.75 is the same level LoadSavedGame uses.
		/// </summary>
		public void ToggleMusic(bool state) {
			AudioSource bgSound = _background.GetComponent<AudioSource>();
			if (state) {
				bgSound.volume = 0.75f;
			} else {
				bgSound.volume = 0.0f;
			}
		}

		/// <summary>
		/// Plays on this object's AudioSource with PlayOneShot, so overlapping effects do not cut
		/// each other off.
		/// </summary>
		public void PlaySoundEffect(AudioClip sound) {
			if (soundEffectsOn) {
				CandyBase.instance.GetComponent<AudioSource>().PlayOneShot(sound);
			}
		}
		public void PlayVoiceEffect(AudioClip voice) {
			if (voiceEffectsOn) {
			}
		}

		/// <summary>
		/// Returns the stored array itself; an unknown pack or level throws KeyNotFoundException.
		/// </summary>
		public string[] GetCharsForPackAndLevel(int pack, int level) {
			return (string[]) _packLevels[pack][level]["chars"];
		}

		/// <summary>
		/// Returns the level's theme keyword, or "0", meaning no keyword, when a dice roll fails. A
		/// theme stored as "0" is returned at once.
		/// </summary>
		public string GetKeywordForPackAndLevel(int pack, int level) {
			string kw = (string) _packLevels[pack][level]["theme"];

			if (kw.Equals("0")) return kw;

			int odds = 100;
			// The odds use the saved currentPack rather than the pack argument. Up to pack 4 the
			// odds stay 100, so the keyword is always kept. After that they drop with hint count:
			// under 10 hints 50, 10 to 19 hints 25, 20 to 29 hints 15, 30 or more 7.
			if (CryptoPlayerPrefs.GetInt("currentPack") > 4) {

				if (Main.MainInstance().hintCount >= 10 && Main.MainInstance().hintCount < 20) {
					odds = 25;
				} else if (Main.MainInstance().hintCount >= 20 && Main.MainInstance().hintCount < 30) {
					odds = 15;
				} else if (Main.MainInstance().hintCount >= 30) {
					odds = 7;
				} else {
					odds = 50;
				}

			}

			// Range(0, 100) + 1 gives 1 to 100, so the keyword is kept with exactly odds percent
			// chance. With 25 hints (odds 15), a roll of 15 keeps it and 16 drops it.
			int dice = UnityEngine.Random.Range(0, 100) + 1;

			DateTime lastDate = DateTime.Parse(CryptoPlayerPrefs.GetString("dateOfLastKeywordRedemption"));
			float dtHours = (float) (DateTime.UtcNow - lastDate).TotalHours;

			CandyBase.DebugLog(" ## ** %% do we have a datetime for last keyword redemption? " + CryptoPlayerPrefs.HasKey("dateOfLastKeywordRedemption"));
			CandyBase.DebugLog(" ## ** %% RAW date for last keyword redemption? " + CryptoPlayerPrefs.GetString("dateOfLastKeywordRedemption"));
			CandyBase.DebugLog(" ## ** %% date for last keyword redemption? " + lastDate);
			CandyBase.DebugLog(" ## ** %% Hours since last keyword redemption? " + dtHours);

			// With the flag set to true just below, the 24-hour value computed here does not
			// affect the result, and the dice alone decide.
			bool didNotRedeemWithinLast24 = (dtHours >= 24.0f);

			didNotRedeemWithinLast24 = true; // force keyword use!

			if (dice > odds || !didNotRedeemWithinLast24) {
				kw = "0";
				CandyBase.DebugLog("bypassing keyword! - diceRoll=" + dice + " probability=" + odds);
				CandyBase.LogFlurryEvent("Progress - Keyword Bypassed");
			} else {
				CandyBase.DebugLog("keeping keyword! - diceRoll=" + dice + " probability=" + odds);
			}

			return kw;
		}
		/// <summary>
		/// Returns the stored solutions array; callers share that array with this object.
		/// </summary>
		public string[] GetSolutionsForPackAndLevel(int pack, int level) {
			return (string[]) _packLevels[pack][level]["solutions"];
		}
		/// <summary>
		/// Pack count is the number of distinct pack keys found in the level data.
		/// </summary>
		public int TotalPacks() {
			return _packLevels.Count;
		}
		/// <summary>
		/// Returns 0 for packs past the count; pack keys are assumed to run from 1 with no gaps,
		/// since a missing key, or pack 0, throws from the indexer.
		/// </summary>
		public int TotalLevelsForPack(int pack) {
			if (pack > TotalPacks()) { return 0; }
			return _packLevels[pack].Count;
		}
		public int TotalLevelsForGame() {
			return _totalGameLevels;
		}
		/// <summary>
		/// Zero-based index of a level across the game. With 20 and 25 levels in packs 1 and 2,
		/// pack 3 level 4 gives 45 + 3 = 48.
		/// </summary>
		public int LevelsCountAtPackAndLevel(int pack, int level) {
			int count = 0;
			for (int i=1; i<pack; i++) {
				count += TotalLevelsForPack(i);
			}
			count += (level - 1); // level is a count number so reduce by 1 for a zero based index
			return count;
		}
		/// <summary>
		/// Integer division runs before rounding, so the result is truncated: 48 done of 500 gives
		/// 4800 / 500 = 9. Unlike the dial in totalSophistication, this counts the last pack in the
		/// total.
		/// </summary>
		public int percentComplete() {
			int packCompleted = LevelsCountAtPackAndLevel(CryptoPlayerPrefs.GetInt("currentPack"), CryptoPlayerPrefs.GetInt("currentLevel"));
			int levelsTotal = TotalLevelsForGame();
			int pc = 0;
			if (levelsTotal != 0) {
				pc = Mathf.RoundToInt(100 * packCompleted / levelsTotal);
			}
			return pc;
		}

		/// <summary>
		/// Packs 1, 2 to 3, 4 to 9, 10 to 19 and 20 to 32 give difficulty 1 to 5; any other number
		/// gives 0, which MaxLettersForDifficulty also maps to 0.
		/// </summary>
		public int DifficultyForPack(int pack) {
			int difficulty = 0;
			switch (pack) {
			case 1:
				difficulty = 1;
				break;
			case 2:
			case 3:
				difficulty = 2;
				break;
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
				difficulty = 3;
				break;
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
				difficulty = 4;
				break;
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32: 
				difficulty = 5;
				break;
			}
			return difficulty;
		}
		/// <summary>
		/// A pack of 20 levels at 2 points each offers 40 sophistication.
		/// </summary>
		public int TotalSophisticationAvailableForPack(int pack) {
			return SophisticationRewardedPerLevelInPack(pack) * TotalLevelsForPack(pack);
		}
		/// <summary>
		/// Sums the sophistication of every earlier pack, which is the total needed to have
		/// finished them all. Pack 1 needs 0.
		/// </summary>
		public int TotalSophisticationNeededForPack(int pack) {
			int total = 0;
			for (int i=1; i<pack; i++) { total += TotalSophisticationAvailableForPack(i); }
			return total;
		}
		/// <summary>
		/// Each level is worth 1 point in packs 1 and 2, 2 points in packs 3 to 13, and 3 points
		/// from pack 14 on.
		/// </summary>
		public int SophisticationRewardedPerLevelInPack(int pack) {
			int result = 1;
			if (pack >= 3 && pack <= 13) result = 2;
			if (pack > 13) result = 3;
			return result;
		}
		/// <summary>
		/// Difficulty 1 to 5 gives 3 to 7 letters; any other value gives 0.
		/// </summary>
		public int MaxLettersForDifficulty(int difficulty) {
			int letterCount = 0;
			switch (difficulty) {
			case 1:
				letterCount = 3;
				break;
			case 2:
				letterCount = 4;
				break;
			case 3:
				letterCount = 5;
				break;
			case 4:
				letterCount = 6;
				break;
			case 5:
				letterCount = 7;
				break;
			}
			return letterCount;
		}
		public int MaxLettersForPack(int pack) {
			return MaxLettersForDifficulty(DifficultyForPack(pack));
		}
		/// <summary>
		/// Cafes not listed, such as American, British, Australian and Jamaican, keep the English
		/// "Welcome".
		/// </summary>
		public string NativeWelcomeForPack(PACK_CAFES pack) {
			string welcome = "Welcome";
			switch (pack) {
			case PACK_CAFES.CAFE_ITALIAN:
				welcome = "Benvenuto"; // it
				break;
            case PACK_CAFES.CAFE_MEXICAN:
            case PACK_CAFES.CAFE_CUBAN:
            case PACK_CAFES.CAFE_SPANISH:
            case PACK_CAFES.CAFE_ARGENTINE:
            case PACK_CAFES.CAFE_PERUVIAN:
                welcome = "Bienvenido"; // es
				break;
			case PACK_CAFES.CAFE_CHINESE:
				welcome = "Huanyíng"; // zh
				break;
			case PACK_CAFES.CAFE_GREEK:
				welcome = "Kalosórisma"; // el
				break;
			case PACK_CAFES.CAFE_JAPANESE:
				welcome = "Yokoso"; // ja
				break;
            case PACK_CAFES.CAFE_CANADIAN:
            case PACK_CAFES.CAFE_FRENCH:
            case PACK_CAFES.CAFE_MOROCCAN:
            case PACK_CAFES.CAFE_VOODOO:
				welcome = "Bienvenue"; //fr
				break;
			case PACK_CAFES.CAFE_THAI:
				welcome = "Yindi txnrạb"; // th
				break;
			case PACK_CAFES.CAFE_GERMAN:
				welcome = "Willkommen"; // de
				break;
			case PACK_CAFES.CAFE_BRAZILIAN:
				welcome = "Bem vinda"; // pt
				break;
			case PACK_CAFES.CAFE_INDIAN:
				welcome = "Svaagat he"; // hi
				break;
			case PACK_CAFES.CAFE_LEBANESE:
				welcome = "'Ahlaan bik"; // ar
				break;
			case PACK_CAFES.CAFE_KOREAN:
				welcome = "Hwan-yeong"; // ko
				break;
			case PACK_CAFES.CAFE_VIETNAMESE:
				welcome = "Chào mùng"; // vi
				break;
			case PACK_CAFES.CAFE_TURKISH:
				welcome = "Karşılama"; // tr
				break;
			case PACK_CAFES.CAFE_MONGOLIAN:
				welcome = "Tavtai morilno uu"; // mn
				break;
			case PACK_CAFES.CAFE_PERSIAN:
				welcome = "Khosh Amadid"; // fa
				break;
			case PACK_CAFES.CAFE_INDONESIAN:
				welcome = "Menyambut"; // id
				break;
			case PACK_CAFES.CAFE_FILIPINO:
				welcome = "Maligayang pagdating"; // tl
				break;
			case PACK_CAFES.CAFE_AFGHAN:
				welcome = "Pakheyr"; // ps
				break;
			case PACK_CAFES.CAFE_ETHIOPIAN:
				welcome = "inikwani dehina met’ahi"; // am
				break;
			}
			return welcome;
		}
		/// <summary>
		/// Maps each cafe to one of four broth colors; red is also the fallback for any value not
		/// listed.
		/// </summary>
		public SOUP_COLORS SoupForPack(PACK_CAFES pack) {
			SOUP_COLORS soup = SOUP_COLORS.SOUP_RED;
			switch (pack) {
			case PACK_CAFES.CAFE_AMERICAN:
			case PACK_CAFES.CAFE_ITALIAN:
			case PACK_CAFES.CAFE_BRITISH:
			case PACK_CAFES.CAFE_AUSTRALIAN:
			case PACK_CAFES.CAFE_CANADIAN:
			case PACK_CAFES.CAFE_FRENCH:
            case PACK_CAFES.CAFE_SPANISH:
            case PACK_CAFES.CAFE_ARGENTINE:
            case PACK_CAFES.CAFE_LEBANESE:
			case PACK_CAFES.CAFE_TURKISH:
			case PACK_CAFES.CAFE_INDONESIAN:
			case PACK_CAFES.CAFE_MOROCCAN:
			case PACK_CAFES.CAFE_ETHIOPIAN:
			case PACK_CAFES.CAFE_TERMINAL:
				soup = SOUP_COLORS.SOUP_RED;
				break;
			case PACK_CAFES.CAFE_MEXICAN:
			case PACK_CAFES.CAFE_GREEK:
			case PACK_CAFES.CAFE_CUBAN:
			case PACK_CAFES.CAFE_GERMAN:
			case PACK_CAFES.CAFE_JAMAICAN:
			case PACK_CAFES.CAFE_INDIAN:
            case PACK_CAFES.CAFE_PERUVIAN:
			case PACK_CAFES.CAFE_VIETNAMESE:
			case PACK_CAFES.CAFE_MONGOLIAN:
			case PACK_CAFES.CAFE_AFGHAN:
				soup = SOUP_COLORS.SOUP_BROWN;
				break;
			case PACK_CAFES.CAFE_CHINESE:
			case PACK_CAFES.CAFE_JAPANESE:
			case PACK_CAFES.CAFE_THAI:
			case PACK_CAFES.CAFE_BRAZILIAN:
			case PACK_CAFES.CAFE_KOREAN:
			case PACK_CAFES.CAFE_PERSIAN:
			case PACK_CAFES.CAFE_FILIPINO:
				soup = SOUP_COLORS.SOUP_YELLOW;
				break;
			case PACK_CAFES.CAFE_VOODOO:
				soup = SOUP_COLORS.SOUP_GREEN;
				break;
			}
			return soup;
		}
		/// <summary>
		/// Maps cafes to music tracks; unlisted values get MUSIC_GENERAL, whose number 0 is also
		/// used in the resource path.
		/// </summary>
		public PACK_MUSIC MusicForPack(PACK_CAFES pack) {
			PACK_MUSIC music = PACK_MUSIC.MUSIC_GENERAL;
			switch (pack) {
			case PACK_CAFES.CAFE_AMERICAN:
			case PACK_CAFES.CAFE_CANADIAN:
			case PACK_CAFES.CAFE_FRENCH:
			case PACK_CAFES.CAFE_TERMINAL:
				music = PACK_MUSIC.MUSIC_GENERAL;
				break;
            case PACK_CAFES.CAFE_ITALIAN:
            case PACK_CAFES.CAFE_GREEK:
            case PACK_CAFES.CAFE_ARGENTINE:
				music = PACK_MUSIC.MUSIC_MEDITERRANEAN;
				break;
            case PACK_CAFES.CAFE_MEXICAN:
				music = PACK_MUSIC.MUSIC_MEXICAN;
				break;
			case PACK_CAFES.CAFE_CHINESE:
			case PACK_CAFES.CAFE_JAPANESE:
			case PACK_CAFES.CAFE_THAI:
			case PACK_CAFES.CAFE_KOREAN:
			case PACK_CAFES.CAFE_VIETNAMESE:
			case PACK_CAFES.CAFE_MONGOLIAN:
			case PACK_CAFES.CAFE_INDONESIAN:
				music = PACK_MUSIC.MUSIC_ASIAN;
				break;
			case PACK_CAFES.CAFE_BRITISH:
				music = PACK_MUSIC.MUSIC_BRITISH;
				break;
			case PACK_CAFES.CAFE_AUSTRALIAN:
				music = PACK_MUSIC.MUSIC_AUSTRALIAN;
				break;
            case PACK_CAFES.CAFE_CUBAN:
            case PACK_CAFES.CAFE_PERUVIAN:
            case PACK_CAFES.CAFE_FILIPINO:
				music = PACK_MUSIC.MUSIC_LATIN_1;
				break;
			case PACK_CAFES.CAFE_GERMAN:
				music = PACK_MUSIC.MUSIC_GERMAN;
				break;
            case PACK_CAFES.CAFE_SPANISH:
            case PACK_CAFES.CAFE_BRAZILIAN:
				music = PACK_MUSIC.MUSIC_LATIN_2;
				break;
			case PACK_CAFES.CAFE_JAMAICAN:
				music = PACK_MUSIC.MUSIC_JAMAICAN;
				break;
			case PACK_CAFES.CAFE_INDIAN:
				music = PACK_MUSIC.MUSIC_INDIAN;
				break;
			case PACK_CAFES.CAFE_LEBANESE:
			case PACK_CAFES.CAFE_TURKISH:
			case PACK_CAFES.CAFE_PERSIAN:
			case PACK_CAFES.CAFE_MOROCCAN:
			case PACK_CAFES.CAFE_AFGHAN:
				music = PACK_MUSIC.MUSIC_MIDDLE_EASTERN;
				break;
			case PACK_CAFES.CAFE_ETHIOPIAN:
				music = PACK_MUSIC.MUSIC_AFRICAN;
				break;
			case PACK_CAFES.CAFE_VOODOO:
				music = PACK_MUSIC.MUSIC_VOODOO;
				break;
			}
			return music;
		}

		/// <summary>
		/// Titles unlocked by total levels completed, in ascending order of threshold; both lookups
		/// below depend on that order.
		/// </summary>
		List<KeyValuePair<int, string>> PositionsForGameLevels() {
			List<KeyValuePair<int, string>> positions = new List<KeyValuePair<int, string>>();
			positions.Add(new KeyValuePair<int, string>(0, "Dishwasher"));
			positions.Add(new KeyValuePair<int, string>(15, "Busser"));
			positions.Add(new KeyValuePair<int, string>(28, "Valet"));
			positions.Add(new KeyValuePair<int, string>(48, "Cashier"));
			positions.Add(new KeyValuePair<int, string>(73, "Host"));
			positions.Add(new KeyValuePair<int, string>(98, "Food Runner"));
			positions.Add(new KeyValuePair<int, string>(123, "Server"));
			positions.Add(new KeyValuePair<int, string>(148, "Cocktail Server"));
			positions.Add(new KeyValuePair<int, string>(173, "Prep Cook"));
			positions.Add(new KeyValuePair<int, string>(198, "Line Cook"));
			positions.Add(new KeyValuePair<int, string>(223, "Short Order Cook"));
			positions.Add(new KeyValuePair<int, string>(248, "Apprentice Chef"));
			positions.Add(new KeyValuePair<int, string>(273, "Junior Chef"));
			positions.Add(new KeyValuePair<int, string>(298, "Chef Tournant"));
			positions.Add(new KeyValuePair<int, string>(323, "Chef Garde Manger"));
			positions.Add(new KeyValuePair<int, string>(348, "Bartender"));
			positions.Add(new KeyValuePair<int, string>(373, "Barista"));
			positions.Add(new KeyValuePair<int, string>(398, "Head Waiter"));
			positions.Add(new KeyValuePair<int, string>(423, "Expeditor"));
			positions.Add(new KeyValuePair<int, string>(460, "Assistant Manager"));
			positions.Add(new KeyValuePair<int, string>(510, "Junior Sous Chef"));
			positions.Add(new KeyValuePair<int, string>(560, "Saucier"));
			positions.Add(new KeyValuePair<int, string>(610, "Pastry Chef"));
			positions.Add(new KeyValuePair<int, string>(660, "Sommelier"));
			positions.Add(new KeyValuePair<int, string>(710, "Maître D'"));
			positions.Add(new KeyValuePair<int, string>(760, "Sous Chef"));
			positions.Add(new KeyValuePair<int, string>(810, "General Manager"));
			positions.Add(new KeyValuePair<int, string>(860, "Chef de Cuisine"));
			positions.Add(new KeyValuePair<int, string>(910, "Executive Chef"));
			positions.Add(new KeyValuePair<int, string>(968, "Restauranteur"));
			positions.Add(new KeyValuePair<int, string>(1050, "Proprietor"));
			positions.Add(new KeyValuePair<int, string>(1125, "Eatery Entrepreneur"));
			positions.Add(new KeyValuePair<int, string>(1175, "Bistro Baron"));
			positions.Add(new KeyValuePair<int, string>(1225, "Mess Hall Mogul"));
			positions.Add(new KeyValuePair<int, string>(1275, "Spoon Tycoon"));
			positions.Add(new KeyValuePair<int, string>(1475, "Cafe Magnate"));
			positions.Add(new KeyValuePair<int, string>(1975, "Soup Czar"));
			return positions;
		}
		/// <summary>
		/// Keeps the last title whose threshold is at or below the count and stops at the first
		/// higher one. 100 levels gives "Food Runner" (98); negative counts are raised to 0, giving
		/// "Dishwasher".
		/// </summary>
		public string PositionForGameLevelsCompleted(int level) {
			if (level < 0) { level = 0; }
			string result = string.Empty;
			foreach (KeyValuePair<int, string> position in PositionsForGameLevels()) {
				if (level >= position.Key) {
					result = position.Value;
				} else {
					break;
				}
			}
			return (result);
		}
		/// <summary>
		/// Distance to the first threshold above the current count. A count of 100 gives 123 - 100
		/// = 23. At 1975 or more no higher threshold exists, so the result is 1975 minus the count,
		/// which is zero or negative.
		/// </summary>
		public int GameLevelsUntilNextPosition(int pack, int level) {
			int count = LevelsCountAtPackAndLevel(pack, level);
			int result = 0;
			foreach (KeyValuePair<int, string> position in PositionsForGameLevels()) {
				result = position.Key;
				if (count < result) {
					break;
				}
			}
			return(result - count);
		}
		/// <summary>
		/// The arguments come level first, then pack. The text is rebuilt as the letters, theme and
		/// solutions, each followed by a comma: for the sample entry,
		/// "VCIO,Space,VISIO,VIOL,COIL,EVIL,".
		/// </summary>
		public string LevelDefinitionForLevelAndPack(int level, int pack) {
			Dictionary<String, System.Object> info = _packLevels[pack][level];
			string fullTextForLevel = string.Empty;
			foreach (string character in (string[])info["chars"]) {
				fullTextForLevel += character;
			}
			fullTextForLevel += ("," + info["theme"] + ",");
			string[] solutions = (string[])info["solutions"];
			foreach (string solution in solutions) {
				fullTextForLevel += (solution + ",");
			}
			return (fullTextForLevel);
		}


		/// <summary>
		/// A one-time setup handler: it unsubscribes itself first, and on success subscribes the
		/// product handler before asking for details so the reply cannot be missed.
		/// </summary>
		private static void OnBillingConnected(BillingResult result) {
			AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

			if (result.IsSuccess == true) {
				AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinished;
				AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
			}
			CandyBase.DebugLog("Connection Response: " + result.Response.ToString() + " " + result.Message);
			
		}

		/// <summary>
		/// Also one-time. On success it records prices, sends them to the store panel, consumes
		/// every owned product so OnProductConsumed grants it, and marks the store ready.
		/// </summary>
		private static void OnRetrieveProductsFinished(BillingResult result) {
			// REMOVE the callback subscription
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinished;
			
			if (result.IsSuccess == true) {
				CandyBase.DebugLog("Success! Billing init complete inventory contains: " + AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count + " products");
				_productInfoDict = new Dictionary<string, Dictionary<string, string>>();
				// Keys come from SKU, so a product returned twice simply overwrites its own entry.
				foreach(GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products) {
					CandyBase.DebugLog(p.Title);
					CandyBase.DebugLog(p.OriginalJson);
					_productInfoDict[p.SKU] = new Dictionary<string, string>();
					_productInfoDict[p.SKU]["price"] = "" + p.Price;
					_productInfoDict[p.SKU]["currency"] = "" + p.PriceCurrencyCode;
					_productInfoDict[p.SKU]["localizedPrice"] = p.LocalizedPrice;
				}

				// send store prices to store panel

				StorePanelPopup.instance.InitPrices(_productInfoDict);

				// Owned purchases are consumed on startup, which also grants hints for any
				// purchase whose consume did not finish in an earlier session.
				if (AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count > 0) {
					foreach(GooglePurchaseTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Purchases) {
						if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(p.SKU)) {
							AndroidInAppPurchaseManager.Client.Consume(p.SKU);
						}
					}
				}

				Main.MainInstance().storeInited = true; // have prices and inventory
			}
			CandyBase.DebugLog("Connection Response: " + result.Response.ToString() + " " + result.Message);
		}

		/// <summary>
		/// The store panel closes whatever the outcome. Hints are not granted here; a successful
		/// purchase is consumed, and the grant happens in OnProductConsumed.
		/// </summary>
		static void OnProductPurchased(BillingResult result) {

			// close the store panel
			StorePanelPopup.instance.Close();

			if (result.IsSuccess) {

				CandyBase.DebugLog("Product Purchased: " + result.Purchase.SKU + "\n Full Response: " + result.Purchase.OriginalJson);
				OnProcessingPurchasedProduct(result.Purchase);

				// Revenue is reported to AppsFlyer, GameAnalytics and Facebook only once product
				// prices are known; a SKU missing from that map throws KeyNotFoundException.
				if (_productInfoDict != null) {
					Dictionary<string, string> appsFlyerParameters = new Dictionary<string, string>();
					appsFlyerParameters.Add("af_content_type", "Hints");
					appsFlyerParameters.Add("af_content_id", result.Purchase.SKU);
					appsFlyerParameters.Add("af_quantity", "1");
					AppsFlyer.validateReceipt(AndroidNativeSettings.Instance.base64EncodedPublicKey, result.Purchase.OriginalJson, result.Purchase.Signature, _productInfoDict[result.Purchase.SKU]["price"], _productInfoDict[result.Purchase.SKU]["currency"], appsFlyerParameters);

					// The price text is parsed back to a float and converted to whole cents, so
					// 0.99 becomes 99.
					int priceInCents = (int)Math.Round(float.Parse(_productInfoDict[result.Purchase.SKU]["price"]) * 100);
					GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(_productInfoDict[result.Purchase.SKU]["currency"], priceInCents, "Hints", result.Purchase.SKU, "Store", result.Purchase.OriginalJson, result.Purchase.Signature);

					// also send event to facebook
					Dictionary<string, object> facebookParameters = new Dictionary<string, object>();
					facebookParameters.Add("content_type", "Hints");
					facebookParameters.Add("content_id", result.Purchase.SKU);
					facebookParameters.Add("quantity", "1");
					Facebook.Unity.FB.LogPurchase(float.Parse(_productInfoDict[result.Purchase.SKU]["price"]), _productInfoDict[result.Purchase.SKU]["currency"], facebookParameters);
				}
			} else {
				CandyBase.DebugLog("Product Purchase Failed: " + result.Response.ToString() + " " + result.Message);
			}
		}
		
		/// <summary>
		/// Runs for both fresh purchases and leftovers from the startup inventory; hints are
		/// granted only when the consume succeeds.
		/// </summary>
		static void OnProductConsumed(BillingResult result) {
			if (result.IsSuccess) {
				CandyBase.DebugLog("Product Consumed: " + result.Purchase.SKU + "\n Full Response: " + result.Purchase.OriginalJson);

				// now we can grant the product
				OnProcessingConsumedProduct(result.Purchase);
			} else {
				CandyBase.DebugLog("Product Consume Failed: " + result.Response.ToString() + " " + result.Message);
			}
		}

		/// <summary>
		/// Consuming right away lets the same SKU be bought again.
		/// </summary>
		static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {

			// automatically consume the product (allows us to repeatedly buy the same thing)
			AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);
		}
		
		/// <summary>
		/// Grants hints by SKU and sets noAds for every listed SKU; an unknown SKU grants nothing
		/// but still reaches the first purchase log.
		/// </summary>
		static void OnProcessingConsumedProduct(GooglePurchaseTemplate purchase) {
			switch(purchase.SKU)  {
			case Main.IAP1:
				Main.MainInstance().hintCount += 10;
				CandyBase.instance.noAds = true;
				Main.MainInstance().PlaySoundEffect(Game.instance.hintSound);
				break;

			case Main.IAP2:
				Main.MainInstance().hintCount += 45;
				CandyBase.instance.noAds = true;
				Main.MainInstance().PlaySoundEffect(Game.instance.hintSound);
				break;

			case Main.IAP3:
				Main.MainInstance().hintCount += 125;
				CandyBase.instance.noAds = true;
				Main.MainInstance().PlaySoundEffect(Game.instance.hintSound);
				break;

			case Main.IAP4:
				Main.MainInstance().hintCount += 200;
				CandyBase.instance.noAds = true;
				Main.MainInstance().PlaySoundEffect(Game.instance.hintSound);
				break;

			case Main.IAP5:
				Main.MainInstance().hintCount += 550;
				CandyBase.instance.noAds = true;
				Main.MainInstance().PlaySoundEffect(Game.instance.hintSound);
				break;
			}

			// log events on purchase, we want to know if its been a new user's first purchase
			if (!CryptoPlayerPrefs.HasKey("userHasPurchasedBefore")) {
				// Logged once per install, with Level set to the zero-based level count plus one,
				// the level the player is on.
				CryptoPlayerPrefs.SetInt("userHasPurchasedBefore", 1);
				int levelUserCompleted = Main.MainInstance().LevelsCountAtPackAndLevel(CryptoPlayerPrefs.GetInt("currentPack"), CryptoPlayerPrefs.GetInt("currentLevel"));
				string eventName = "Progress - First Purchase";
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("Level", string.Empty + (levelUserCompleted + 1));
				CandyBase.LogFlurryEventWithParameters(eventName, parameters);
			}

			CryptoPlayerPrefs.Save();
		}

		/// <summary>
		/// Tapping the logo scrolls the pack or level list back to the top; other scenes ignore it.
		/// </summary>
		public void LogoButton(){
			if (currentScene == PackSelect.instance) {
				PackSelect.instance.ScrollToTop();
			} else if (currentScene == LevelSelect.instance) {
				LevelSelect.instance.ScrollToTop();
			}
		}

		/// <summary>
		/// Interstitial shown when the app resumes, at most once every 600 s. If it shows, the
		/// login reward waits for InterstitialEnded; otherwise the free hint and login reward are
		/// checked at once.
		/// </summary>
		public void ShowInterstitialOnResume() {
			int secondsBetweenRewards = 600;
			DateTime lastInterstitialTimeStamp;
			bool userQualifiesForInterstitial;
			// A missing or unparseable timestamp logs an analytics event and returns without
			// showing an ad or checking rewards.
			if (CryptoPlayerPrefs.HasKey("lastInterstitialTimeStamp") && DateTime.TryParse(CryptoPlayerPrefs.GetString("lastInterstitialTimeStamp"), out lastInterstitialTimeStamp)) {
				CandyBase.DebugLog("*Time in SETTINGS: " + lastInterstitialTimeStamp);
				lastInterstitialTimeStamp = lastInterstitialTimeStamp.AddSeconds(secondsBetweenRewards);
			} else {
				string eventName = "Bug - Out of Business";
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("Type", "Interstitial");
				CandyBase.LogFlurryEventWithParameters(eventName, parameters);
				return;
			}
			CandyBase.DebugLog("Time for TEST: " + lastInterstitialTimeStamp);
			// eligibleForAds is read first and, through short-circuiting, the ad availability
			// query only runs when the player qualifies and the gap has passed.
			userQualifiesForInterstitial = (eligibleForAds && (DateTime.UtcNow > lastInterstitialTimeStamp) && CandyBase.instance.IsInterstitialAdAvailable());
			CandyBase.DebugLog("*Time NOW: " + DateTime.UtcNow);
			CandyBase.DebugLog("SHOULD DISPLAY *RESUME* INTERSTITIAL: " + userQualifiesForInterstitial);

			// Cleared before each attempt so a failed show does not leave a resume from an earlier
			// attempt marked.
			_interstitialFromResumeHappened = false;
			if (userQualifiesForInterstitial) {
				Main.MainInstance().videoAdNowShowing = Main.MainInstance().PresentInterstitial();
				if (Main.MainInstance().videoAdNowShowing) {
					// NOW FYBER SAYING AD IS READY AND SHOWING (IT WILL BE SHOWN!)
					CryptoPlayerPrefs.SetString("lastInterstitialTimeStamp", DateTime.UtcNow.ToString());
					CryptoPlayerPrefs.Save();
					_interstitialFromResumeHappened = true;
				} else {
					// AD FAILED TO DISPLAY
					// Check if login rewards are available
					AwardLoginRewardIfPossible();
				}
			} else {
				// INTERSTITIAL WON'T PLAY SO DISPLAY THE GIFTIE IF WE NEED TO
				Game.instance.BringFreeHintInIfWarranted();

				// Check if login rewards are available
				AwardLoginRewardIfPossible();
			}
		}

		/// <summary>
		/// Interstitial between levels, at most once every 300 s and only after Game has moved to a
		/// new level; every path that shows no ad brings in the free hint button if Game allows it.
		/// </summary>
		public void ShowInterstitial() {
			// levelIncremented is cleared only on the path that goes on to consider an ad, so each
			// level change allows one attempt.
			if (!Game.instance.levelIncremented) {
				Game.instance.BringFreeHintInIfWarranted();
				return;
			}

			Game.instance.levelIncremented = false;
			int secondsBetweenRewards = 300;
			DateTime lastInterstitialTimeStamp;
			bool userQualifiesForInterstitial;
			if (CryptoPlayerPrefs.HasKey("lastInterstitialTimeStamp") && DateTime.TryParse(CryptoPlayerPrefs.GetString("lastInterstitialTimeStamp"), out lastInterstitialTimeStamp)) {
				CandyBase.DebugLog("Time in SETTINGS: " + lastInterstitialTimeStamp);
				lastInterstitialTimeStamp = lastInterstitialTimeStamp.AddSeconds(secondsBetweenRewards);
			} else {
				string eventName = "Bug - Out of Business";
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("Type", "Interstitial");
				CandyBase.LogFlurryEventWithParameters(eventName, parameters);
				return;
			}
			userQualifiesForInterstitial = (eligibleForAds && (DateTime.UtcNow > lastInterstitialTimeStamp) && CandyBase.instance.IsInterstitialAdAvailable());
			CandyBase.DebugLog("SHOULD DISPLAY INTERSTITIAL: " + userQualifiesForInterstitial);
			CandyBase.DebugLog("Time NOW: " + DateTime.UtcNow);
			CandyBase.DebugLog("Time for TEST: " + lastInterstitialTimeStamp);
			if (userQualifiesForInterstitial) {
				Main.MainInstance().videoAdNowShowing = Main.MainInstance().PresentInterstitial();
				if (Main.MainInstance().videoAdNowShowing) {
					// NOW FYBER SAYING AD IS READY AND SHOWING (IT WILL BE SHOWN!)
					CryptoPlayerPrefs.SetString("lastInterstitialTimeStamp", DateTime.UtcNow.ToString());
					CryptoPlayerPrefs.Save();
				} else {
					// AD FAILED TO DISPLAY, SO BRING IN THE FREEBIE IF WARRANTED
					Game.instance.BringFreeHintInIfWarranted();
				}
			} else {
				// INTERSTITIAL WON'T PLAY SO DISPLAY THE GIFTIE IF WE NEED TO
				Game.instance.BringFreeHintInIfWarranted();
			}
		}

		/// <summary>
		/// Runs after any interstitial closes; the free hint check always runs, and the login
		/// reward check only when the ad came from a resume.
		/// </summary>
		public override void InterstitialEnded() {
			base.InterstitialEnded();
			
			// The flag is copied and cleared first so the next ad starts clean even if the reward
			// check below fails.
			bool wasResume = _interstitialFromResumeHappened;
			
			_interstitialFromResumeHappened = false;
			Game.instance.BringFreeHintInIfWarranted();

			// Check if login rewards are available
			if (wasResume) {
				AwardLoginRewardIfPossible();
			}

		}

		/// <summary>
		/// After the base reward handling, Game animates a +1.
		/// </summary>
		public override void RewardForVideoWatched () {
			base.RewardForVideoWatched ();
			CandyBase.DebugLog("FYBER CLOSE REWARDED");
			CandyBase.LogFlurryEvent("Hints Rewarded - Video Watched");
			
			Game.instance.AnimatePlusOne(1, 0.3f);
		}
		
		/// <summary>
		/// Subscribed in Start to the Facebook init event; it reports an app activation once the
		/// SDK is ready.
		/// </summary>
		public void FBSDKInited () {
			Facebook.Unity.FB.ActivateApp();
		}
	
		/// <summary>
		/// Subtracts pack sizes until the count is used up or the last pack is reached. With sizes
		/// 20, 25 and 30: a count of 20 stays in pack 1 (20 - 20 = 0), and 30 moves to pack 2 (10
		/// left, then 10 - 25 &lt; 0).
		/// </summary>
		public int PackForCumulativeLevelCount(int cumulativeLevelCount) {
			int pack = 1;
			cumulativeLevelCount -= TotalLevelsForPack(pack);
			while (cumulativeLevelCount > 0 && pack < TotalPacks()) {
				pack += 1;
				cumulativeLevelCount -= TotalLevelsForPack(pack);
			}
			return (pack);
		}

		/// <summary>
		/// Counts from the start of the pack found above. A count of 30 with sizes 20 and 25 gives
		/// 30 - 20 = 10, and 20 gives 20 - 0 = 20, level 20 of pack 1.
		/// </summary>
		public int LevelForCumulativeLevelCount(int cumulativeLevelCount) {
			int level = cumulativeLevelCount - LevelsCountAtPackAndLevel(PackForCumulativeLevelCount(cumulativeLevelCount), 1);
			return (level);
		}

		/// <summary>
		/// Redeems a gift coupon. "a7android-hints" adds the amount as hints. "a7android-progress"
		/// moves the player forward to a cumulative level count. Any other type shows an error
		/// message.
		/// </summary>
		public void CandyCreditRedeemedValue(int amount, string type) {
			if (type.Equals("a7android-hints")) {
				Main.MainInstance().hintCount += amount;
				CandyBase.instance.noAds = true;
				Main.MainInstance().PlaySoundEffect(Game.instance.hintSound);
				AndroidMessage.Create("Success", "Your gift coupon has been redeemed for " + amount + " free hints!");
			} else if (type.Equals("a7android-progress")) {
				int currentPack = CryptoPlayerPrefs.GetInt("currentPack");
				int currentLevel = CryptoPlayerPrefs.GetInt("currentLevel");
				int curLevelCount = LevelsCountAtPackAndLevel(currentPack, currentLevel);
				int pack = PackForCumulativeLevelCount(amount);
				int level = LevelForCumulativeLevelCount(amount);
				CandyBase.DebugLog("cp " + currentPack + " cl " + currentLevel + " clc " + curLevelCount + " ap " + pack + " al " + level + " -- FOR amount: " + amount);
				// The jump only goes forward and stays within the game: the amount must be above
				// the current count, positive, and no larger than the total level count.
				if ((amount > curLevelCount) && (amount > 0) && (amount <= _totalGameLevels)) {

					// Get the sophistication reward for the added levels!
					int sophisticationReward = 0;
					// Adds points for each level from the current level up to, but not including,
					// the target level. From pack 1 level 18 (of 20) to pack 2 level 10, that is
					// three pack 1 levels and nine pack 2 levels at 1 point each, 12 in all.
					for (int packs = currentPack; packs <= pack; packs++) {
						for (int lvl=1; lvl<=MainInstance().TotalLevelsForPack(packs); lvl++) {
							if (packs == currentPack) {
								if (lvl < currentLevel) {
									continue;
								}
							}
							if (packs == pack) {
								if (lvl >= level) {
									continue;
								}
							}
							sophisticationReward += MainInstance().SophisticationRewardedPerLevelInPack(packs);
						}
						// Each pack passed through, other than the target, also queues the pack
						// completion hints.
						if (packs != pack) {
							MainInstance().hintsRewardedNeededToBeDisplayed += MainInstance().hintsRewardedForPackCompletion;
						}
					}

					// Prefs are saved before the property is updated, and the stored total is
					// worked out from the old value plus the reward, so prefs and memory end on
					// the same number.
					CryptoPlayerPrefs.SetInt("currentPack", pack);
					CryptoPlayerPrefs.SetInt("currentLevel", level);
					CryptoPlayerPrefs.SetInt("totalSophistication", MainInstance().totalSophistication + sophisticationReward);
					CryptoPlayerPrefs.Save();
					MainInstance().totalSophistication += sophisticationReward;

					// show the restart message
					AndroidMessage message = AndroidMessage.Create("Success", "Your progress has been restored!\n\nPlease re-launch the app.");
					// Dismissing the dialog runs the exit handling and quits, so the new position
					// loads on the next launch.
					message.ActionComplete += (AndroidDialogResult obj) =>  {
						ExitingApp();
						Application.Quit();
					};

				}
			} else {
				// unknown type and/or amount (still has been redeemed)
				AndroidMessage.Create("Error", "There was an error redeeming this gift coupon.");
			}
			CryptoPlayerPrefs.Save();
		}


		/// <summary>
		/// Shows the free hint button only in the game scene, past pack 2, with a rewarded video
		/// ready. The first time it shows at all, and again while the player has no hints, up to
		/// three showings. Each true result increments the shown count, so each call uses up one
		/// showing.
		/// </summary>
		public bool userIsEligibleForFreeHintButton() {
			bool result = false;

			if ((currentScene == Game.instance) && (LevelSelect.instance.currentPack > 2) && IsRewardedVideoAvailable()) {
				CandyBase.DebugLog("#### ---- #### FreeHintShownCount = " + Game.instance.currentFreeHintShownCount);
				if (Game.instance.currentFreeHintShownCount == 0 || (hintCount == 0 && Game.instance.currentFreeHintShownCount < 3)) {
					result = true;
					Game.instance.currentFreeHintShownCount++;
				}
				CandyBase.DebugLog("#### ---- #### Free Hint Button isEligible = " + (result ? "YES" : "NO"));
			}
			CandyBase.DebugLog("#### ---- #### Free Hint Button isEligible = " + (result ? "YES" : "NO"));
			return result;
		}
		
		/// <summary>
		/// When a rewarded video becomes ready, the free hint button is checked again.
		/// </summary>
		public void RewardedVideoNowAvailable() {
			Game.instance.BringFreeHintInIfWarranted();
		}

		/// <summary>
		/// Saves the new country, reloads the levels for it, and empties gameState, since saved
		/// level state is tied to the old level set.
		/// </summary>
		public void ReloadLevelsAndReset(string newLevelsCountry) {
			CandyBase.DebugLog("***~~~~~~~~~ *** NEW COUNTRY: " + newLevelsCountry);
			CryptoPlayerPrefs.SetString("levelsCountry", newLevelsCountry);

			// now reloads the game data with the new country's levels
			LoadGameData();

			// reset gamestate entriees!
			List<string> keysToRemoveFromGameState = new List<string>();
			// Keys are copied to a list first because removing from the dictionary while
			// enumerating it would throw. gameState is still null when this runs from startup,
			// because LoadSavedGame comes later.
			if (gameState != null) foreach (string keyFromGameState in gameState.m_Dict.Keys) {
				keysToRemoveFromGameState.Add(keyFromGameState);
			}
			foreach (string keyToRemove in keysToRemoveFromGameState) {
				MainInstance().gameState.Remove(keyToRemove);
			}
			CryptoPlayerPrefs.Save();			
		}


		/**
		 * Dictionary stuff
		 */
		void LoadDefinitions()
		{
			// Parses betaOne lines of the form
			// key=word***from=source***form=name***x=definition..., where "from" is optional. Each
			// form part starts a new group, and every other part adds a definition to the group
			// before it.
			_dictionary = new Dictionary<string, Dictionary<string, object>>();
			
			string [] allLines = GamerAccess.instance.betaOne.Split(new char[] {'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
			foreach ( string line in allLines )
			{
				//ex, wort=WORD***from=Noah Webster's American dictionary of the English Language (1889)***form=word - (noun)--The name given by common consent to an articulate and significant sound or combination of sounds, expressing and recalling to the mind some thing, notion, action, relation, or quality***form=-- To express in words.--***form=-- To speak.--
				string[] parts = line.Split(new string[] { "***" }, StringSplitOptions.RemoveEmptyEntries);
				// Lines with no "***" separator are skipped. The word is the text after the first
				// "=" in part 0, and Add throws ArgumentException if a word appears twice.
				if ( parts.Length > 1 )
				{
					//word
					string word = parts[0].Split(new char[] { '=' })[1];
					
					//from
					string from = string.Empty;
					// Form parsing starts after the optional "from" part.
					int additionalIndex = 1;
					if ( parts[1].Split(new char[] {'='})[0].Equals("from") ) {
						from = parts[1].Split(new char[] {'='})[1];
						additionalIndex = 2;
					}
					//forms
					string currentForm = string.Empty;
					List<string> currentDefinitions = null;
					List<Dictionary<string, object>> forms = new List<Dictionary<string, object>>();
					for ( int i = additionalIndex; i < parts.Length; i++ )
					{
						string[] definitionParts = parts[i].Split(new char[] { '=' });
						// A new form closes the previous group; the first form has no group before
						// it, which is why currentDefinitions starts as null.
						if ( definitionParts[0].StartsWith("form") )
						{
							//Only update the structure after the first loop iteration
							if ( currentDefinitions != null ) {
								forms.Add(new Dictionary<string, object>(){{"form", currentForm},{"definitions", currentDefinitions}});
							}
							
							currentForm = definitionParts[1];
							currentDefinitions = new List<string>();
						}
						else {
							// Only the text between the first and second "=" is kept as the
							// definition.
							currentDefinitions.Add(definitionParts[1]);
						}
					}
					
					//Insert the last data again in case we exited the loop before inserting it
					forms.Add(new Dictionary<string, object>(){{"form", currentForm},{"definitions", currentDefinitions}});
					
					//Add the word to the dictionary
					_dictionary.Add(word, new Dictionary<string, object>(){{"from", from},{"forms", forms}});
				}
			}
		}
		
		/// <summary>
		/// Lookups are lower-cased, so words are stored in lower case to be found.
		/// </summary>
		public bool IsWordDefined(string word)
		{
			return _dictionary.ContainsKey(word.ToLower());
		}
		
		/// <summary>
		/// Throws KeyNotFoundException for an unknown word, so callers check IsWordDefined first.
		/// </summary>
		public Dictionary<string, object> GetDefinitionsForWord(string word)
		{
			return _dictionary[word.ToLower()];
		}

		/// <summary>
		/// Logs the hint usage flag and current pack, then returns false.
		/// </summary>
		public bool IsUserEligibleForLoginReward() {
			CandyBase.DebugLog("%%%% User has used hints before? " + (CryptoPlayerPrefs.HasKey("userHasUsedHintsBefore")));
			CandyBase.DebugLog("%%%% User's current pack? " + CryptoPlayerPrefs.GetInt("currentPack"));
			return (false);
		}
		
		/// <summary>
		/// Returns a reward on the first session of a new local day when the device clock is
		/// trusted and the online rule allows it, otherwise null. Every call stamps the session
		/// time, so a second call the same day returns null.
		/// </summary>
		LoginReward CheckForAvailableLoginRewardOnNewSession()
		{
			LoginReward result = null;

			// If the device clock is not trusted, no reward is given, but the session time is
			// still updated below.
			bool isHonestClock = IsUserHonestAboutDeviceTime();

			CandyBase.DebugLog("%%%% USER HONEST ABOUT TIME? " + isHonestClock);
			
			if (isHonestClock) {
				
				DateTime utcNow = DateTime.UtcNow;
				DateTime localNow = System.DateTime.Now;
				DateTime lastSessionTimeStamp = DateTime.Parse(CryptoPlayerPrefs.GetString("lastSessionTimeStamp"));

				CandyBase.DebugLog("%%%% Day of year different (UTC)? " + utcNow.DayOfYear + " ? " + lastSessionTimeStamp.DayOfYear);
				CandyBase.DebugLog("%%%% Day of year different (LOCAL)? " + localNow.DayOfYear + " ? " + lastSessionTimeStamp.ToLocalTime().DayOfYear);

				// The day check compares local day of year, so a session after local midnight
				// counts as a new day even if UTC has not rolled over.
				if (localNow.DayOfYear != lastSessionTimeStamp.ToLocalTime().DayOfYear) {
					// new day! (give or take local day of year)
					CryptoPlayerPrefs.SetInt("loginDaysCumulative", CryptoPlayerPrefs.GetInt("loginDaysCumulative") + 1);
					// A gap of exactly one day extends the streak; any other gap resets it to 1.
					if (localNow.DayOfYear - lastSessionTimeStamp.ToLocalTime().DayOfYear == 1) {
						// consecutive account for consecutive streak by default
						CryptoPlayerPrefs.SetInt("loginDaysConsecutive", CryptoPlayerPrefs.GetInt("loginDaysConsecutive") + 1);
					} else {
						// broken chain, restart at 1
						CryptoPlayerPrefs.SetInt("loginDaysConsecutive", 1);
					}

					CandyBase.DebugLog("%%%% Internet Reachable? " + Application.internetReachability);
					// Rewards given offline are allowed only if the previous reward was given
					// online, so two offline rewards in a row are not possible.
					if (Application.internetReachability != NetworkReachability.NotReachable || CryptoPlayerPrefs.GetInt("lastLoginRewardWasOffline") == 0) {
						// devices may offline cheat, so offline rewards are only permitted if the last one was online
						CryptoPlayerPrefs.SetInt("lastLoginRewardWasOffline", (Application.internetReachability != NetworkReachability.NotReachable)?(0):(1));
						
						// calulate seconds to midnight in user's current timezone
						int secondsUntilMidnight = 0;
						// Seconds left until local midnight. At 22:15:40: 20 + 60 × 44 + 3600 × 1
						// = 6260, and 22:15:40 plus 6260 s is 00:00:00.
						secondsUntilMidnight += (60 - localNow.Second); // 60 - seconds = seconds left for that minute
						secondsUntilMidnight += (60 * (59 - localNow.Minute));
						secondsUntilMidnight += (3600 * (23 - localNow.Hour));
						CandyBase.DebugLog("%%%% ****** localNow: " + localNow);
						CandyBase.DebugLog("%%%% ****** secondsUntilMidnight: " + secondsUntilMidnight);
						CandyBase.DebugLog("%%%% ****** midnight?: " + localNow.AddSeconds(secondsUntilMidnight));
						CandyBase.DebugLog("%%%% ****** midnight (in UTC)?: " + localNow.AddSeconds(secondsUntilMidnight).ToUniversalTime());

						// The reward carries the cumulative and streak day counts and an expiry at
						// the next local midnight in UTC.
						result = new LoginReward(CryptoPlayerPrefs.GetInt("loginDaysCumulative"), CryptoPlayerPrefs.GetInt("loginDaysConsecutive"), localNow.AddSeconds(secondsUntilMidnight).ToUniversalTime());
						CandyBase.DebugLog("%%%% GOT REWARD!");
					}
				}
				
			}
			
			// Stored in UTC and turned back to local time when compared on the next call.
			CryptoPlayerPrefs.SetString("lastSessionTimeStamp", DateTime.UtcNow.ToString());
			CryptoPlayerPrefs.Save();
			CandyBase.DebugLog("%%%% reward is " + result);
			return result;
		}
		
		/// <summary>
		/// Shows the daily gift panel unless an onboarding overlay is due at this exact pack and
		/// level, or the review overlay is open, since only one overlay can show at a time.
		/// </summary>
		public void AwardLoginRewardIfPossible()
		{
			// Overlay Messages
			// only 1 can show ever so we can create a flag that blocks the login reward
			bool isOverlayMessageIterateBlocker = false;

			// The overlays that block the gift are the dictionary message at pack 3 level 7, too
			// clever at pack 4 level 1, voodoo on the second-to-last pack and terminal on the last
			// pack, each at level 1 and only while not yet shown.
			int packToEval = LevelSelect.instance.currentPack;
			if (packToEval == 3 && Game.instance.currentLevel == 7 && CryptoPlayerPrefs.GetInt("dictionaryOnBoardShown") == 0) {
				isOverlayMessageIterateBlocker = true;		
			} else if (packToEval == 4 && Game.instance.currentLevel == 1 && CryptoPlayerPrefs.GetInt("tooCleverOnBoardShown") == 0) {
				isOverlayMessageIterateBlocker = true;						
			} else if (packToEval == TotalPacks() - 1 && Game.instance.currentLevel == 1 && CryptoPlayerPrefs.GetInt("voodooOnBoardShown") == 0) {
				isOverlayMessageIterateBlocker = true;												
			} else if (packToEval == TotalPacks() && Game.instance.currentLevel == 1 && CryptoPlayerPrefs.GetInt("terminalOnBoardShown") == 0) {
				isOverlayMessageIterateBlocker = true;														
			}

			CandyBase.DebugLog("%%%% User Eligible for Login Reward? " + IsUserEligibleForLoginReward());
			CandyBase.DebugLog("%%%% Overlay will show check for Login Reward? " + isOverlayMessageIterateBlocker);
			CandyBase.DebugLog("%%%% Will there be a JP Review overlay? " + JpReview.instance.gameObject.activeSelf);
			
			if (IsUserEligibleForLoginReward() && !isOverlayMessageIterateBlocker && !JpReview.instance.gameObject.activeSelf)
			{
				// The reward is worked out before the delayed Show, and this call also records the
				// session time, so it runs only when the panel is going to be shown.
				DailyGiftPanelPopup.instance.reward = CheckForAvailableLoginRewardOnNewSession ();
				// Shows the panel half a second later, using the hint count text object as the
				// host for GameWait.
				GameWait(0.5f, _currentHintCountText, new System.Action(DailyGiftPanelPopup.instance.Show));
			}
		}



	}
}

/*
 * Runs a five-star rating popup. Start caches the star buttons by their scene names, and both Show
 * and StarPressed index that list, so Start must run first. Show resets the stars and replays the
 * popup tweens. StarPressed locks in the rating, closes the popup half a second later and opens a
 * native dialog. Ratings of 4 or 5 lead to the app rating page and lower ones to a feedback email,
 * while the dialog handlers record in stored preferences whether the prompt should appear again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Telvanex.A7
{
	public class JpReview : CandyPopup
	{
		public static JpReview instance;

		private List<Button> _starButtons;

		// Use this for initialization
		void Start ()
		{
			instance = this;

			_starButtons = new List<Button> ();
			// GameObject.Find returns only active objects, so each star must be active when Start
			// runs; otherwise GetComponent is called on null.
			_starButtons.Add (GameObject.Find ("Star 1").GetComponent<Button> ());
			_starButtons.Add (GameObject.Find ("Star 2").GetComponent<Button> ());
			_starButtons.Add (GameObject.Find ("Star 3").GetComponent<Button> ());
			_starButtons.Add (GameObject.Find ("Star 4").GetComponent<Button> ());
			_starButtons.Add (GameObject.Find ("Star 5").GetComponent<Button> ());
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		/// <summary>
		/// rating is the count of lit stars: with 3, indices 0 to 2 get the lit color and 3 and 4
		/// the unlit one. Every star is made non-interactable, which blocks a second press and
		/// makes the Button show the disabledColor written here.
		/// </summary>
		public void StarPressed (int rating)
		{
			for (int i = 0; i < 5; i++) {
				// ColorBlock is a struct, so this is a copy, and only the write-back below applies
				// the change.
				ColorBlock cb = _starButtons [i].colors;

				if (i < rating) {
					cb.disabledColor = new Color (0.8745f, 0.7843f, 0.3333f, 1);
				} else {
					cb.disabledColor = new Color (0.3922f, 0.3922f, 0.3922f, 1);
				}

				_starButtons [i].colors = cb;
				_starButtons [i].interactable = false;
			}

			CandyBase.GameWait (0.5f, gameObject, Close);

			if (rating >= 4) {
				AndroidDialog dialog = AndroidDialog.Create ("Thank you", "Thanks! We think you're awesome too! Would you mind taking a moment to leave your rating on the Play Store?", "Sure!", "I don't like " + CandyBase.instance.productName);
				dialog.ActionComplete += OnDialogClosePositive;
			} else {
				AndroidDialog dialog = AndroidDialog.Create ("Thank you", "Thanks for your feedback. Would you mind telling us what we can do to improve the app for you?", "Send Email", "Not now");
				dialog.ActionComplete += OnDialogCloseNegative;
			}
		}

		/// <summary>
		/// Only YES turns the prompt off for good before opening the rating page. Results other
		/// than YES and NO change nothing.
		/// </summary>
		private void OnDialogClosePositive (AndroidDialogResult result)
		{
			switch (result) {
			case AndroidDialogResult.YES:
				CandyBase.LogFlurryEvent ("Review Rope Positive - Rate now");
				CryptoPlayerPrefs.SetInt ("reviewRopeShouldShow", 0);
				CryptoPlayerPrefs.Save ();
				AndroidNativeUtility.OpenAppRatingPage (CandyBase.instance.marketplaceUrl);
				break;
			case AndroidDialogResult.NO:
				CandyBase.LogFlurryEvent ("Review Rope Positive - No");
				// Declining only delays it: the stored threshold is 24 hours from now in UTC, and
				// reviewRopeShouldShow stays as it was.
				System.DateTime timeThreshold = System.DateTime.UtcNow.AddHours (24d);
				CryptoPlayerPrefs.SetString ("reviewRopeTimeThreshold", timeThreshold.ToString ());
				CryptoPlayerPrefs.Save ();
				break;
			}
		}

		/// <summary>
		/// For every result, reviewRopeShouldShow is set to 0 after the switch, so a low rating
		/// ends the prompt whichever button is pressed.
		/// </summary>
		private void OnDialogCloseNegative (AndroidDialogResult result)
		{
			switch (result) {
			case AndroidDialogResult.YES:
				CandyBase.LogFlurryEvent ("Review Rope Negative - Send Email");
				string email = "support@wordgame.example";
				// EscapeURL turns spaces into '+', so they are rewritten as %20 to reach the mail
				// client as spaces.
				string subject = WWW.EscapeURL ("Feedback for " + CandyBase.instance.productName + " v" + CandyBase.instance.versionString + " (" + SystemInfo.deviceModel + ") (" + SystemInfo.operatingSystem + ")").Replace ("+", "%20");
				Application.OpenURL ("mailto:" + email + "?subject=" + subject);
				break;
			case AndroidDialogResult.NO:
				CandyBase.LogFlurryEvent ("Review Rope Negative - No");
				break;
			}

			CryptoPlayerPrefs.SetInt ("reviewRopeShouldShow", 0);
			CryptoPlayerPrefs.Save ();
		}

		public override void Show ()
		{
			base.Show ();

			for (int i = 0; i < 5; i++) {
				ColorBlock cb = _starButtons [i].colors;
				cb.disabledColor = new Color (0.3922f, 0.3922f, 0.3922f, 1);
				_starButtons [i].colors = cb;
				_starButtons [i].interactable = true;

				_starButtons [i].GetComponent<DOTweenAnimation> ().tween.Rewind (true);
			}

			gameObject.SetActive (true);
			GameObject.Find ("Tap a Star").GetComponent<DOTweenAnimation> ().tween.Rewind (true);
			GameObject.Find ("JP Review Overlay").GetComponent<DOTweenAnimation> ().tween.Restart (true);
		}

		public override void Close ()
		{
			base.Close ();
			gameObject.SetActive (false);
		}
	}
}

/*
 * Turns an incoming deep-link string into a coupon redemption. onDeeplink accepts only links under
 * the two a7android schemes whose remainder starts with cc=. It then starts RedeemOnServer with
 * the scheme name and code. That coroutine requests the code from a server, parses the JSON reply,
 * and either passes a positive amount on to Main or shows an error dialog.
 */
using UnityEngine;
using System.Collections;
using Telvanex;
using Telvanex.A7;
using SimpleJSON_Candy;

public class UnityDeeplinks : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void onDeeplink(string deeplink)
	{
		// A null link is ignored silently, unlike an unrecognised link, which shows the network
		// error dialog.
		if (deeplink != null) {

			var product = string.Empty;
			string type = null;

			// Read product ID from query string
			if (deeplink.StartsWith("a7android-hints://")) {
				product = deeplink.Substring("a7android-hints://".Length);
				type = "a7android-hints";

			} else if (deeplink.StartsWith("a7android-progress://")) {
				product = deeplink.Substring("a7android-progress://".Length);
				type = "a7android-progress";
			} 
			
			// Handle deep link
			if (type != null && product.StartsWith("cc=")){

				var code = product.Substring("cc=".Length);
				StartCoroutine (RedeemOnServer (type, code));
			} else {
				CandyBase.DebugLog ("$$$$$$$$$$$$$$$$$ DEEP LINK ERROR FOR: " + deeplink);
				CandyBase.DebugLog ("$$$$ DEEP ERROR 1");
				this.networkErrorMessage ();
			}
		}

	}


	public IEnumerator RedeemOnServer(string type, string code){
		CandyBase.DebugLog ("$$$$$$$$$$$$$$$$$ DEEP LINK FOR: " + type);
		var ccUrl = "https://coupon-credit.example/api/";
		var requestUrl = ccUrl + code;
		CandyBase.DebugLog ("$$$$$$$$$$$$$$$$$ REQUEST URL: " + ccUrl);
		using WWW www = new WWW(requestUrl);
		yield return www;

		// Every failure path ends in the same network error dialog: a transport error, a null
		// result node, an unknown result, or a non-positive amount. Only a result of invalid shows
		// the already-redeemed dialog instead.
		if (www.error == null && www.text != null) {

			CandyBase.DebugLog("$$$ RAW: " + www.text);
			JSONNode json = JSON.Parse (www.text);
			if (json["result"] != null) {
				if (json["result"].Value.Equals("OK")) {
					int amount = json ["amount"].AsInt;
					// An amount of zero or less counts as a failure rather than a redemption.
					if (amount > 0) {
						Main.MainInstance ().CandyCreditRedeemedValue (amount, type);
					} else {
						CandyBase.DebugLog ("$$$$ DEEP ERROR 2");
						this.networkErrorMessage ();
					}
				} else if (json["result"].Value.Equals("invalid")) {
                    alreadyRedeemedErrorMessage();
                } else {
					CandyBase.DebugLog ("$$$$ DEEP ERROR 3");
					this.networkErrorMessage ();
				}
			} else {
				CandyBase.DebugLog ("$$$$ DEEP ERROR 4");
				this.networkErrorMessage ();
			}

		} else {
			CandyBase.DebugLog ("$$$$ DEEP ERROR 5");
			this.networkErrorMessage ();
		}
	}


	private void networkErrorMessage() {
		AndroidMessage.Create("Error", "There was an error with the network while trying to redeem this gift coupon.");
    }

    private void alreadyRedeemedErrorMessage()
    {
        AndroidMessage.Create("Error", "This gift coupon has already been redeemed.");
    }


}

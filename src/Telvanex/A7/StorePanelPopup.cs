using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Telvanex.A7
{
	/// <summary>
	/// The hint store. Each product's button shows the price billing reported, and pressing it
	/// asks billing to buy that product; Main grants the hints when the purchase goes through.
	/// </summary>
	public class StorePanelPopup : CandyPopup
	{
		public static StorePanelPopup instance;

		/// <summary>
		/// The price Text of each product's button, in the order IAP1..IAP5.
		/// </summary>
		public Text[] priceTexts;

		static readonly string[] _skus = { Main.IAP1, Main.IAP2, Main.IAP3, Main.IAP4, Main.IAP5 };

		public StorePanelPopup()
		{
		}

		void Start()
		{
			instance = this;
		}

		public override void Show()
		{
			if (CandyBase.IsInteractionBlocked())
			{
				return;
			}

			base.Show();
			gameObject.SetActive(true);

			//play SFX
			Main.MainInstance().PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelOpen"));

			//play animation
			GameObject.Find("Store Overlay").GetComponent<DOTweenAnimation>().tween.Restart();
		}

		public override void Close()
		{
			base.Close();

			//play SFX
			Main.MainInstance().PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelCloseButton"));

			gameObject.SetActive(false);
		}

		/// <summary>
		/// Writes each product's localized price on its button; products billing did not list keep
		/// their text.
		/// </summary>
		public void InitPrices(Dictionary<string, Dictionary<string, string>> productInfo)
		{
			for (int i = 0; i < _skus.Length && i < priceTexts.Length; i++)
			{
				if (productInfo.ContainsKey(_skus[i]))
				{
					priceTexts[i].text = productInfo[_skus[i]]["localizedPrice"];
				}
			}
		}

		public void BuyIAP1()
		{
			Buy(Main.IAP1);
		}

		public void BuyIAP2()
		{
			Buy(Main.IAP2);
		}

		public void BuyIAP3()
		{
			Buy(Main.IAP3);
		}

		public void BuyIAP4()
		{
			Buy(Main.IAP4);
		}

		public void BuyIAP5()
		{
			Buy(Main.IAP5);
		}

		/// <summary>
		/// Nothing can be bought until billing has reported prices and inventory.
		/// </summary>
		void Buy(string sku)
		{
			if (!Main.MainInstance().storeInited)
			{
				CandyBase.DebugLog("Store not ready, cannot buy " + sku);
				return;
			}

			AndroidInAppPurchaseManager.Client.Purchase(sku);
		}
	}
}

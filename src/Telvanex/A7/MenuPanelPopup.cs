/*
 * Menu popup that opens only once onboarding is finished and interaction isn't blocked, playing an
 * open sound and restarting its overlay tween. Its navigation methods close it first, with the
 * close sound, and then open the chosen screen or panel.
 */
using UnityEngine;
using DG.Tweening;

namespace Telvanex.A7
{
	public class MenuPanelPopup : CandyPopup 
	{
		public static MenuPanelPopup instance;
		
		public MenuPanelPopup()
		{
		}
		
		void Start () 
		{
			// The static reference is set only in Start, so other code can reach this panel only
			// after Start has run.
			instance = this;
		}
		
		void Update () 
		{
		
		}

		public override void Show()
		{
			//don't have popups appear during tutorial
			if (CryptoPlayerPrefs.GetInt("onBoardStep") != (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_EMPTY)
			{
				return;
			}
			
			if (CandyBase.IsInteractionBlocked())
			{
				return;
			}

			CandyBase.LogFlurryEvent("Menu - Launched");
			
			base.Show();
			gameObject.SetActive(true);

			//play SFX
			((Main)CandyBase.instance).PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelOpen"));

			//play animation
			GameObject.Find("Menu Overlay").GetComponent<DOTweenAnimation>().tween.Restart();
		}

		public override void Close()
		{
			base.Close();
			
			//play SFX
			((Main)CandyBase.instance).PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelCloseButton"));
			
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Close runs first so this panel is hidden before the home screen takes over.
		/// </summary>
		public void GoHome()
		{
			Close();
			Game.instance.GoHome();
		}

		public void ShowSettings()
		{
			Close();
			SettingsPanelPopup.instance.Show();
		}

		public void ShowInstructions()
		{
			Close();
			Home.instance.ShowInstructions();
		}
		
		public void ShowDictionaryLookup()
		{
			Close();
			DictionaryLookupPanelPopup.instance.Show();
		}

		public void ShowStore()
		{
			Close();
			StorePanelPopup.instance.Show();
		}
	}
}

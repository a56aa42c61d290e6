/*
 * Settings popup that binds the sound, music and voice switches on its first Show and saves each
 * change to prefs straight away. An English dialect change goes through a confirm dialog: the
 * toggle callbacks record the pending on and off toggles, a YES reply reloads levels for the
 * chosen dialect, and a NO reply turns the old toggle back on. The two revert flags then let
 * CheckRevert absorb the callbacks that this restore triggers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Telvanex.A7
{
	public class SettingsPanelPopup : CandyPopup
	{
		public static SettingsPanelPopup instance;

		/// <summary>
		/// Switches are wired only once, so handlers are not added again on later Shows.
		/// </summary>
		bool _switchesInitted;

		/// <summary>
		/// The accepted dialect toggle; it changes only when the dialog is answered YES.
		/// </summary>
		Toggle _currentToggleOn;
		Toggle _usToggle;
		Toggle _gbToggle;
		Toggle _caToggle;
		Toggle _auToggle;
		/// <summary>
		/// Pending pair between the toggle callbacks and the dialog reply; Close clears both.
		/// </summary>
		Toggle _languageToggleTurnedOn;
		Toggle _languageToggleTurnedOff;

		/// <summary>
		/// Two-step revert state that CheckRevert reads and clears.
		/// </summary>
		bool _toggleRevert1;
		bool _toggleRevert2;

		public SettingsPanelPopup()
		{
		}
		
		void Start() 
		{
			instance = this;

			_usToggle =  GameObject.Find("Settings English US Toggle").GetComponent<Toggle>();
			_gbToggle =  GameObject.Find("Settings English GB Toggle").GetComponent<Toggle>();
			_caToggle =  GameObject.Find("Settings English CA Toggle").GetComponent<Toggle>();
			_auToggle =  GameObject.Find("Settings English AU Toggle").GetComponent<Toggle>();

			// The starting dialect is taken from whichever toggle the scene has on, and falls back
			// to AU when none of the first three is on.
			if (_usToggle.isOn)
			{
				_currentToggleOn = _usToggle;
			}
			else if (_gbToggle.isOn)
			{
				_currentToggleOn = _gbToggle;
			}
			else if (_caToggle.isOn)
			{
				_currentToggleOn = _caToggle;
			}
			else 
			{
				_currentToggleOn = _auToggle;
			}
			
		}
		
		void Update() 
		{
		
		}

		public override void Show()
		{
			//init the switches once we hide them
			if (!_switchesInitted)
			{
				_switchesInitted = true;

				// Switches are matched by object name; any other switch gets no handler and no
				// initial state.
				SwitchButton[] switches = GetComponentsInChildren<SwitchButton>();
				foreach(SwitchButton switchButton in switches)
				{
					if (switchButton.gameObject.name.Equals("Sound Effects Switch"))
					{
						switchButton.SignalSwitchToggled += new SwitchButton.SwitchToggled (EffectsToggled);
						switchButton.InitState(((Main)CandyBase.instance).soundEffectsOn);
					}
					else if (switchButton.gameObject.name.Equals("Music Switch"))
					{
						switchButton.SignalSwitchToggled += new SwitchButton.SwitchToggled (MusicToggled);
						switchButton.InitState(((Main)CandyBase.instance).musicOn);
					}
					else if (switchButton.gameObject.name.Equals("Voice Switch"))
					{
						switchButton.SignalSwitchToggled += new SwitchButton.SwitchToggled (VoiceToggled);
						switchButton.InitState(((Main)CandyBase.instance).voiceEffectsOn);
					}
				}
			}

			CandyBase.LogFlurryEvent("Settings - Launched");

			base.Show();
			gameObject.SetActive(true);

			//play SFX
			((Main)CandyBase.instance).PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelOpen"));

			//play animation
			GameObject.Find("Settings Overlay").GetComponent<DOTweenAnimation>().tween.Restart();
		}

		public override void Close()
		{
			base.Close();

			//play SFX
			((Main)CandyBase.instance).PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelCloseButton"));

			_languageToggleTurnedOn = null;
			_languageToggleTurnedOff = null;

			gameObject.SetActive(false);
		}

		void EffectsToggled(bool state)
		{
			((Main)CandyBase.instance).soundEffectsOn = state;
			// Stored as 1 or 0 and saved at once, so the setting survives a restart.
			CryptoPlayerPrefs.SetInt("soundEffectsOn", state?1:0);
			CryptoPlayerPrefs.Save();
		}

		void MusicToggled(bool state)
		{
			((Main)CandyBase.instance).ToggleMusic(state);
			((Main)CandyBase.instance).musicOn = state;
			CryptoPlayerPrefs.SetInt("musicOn", state?1:0);
			CryptoPlayerPrefs.Save();
		}

		void VoiceToggled(bool state)
		{
			((Main)CandyBase.instance).voiceEffectsOn = state;
			CryptoPlayerPrefs.SetInt("voiceEffectsOn", state?1:0);
			CryptoPlayerPrefs.Save();
		}

		public void SendFeedback()
		{
			string emailAddress = "support@gamestudio.example";
			//must escape strings AND replace "+" with "%20" to have the email not mess subject up
			string subject = WWW.EscapeURL("Feedback for " + CandyBase.instance.productName + " v" + CandyBase.instance.versionString + " (" + SystemInfo.deviceModel + ") (" + SystemInfo.operatingSystem + ")").Replace("+","%20");
			
			//Open user's email client
			Application.OpenURL("mailto:" + emailAddress + "?subject=" + subject);
		}

		/// <summary>
		/// A dialect change arrives as a false call for the old toggle and a true call for the new
		/// one; both are recorded so a NO reply can restore them. Calls that CheckRevert absorbs
		/// are ignored.
		/// </summary>
		public void EnglishUSToggled(bool state)
		{
			if(!CheckRevert())
			{
				if (state)
				{
					// Tapping the dialect already in use returns without a dialog.
					if (_currentToggleOn == _usToggle)
					{
						return;
					}
					_languageToggleTurnedOn = _usToggle;
					EnglishToggleWarn("American");
				}
				else
				{
					_languageToggleTurnedOff = _usToggle;
				}
			}
		}

		public void EnglishGBToggled(bool state)
		{
			if(!CheckRevert())
			{
				if (state)
				{
					if (_currentToggleOn == _gbToggle)
					{
						return;
					}
					_languageToggleTurnedOn = _gbToggle;
					EnglishToggleWarn("British");
				}
				else
				{
					_languageToggleTurnedOff = _gbToggle;
				}
			}
		}

		public void EnglishCAToggled(bool state)
		{
			if(!CheckRevert())
			{
				if (state)
				{
					if (_currentToggleOn == _caToggle)
					{
						return;
					}
					_languageToggleTurnedOn = _caToggle;
					EnglishToggleWarn("Canadian");
				}
				else
				{
					_languageToggleTurnedOff = _caToggle;
				}
			}
		}

		public void EnglishAUToggled(bool state)
		{
			if(!CheckRevert())
			{
				if (state)
				{
					if (_currentToggleOn == _auToggle)
					{
						return;
					}
					_languageToggleTurnedOn = _auToggle;
					EnglishToggleWarn("Australian");
				}
				else
				{
					_languageToggleTurnedOff = _auToggle;
				}
			}
		}

		private void EnglishToggleWarn(string languageName)
		{
			string message = "Are you sure you want to change your game to " + languageName + " English?\nThis will reset any solved words on your current level(s).";

			// The reply is handled by OnDialogCloseEnglishChange.
			AndroidDialog dialog = AndroidDialog.Create("Confirm", message);
			dialog.ActionComplete+= OnDialogCloseEnglishChange;
		}

		void OnDialogCloseEnglishChange(AndroidDialogResult result) {
			CandyBase.DebugLog("Changing language??? : " + result);
			switch(result)
			{
			case AndroidDialogResult.YES:
				// The pending toggle becomes the current one, and its dialect code is passed to
				// ReloadLevelsAndReset. The last branch catches every other toggle, so it reloads
				// "AU".
				_currentToggleOn = _languageToggleTurnedOn;
				if (_languageToggleTurnedOn == _usToggle)
				{
					Main.MainInstance().ReloadLevelsAndReset("US");
				}
				else if (_languageToggleTurnedOn == _gbToggle)
				{
					Main.MainInstance().ReloadLevelsAndReset("GB");
				}
				else if (_languageToggleTurnedOn == _caToggle)
				{
					Main.MainInstance().ReloadLevelsAndReset("CA");
				}
				else 
				{
					Main.MainInstance().ReloadLevelsAndReset("AU");
				}
				// If the game screen is active, it returns home before the panel closes.
				if (Game.instance.gameObject.activeSelf)
				{
					Game.instance.GoHome();
				}
				Close ();
				break;
			case AndroidDialogResult.NO:
				// A NO reply keeps the current dialect and restores the toggles.
				RevertToggle();
				break;
			}
		}

		void RevertToggle()
		{
			// The flag is set before changing isOn, so the toggle callbacks this triggers count as
			// part of the revert rather than as a new choice.
			_toggleRevert1 = true;
			_languageToggleTurnedOff.isOn = true;
		}

		/// <summary>
		/// Returns true when a toggle callback is part of a revert and must be ignored. With
		/// revert1 set, the first call clears it, sets revert2 and turns the pending toggle off.
		/// The next call clears revert2. Only ordinary taps return false and play the click sound.
		/// </summary>
		bool CheckRevert()
		{
			bool clickSound = false;

			//first step 2 step revert
			if (_toggleRevert1)
			{
				clickSound = true;
				_toggleRevert1 = false;
				//this is called after the revert1
				_toggleRevert2 = true;
				//turn the toggle back off
				_languageToggleTurnedOn.isOn = false;
			} //call after revert2 after calling from revert1
			else if (_toggleRevert2)
			{
				clickSound = true;
				_toggleRevert2 = false;
			}

			if (!clickSound)
			{
				//don't play a sound if it is reverting
				((Main)CandyBase.instance).PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelCloseButton"));
			}

			return clickSound;
		}
	}
}

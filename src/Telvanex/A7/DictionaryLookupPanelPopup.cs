/*
 * Shows a popup where the player types a word. Lookup closes the popup and passes the trimmed word
 * to DictionaryView: as a definition when Main reports the word defined, and as missing otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvanex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Telvanex.A7
{
	public class DictionaryLookupPanelPopup : CandyPopup
	{
		public static DictionaryLookupPanelPopup		instance;

        public string           lookupWord;
        private InputField      _inputTextField;

        void Start()
        {
            instance = this;

            _inputTextField = GameObject.Find("Dictionary Lookup Input").GetComponent<InputField>();
        }

        void Update()
        {
        }

        public override void Show()
        {
            // Opening is refused while interaction is blocked. Otherwise both the stored word and
            // the input field are cleared, so a new lookup never reuses the previous entry.
            if (CandyBase.IsInteractionBlocked()) { return; }

            base.Show();

            this.lookupWord = string.Empty;
            this.gameObject.SetActive(true); 
            _inputTextField.text = string.Empty;
            ((Main)CandyBase.instance).PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelOpen"));
            GameObject.Find("Dictionary Lookup Overlay").GetComponent<DOTweenAnimation>().tween.Restart(true);

        }

        public override void Close()
        {
            base.Close();

            ((Main)CandyBase.instance).PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelCloseButton"));
            this.gameObject.SetActive(false); 
        }

        public void SetLookupWord(string lookupWord)
        {
            // The word is stored trimmed, so surrounding spaces never reach the dictionary check.
            this.lookupWord = lookupWord.Trim();
        }

        public void Lookup()
        {
            // The popup closes before the check, so it closes even when the word is empty and
            // nothing is shown.
            Close();

            if (!lookupWord.Trim().Equals(string.Empty))
            {
                if (Main.MainInstance().IsWordDefined(lookupWord.Trim()))
                {
                    CandyBase.LogFlurryEvent("Progress - Definition Lookup (Manual)");
                    DictionaryView.instance.ShowWord(lookupWord.Trim());
                }
                else
                {
                    CandyBase.LogFlurryEvent("Progress - Definition Not Found (Manual)");
                    DictionaryView.instance.ShowMissing(lookupWord.Trim());
                }
            }
        }
    }
}

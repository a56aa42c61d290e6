/*
 * Runs a popup that offers a free hint in return for watching a rewarded video. Showing it plays a
 * sound and restarts the overlay tween, closing hides it, and FreeHint closes the popup, saves a
 * UTC timestamp, and then asks Main to present the video.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Telvanex.A7
{
    public class FreeHintsPanelPopup : CandyPopup
    {
        public static FreeHintsPanelPopup instance;

        public bool started = false;
        public CandyAdVendor nextRewardedVideoVendor = null;

        // Use this for initialization
        void Start()
        {
            instance = this;
        }

        // Update is called once per frame
        void Update()
        {

        }

        public override void Show()
        {
            // While interactions are blocked the popup does not open at all, and no sound or
            // animation plays.
            if (Main.IsInteractionBlocked())
            {
                return;
            }

            base.Show();
            gameObject.SetActive(true);
            Main.MainInstance().PlaySoundEffect(Resources.Load("Sounds/a7_sndPanelOpen") as AudioClip);
            GameObject overlay = GameObject.Find("Free Hints Overlay");
            // Restarts the overlay's tween from the beginning each time the popup opens.
            overlay.GetComponent<DOTweenAnimation>().tween.Restart(true);
        }

        public override void Close()
        {
            base.Close();
            Main.MainInstance().PlaySoundEffect(Resources.Load("Sounds/a7_sndPanelCloseButton") as AudioClip);
            gameObject.SetActive(false);
        }

        public void FreeHint()
        {
            Main.MainInstance().ClearViewFlag();
            Close();
            // The timestamp is written and saved before the video is requested, under the key
            // "lastRewardedTimeStamp".
            CryptoPlayerPrefs.SetString("lastRewardedTimeStamp", DateTime.UtcNow.ToString());
            CryptoPlayerPrefs.Save();
            Main.MainInstance().PresentRewardedVideo();
        }
    }
}

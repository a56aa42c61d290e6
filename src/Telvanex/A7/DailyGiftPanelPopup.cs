/*
 * Runs the daily login gift popup. Setting reward fills in the hint count and a rounded time until
 * the next reward, and Show resets the panel to its closed-gift state. The first ButtonAction
 * press marks the gift claimed, shuffles the light-bulb sprites and restarts the
 * DAILY_GIFT_HIDE_THANKS tween. GiftOpen swaps in the opened gift and starts a chain of bulbs, one
 * per hint, timed through CandyBase.GameWait. When the chain ends, EndedLightBulbs shows the
 * reward text, and the next press closes the panel.
 */
using Telvanex;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Telvanex.A7
{
	public class DailyGiftPanelPopup : CandyPopup
	{
		/// <summary>
		/// Assigned in Start, so it refers to whichever instance started last and stays null until
		/// one has.
		/// </summary>
		public static DailyGiftPanelPopup		instance;

        private LoginReward     _reward;

        /// <summary>
        /// Setting this rewrites the hints and time-left labels immediately, using the objects
        /// Start looked up, so it must not be set before Start has run.
        /// </summary>
        public LoginReward          reward
        {
			get
			{
				return _reward;
			}
			set
			{
				_reward = value;

				_hintsTextObject.GetComponent<Text>().text = "You got " + _reward.hints + " hint" + (_reward.hints > 1 ? "s" : string.Empty) + " today!\nCome back in";

				// Whole seconds from now (UTC) to nextRewardDate; Convert.ToInt64 rounds to the
				// nearest whole second rather than truncating. A date already passed gives a
				// negative value, which falls into the minutes branch.
				long		_secondsToReward = Convert.ToInt64((_reward.nextRewardDate - DateTime.UtcNow).TotalSeconds);

				CandyBase.DebugLog("%%%% ****** Seconds to reward: " + _secondsToReward);
				CandyBase.DebugLog("%%%% ****** nextRewardDate: " + _reward.nextRewardDate);
				CandyBase.DebugLog("%%%% ****** now: " + DateTime.UtcNow);

				// Picks the first unit whose limit the value is under, and rounds up so partial
				// units count whole. For example, 3599 s gives ceil(59.98) = 60 minutes, 5400 s
				// gives ceil(1.5) = 2 hours, and 90000 s gives ceil(1.04) = 2 days.
				if (_secondsToReward < 60 * 60)
				{
					int		_minutes = Convert.ToInt32(Math.Ceiling(_secondsToReward / 60.0f));
					_timeLeftTextObject.GetComponent<Text>().text = string.Empty + _minutes + " minute" + (_minutes > 1 ? "s" : string.Empty);
				}
				else if (_secondsToReward < (60 * 60 * 24))
				{
					int		_hours = Convert.ToInt32(Math.Ceiling(_secondsToReward / (60.0f * 60.0f)));
					_timeLeftTextObject.GetComponent<Text>().text = string.Empty + _hours + " hour" + (_hours > 1 ? "s" : string.Empty);
				}
				else
				{
					int		_days = Convert.ToInt32(Math.Ceiling(_secondsToReward / (60.0f * 60.0f * 24.0f)));
					_timeLeftTextObject.GetComponent<Text>().text = string.Empty + _days + " day" + (_days > 1 ? "s" : string.Empty);
				}
			}
        }

        /// <summary>
        /// Selects the branch taken in ButtonAction and the tween id used in GiftShakeRestart. It
        /// is cleared again only when ButtonAction closes the panel.
        /// </summary>
        private bool            _rewardClaimed;

        private Text            _buttonText;
        private GameObject      _thanksTextObject;
        private GameObject      _giftTextObject;
        private GameObject      _hintsTextObject;
        private GameObject      _timeLeftTextObject;
        private GameObject      _collectTextObject;

        private GameObject      _giftShadow;
        private GameObject      _giftClosed;
        private GameObject      _giftOpened;

        private int             _lightBulbsAnimating;
        private int             _lightBulbsAnimatedSoFar;

        private List<Sprite>		_lightBulbOnSprites;

        void Start ()
		{
            instance = this;

            _rewardClaimed = false;

			_buttonText			= GameObject.Find("Open Gift Button Text").GetComponent<Text>();

			_thanksTextObject	= GameObject.Find("Daily Gift Thanks Text");
			_giftTextObject 	= GameObject.Find("Daily Gift Gift Text");
			_hintsTextObject	= GameObject.Find("Daily Gift Hints Text");
			_timeLeftTextObject = GameObject.Find("Daily Gift Time Left Text");
			_collectTextObject  = GameObject.Find("Daily Gift Collect Text");
			
			_giftShadow = GameObject.Find("JP Daily Gift Shadow");
			_giftClosed = GameObject.Find("JP Daily Gift Closed");
			_giftOpened = GameObject.Find("JP Daily Gift Opened Back");

			_lightBulbOnSprites = new List<Sprite>();
			// Keeps every sprite under Resources/Sprites/jpDaily whose name has the lightbulb
			// prefix, except the OFF one; LightBulbAgain cycles through this list.
			Sprite[] array = Resources.LoadAll<Sprite>("Sprites/jpDaily");
			for (int i = 0; i < array.Length; ++i)
            {
				if (array[i].name.StartsWith("a7_loginReward_lightbulb_") && !array[i].name.Equals("a7_loginReward_lightbulb_OFF"))
				{
					_lightBulbOnSprites.Add(array[i]);
				}
            }
 		}
	
		void Update ()
		{	
		}

        public override void Show()
        {
            // With no reward nothing is shown or logged, so reward has to be assigned before Show
            // is called.
            if (reward == null) { return; }

            CandyBase.LogFlurryEvent("LoginRewards - Launched");

            base.Show();

            this.gameObject.SetActive(true);

            _buttonText.text = "Open Gift!";

			_thanksTextObject.SetActive(true);
			// Only alpha is replaced and the RGB is kept, so both labels return to full opacity
			// whatever alpha they were left at.
			_thanksTextObject.GetComponent<Text>().color = new Color(_thanksTextObject.GetComponent<Text>().color.r, _thanksTextObject.GetComponent<Text>().color.g, _thanksTextObject.GetComponent<Text>().color.b, 1);

			_giftTextObject.SetActive(true);
			_giftTextObject.GetComponent<Text>().color = new Color(_giftTextObject.GetComponent<Text>().color.r, _giftTextObject.GetComponent<Text>().color.g, _giftTextObject.GetComponent<Text>().color.b, 1);

			_giftShadow.SetActive(true);
			_giftClosed.SetActive(true);

			_hintsTextObject.SetActive(false);
			_timeLeftTextObject.SetActive(false);
			_collectTextObject.SetActive(false);

			_giftOpened.SetActive(false);
			
			((Main)CandyBase.instance).PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelOpen"));

            GameObject.Find("Daily Gift Overlay").GetComponent<DOTweenAnimation>().tween.Restart(true);

            GameObject.Find("JP Daily Gift Eyelids").GetComponent<Animator>().StopPlayback();
        }

        public override void Close()
        {
            base.Close();

			((Main)CandyBase.instance).PlaySoundEffect(Resources.Load<AudioClip>("Sounds/a7_sndPanelCloseButton"));

            this.gameObject.SetActive(false);
        }

        public void GiftShakeRestart()
        {
            // Restarts a different tween id depending on whether the gift has been claimed.
            if (_rewardClaimed)
            {
                DOTween.Restart("CLOSED_GIFT_SHAKE_OPEN_L", true);
            }
            else
            {
                DOTween.Restart("CLOSED_GIFT_UP", true);
            }
        }

        public void GiftOpen()
        {
            _giftShadow.SetActive(false);
            _giftClosed.SetActive(false);
            _giftOpened.SetActive(true);

            this.AnimateLightBulb(this._reward.hints);
        }

		public void ButtonAction()
		{
            // Two-state button. While unclaimed it claims the gift and leaves the interaction
            // block in place. Once claimed it closes the panel and releases the block. Presses
            // while interaction is blocked are ignored.
            if (CandyBase.IsInteractionBlocked()) { return; }

            CandyBase.BlockInteraction();

            if (_rewardClaimed)
            {
                _rewardClaimed = false;
                this.Close();
                CandyBase.UnblockInteraction();
            }
            else
            {
                _rewardClaimed = true;

				System.Random rnd = new System.Random();
				// Ordering by a fresh random key per sprite gives a new sprite order for each
				// claim.
				_lightBulbOnSprites = _lightBulbOnSprites.OrderBy(x => rnd.Next()).ToList();
 
                DOTween.Restart("DAILY_GIFT_HIDE_THANKS", true);
            }
		}

		/// <summary>
		/// The chain starts only for a positive count. With 0 hints no bulb is spawned, and nothing
		/// here schedules EndedLightBulbs.
		/// </summary>
		public void AnimateLightBulb(int count)
        {
            _lightBulbsAnimating = count;
            _lightBulbsAnimatedSoFar = 0;

            if (count > 0) 
            {
                LightBulbAgain();
                Game.instance.AnimatePlusOne(count, 0.55f);
            }
        }

        /// <summary>
        /// Spawns one bulb and turns it on 0.2 s later. While bulbs remain it reschedules itself
        /// 0.5 s later; otherwise it schedules EndedLightBulbs 1.3 s later. For 3 hints, bulbs
        /// spawn at 0, 0.5 and 1.0 s, and EndedLightBulbs follows at 2.3 s.
        /// </summary>
        public void LightBulbAgain()
        {
            _lightBulbsAnimating--;

            GameObject _newLightBulb = (GameObject)Instantiate(Resources.Load("Prefabs/Daily Gift Light Bulb"));
            _newLightBulb.transform.parent = _giftOpened.transform;
            _newLightBulb.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _newLightBulb.transform.localPosition = new Vector3(-0.5f, 0.5f, 0.0f);

            // Cycles sprites by index modulo the list size, so 3 bulbs with 2 sprites use 0, 1, 0.
            // The list needs at least one sprite, because a size of 0 makes the modulo throw.
            _newLightBulb.GetComponent<LightBulb>().onSprite = _lightBulbOnSprites[_lightBulbsAnimatedSoFar % _lightBulbOnSprites.Count];

            CandyBase.GameWait(0.2f, _giftOpened, _newLightBulb.GetComponent<LightBulb>().TurnOn);

            _lightBulbsAnimatedSoFar++;

            if (_lightBulbsAnimating > 0)
            {
                CandyBase.GameWait(0.5f, this._giftOpened, LightBulbAgain);
            }
            else
            {
                CandyBase.GameWait(1.3f, this._giftOpened, EndedLightBulbs);
            }
        }

        public void EndedLightBulbs()
        {
            // Because _rewardClaimed is already true, the next ButtonAction press closes the
            // panel.
            _buttonText.text = "Play Now!";

			_thanksTextObject.SetActive(false);
			_giftTextObject.SetActive(false);

			_hintsTextObject.SetActive(true);
			_timeLeftTextObject.SetActive(true);
			_collectTextObject.SetActive(true);
	
			DOTween.Restart("DAILY_GIFT_SHOW_REWARD", true);

            string                                 _eventName   = "Hints Rewarded - Login Reward";
            Dictionary<string, string>     _parameters = new Dictionary<string, string>();
            _parameters.Add("Amount", string.Empty + _reward.hints);

           CandyBase.LogFlurryEventWithParameters(_eventName, _parameters);
        }	
	}
}

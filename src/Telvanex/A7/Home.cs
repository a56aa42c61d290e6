using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Telvanex.A7
{
	/// <summary>
	/// The home screen: the player's points, title, progress and hints (written by Main), and the
	/// way to the pack list, the store and the instructions. It is the first scene of the stack,
	/// so it has no back button.
	/// </summary>
	public class Home : CandyScene
	{
		public static Home instance;

		public Text sophisticationText;
		public Text positionText;
		public Text progressPercentText;
		public Text totalHintsText;
		public GameObject progressIndicator;

		public Home()
		{
		}

		void Start()
		{
			instance = this;
		}

		/// <summary>
		/// Play: the pack list slides in from the right, as PackSelect brings in LevelSelect, and
		/// the back button comes in to lead back here.
		/// </summary>
		public void Play()
		{
			if (CandyBase.IsInteractionBlocked())
			{
				return;
			}

			SlideOut(CandySlideDirection.Left, true);

			RestartBackButtonTween("Back_IN", 0.75f);
			PackSelect.instance.SlideIn(CandySlideDirection.Left);
		}

		public void Store()
		{
			StorePanelPopup.instance.Show();
		}

		public void ShowInstructions()
		{
			if (CandyBase.IsInteractionBlocked())
			{
				return;
			}

			if (Main.MainInstance().soundEffectsOn)
			{
				foreach (AudioSource audioSource in GetComponentsInChildren<AudioSource>())
				{
					if (audioSource.name.Equals("Home Instructions Button"))
					{
						audioSource.Play();
						break;
					}
				}
			}

			Instructions.instance.Show();
		}

		/// <summary>
		/// Coming back from the pack list, the back button leaves; the game has already sent it
		/// away when it slid in.
		/// </summary>
		public override void SlideIn(CandySlideDirection direction, bool isCover = false, float slideDuration = -1.0f, float delay = 0.0f)
		{
			if (CandyBase.instance.currentScene != Game.instance)
			{
				RestartBackButtonTween("Back_OUT", 0f);
			}

			base.SlideIn(direction, isCover, slideDuration, delay);
		}

		static void RestartBackButtonTween(string id, float delay)
		{
			foreach (DOTweenAnimation tween in GameObject.Find("Back Button").GetComponents<DOTweenAnimation>())
			{
				if (tween.tween.id.Equals(id))
				{
					tween.tween.SetDelay(delay).Restart(true);
					break;
				}
			}
		}
	}
}

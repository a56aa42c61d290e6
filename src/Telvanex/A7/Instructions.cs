using UnityEngine;

namespace Telvanex.A7
{
	/// <summary>
	/// The how-to-play cards, side by side in a CandyScrollRect. It covers the current scene from
	/// below and leaves downwards. When a drag lets go between cards the list snaps to one: the
	/// nearest, or the next one in the drag's direction if the drag moved over a tenth of a card
	/// but not past half.
	/// </summary>
	public class Instructions : CandyScene
	{
		public static Instructions instance;

		public int totalCards;

		public static float snapSpeed = 10f;

		CandyScrollRect _scrollRect;
		float _snapTarget;

		public Instructions()
		{
		}

		void Start()
		{
			instance = this;
			_scrollRect = GetComponentInChildren<CandyScrollRect>();
		}

		void Update()
		{
			if (_scrollRect.isDragging || totalCards < 2)
			{
				return;
			}

			int lastCard = totalCards - 1;
			float x = _scrollRect.normalizedPosition.x;

			if (!_scrollRect.isSnapping)
			{
				// resting on a card: nothing to do
				if (Mathf.Abs(x * lastCard - Mathf.RoundToInt(x * lastCard)) < 0.001f)
				{
					return;
				}

				float start = _scrollRect.positionBeforeDragging.x * lastCard;
				int card = Mathf.RoundToInt(x * lastCard);
				if (card == Mathf.RoundToInt(start) && Mathf.Abs(x * lastCard - start) > 0.1f)
				{
					card += (x * lastCard > start) ? 1 : -1;
				}
				_snapTarget = (float)Mathf.Clamp(card, 0, lastCard) / lastCard;

				_scrollRect.StopMovement();
				_scrollRect.isSnapping = true;
			}

			x = Mathf.Lerp(x, _snapTarget, snapSpeed * Time.deltaTime);
			if (Mathf.Abs(x - _snapTarget) < 0.001f)
			{
				x = _snapTarget;
				_scrollRect.isSnapping = false;
			}
			_scrollRect.normalizedPosition = new Vector2(x, _scrollRect.normalizedPosition.y);
		}

		/// <summary>
		/// Opens on the first card.
		/// </summary>
		public void Show()
		{
			_scrollRect.StopMovement();
			_scrollRect.isSnapping = false;
			_scrollRect.normalizedPosition = new Vector2(0f, _scrollRect.normalizedPosition.y);

			SlideIn(CandySlideDirection.Up, true);
		}

		public void Close()
		{
			Main.MainInstance().PlaySoundEffect(Resources.Load("Sounds/a7_sndPanelCloseButton") as AudioClip);
			SlideOut(CandySlideDirection.Down);
		}
	}
}

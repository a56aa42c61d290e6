using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Telvanex.A7
{
	/// <summary>
	/// One letter box of a level's solution. The letter's Text stays hidden (scaled to nothing)
	/// until the word is found or a hint reveals it. Colours come from Game's answerBox colours; the
	/// alphas follow Game.StartLevel: hinted letters show faintly, and only hinted and star
	/// (keyword) boxes have a fully opaque outline.
	/// </summary>
	public class AnswerBox : MonoBehaviour
	{
		public bool isKeyword;
		public bool isHint;
		public int order;
		/// <summary>
		/// When set, a passing look (the already-found flash) fades back to the box's usual look.
		/// </summary>
		public bool willFade;

		public static float revealDuration = 0.3f;
		public static float revealDelayPerLetter = 0.05f;
		public static float alreadyFoundDuration = 0.5f;

		Text _text;
		SpriteRenderer _box;
		Vector3 _textScale;

		public AnswerBox()
		{
		}

		/// <summary>
		/// Called once Game has set the letter, isKeyword and order.
		/// </summary>
		public void Init()
		{
			_text = GetComponentInChildren<Text>();
			foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
			{
				if (_box == null || spriteRenderer.gameObject.name.Equals("Letter Box"))
				{
					_box = spriteRenderer;
				}
			}
			_textScale = _text.transform.localScale;
			_text.transform.localScale = Vector3.zero;
			ShowNormal();
		}

		/// <summary>
		/// Reveals the letter, as a hint or as part of a found word, at once or with a pop.
		/// </summary>
		public void ShowAnswer(bool hint, bool animate)
		{
			isHint = hint;
			ShowNormal();
			if (animate)
			{
				_text.transform.localScale = Vector3.zero;
				_text.transform.DOScale(_textScale, revealDuration).SetDelay(order * revealDelayPerLetter).SetEase(Ease.OutBack);
			}
			else
			{
				_text.transform.localScale = _textScale;
			}
		}

		public void AnimateAnswer(bool hint = false)
		{
			ShowAnswer(hint, true);
		}

		/// <summary>
		/// Held down by a finger for a dictionary lookup.
		/// </summary>
		public void ShowTapped()
		{
			Paint(Game.instance.answerBoxTextTappedColor, Game.instance.answerBoxTappedColor);
		}

		public void RevertFromTapped()
		{
			ShowNormal();
		}

		/// <summary>
		/// Flashes the box when its word is spelled again.
		/// </summary>
		public void ShowAlreadyFound()
		{
			Paint(Game.instance.answerBoxTextDuplicateColor, Game.instance.answerBoxDuplicateColor);
			if (willFade)
			{
				CandyBase.GameWait(alreadyFoundDuration, gameObject, () =>
				{
					if (this != null)
					{
						ShowNormal();
					}
				});
			}
		}

		void ShowNormal()
		{
			Game game = Game.instance;
			Paint(game.answerBoxTextNormalColor, isKeyword ? game.answerBoxKeywordColor : (isHint ? game.answerBoxHintColor : game.answerBoxOutlineNormalColor));
		}

		void Paint(Color textColor, Color boxColor)
		{
			_text.color = new Color(textColor.r, textColor.g, textColor.b, isHint ? 0.3f : 1f);
			_box.color = new Color(boxColor.r, boxColor.g, boxColor.b, (isHint || isKeyword) ? 1f : 100f / 255f);
		}
	}
}

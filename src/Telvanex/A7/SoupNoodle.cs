using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Telvanex.A7
{
	/// <summary>
	/// One letter floating in the soup bowl. Its Text holds the letter and its Collider2D is the
	/// area a finger must touch to pick it.
	/// </summary>
	public class SoupNoodle : MonoBehaviour
	{
		public int letterOrder;
		public bool interactable = true;
		public bool touched;
		public Quaternion nextRotation;

		public static float sinkDuration = 0.2f;
		public static float stirDuration = 0.3f;

		public SoupNoodle()
		{
		}

		/// <summary>
		/// If the screen point is on this letter, the letter joins the word being spelled: its
		/// letter goes onto Game.currentWord, its place onto the line's points, and its copy onto
		/// the rim, with a sound that rises with the word's length. Letters the tutorial has locked
		/// are skipped.
		/// </summary>
		public void CheckTouched(Vector3 screenPosition)
		{
			if (!interactable || touched)
			{
				return;
			}

			if (!GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(screenPosition)))
			{
				return;
			}

			touched = true;

			string letter = GetComponent<Text>().text;
			Game game = Game.instance;
			game.currentWord += letter;
			game.bezierPoints.Add(new Vector3(transform.position.x, transform.position.y, 0f));
			game.AddToRim(letter, letterOrder);

			PlaySinkSound(game.currentWord.Length);
		}

		/// <summary>
		/// The letter sinks out of sight. The tutorial uses this to leave only some letters to
		/// pick; it locks the letter itself.
		/// </summary>
		public void Sink(bool playSound)
		{
			if (playSound)
			{
				PlaySinkSound(1);
			}
			GetComponent<Text>().DOFade(0f, sinkDuration);
		}

		/// <summary>
		/// The letter comes back up to the surface.
		/// </summary>
		public void Pop(bool playSound)
		{
			if (playSound)
			{
				PlaySinkSound(1);
			}
			GetComponent<Text>().DOFade(1f, sinkDuration);
		}

		/// <summary>
		/// Stirring: the letter sinks, drifts to its new place in the bowl (a local position) and
		/// surfaces there turned to nextRotation. Once it is up it lowers Game.stirPopCount, and the
		/// last letter up frees the stir button.
		/// </summary>
		public void StirAndPopToPosition(Vector3 position)
		{
			Text text = GetComponent<Text>();
			Vector3 target = transform.parent.TransformPoint(position);

			text.DOFade(0f, sinkDuration).OnComplete(() =>
			{
				transform.localRotation = nextRotation;
				transform.DOMove(target, stirDuration).SetEase(Ease.InOutQuad).OnComplete(() =>
				{
					text.DOFade(1f, sinkDuration).OnComplete(() =>
					{
						Game.instance.stirPopCount--;
					});
				});
			});
		}

		void PlaySinkSound(int wordLength)
		{
			AudioClip[] sounds = Game.instance.sinkLetterSounds;
			if (sounds != null && sounds.Length > 0)
			{
				Main.MainInstance().PlaySoundEffect(sounds[Mathf.Min(wordLength, sounds.Length) - 1]);
			}
		}
	}
}

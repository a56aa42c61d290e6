/*
 * Shows the levels of one pack as a scrolling list of pooled cells. SetupLevelCells builds a pool
 * of 1000 cells, and Start must run before it. Assigning currentPack stores progress, loads the
 * pack background, sizes the content and lays out one cell per level while hiding the rest.
 * UpdateLevelCells enables cells according to stored progress and scrolls the target level toward
 * the middle of the view. The first assignment from -1 only loads the background.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Telvanex.A7
{
	public class LevelSelect : CandyScene
	{
		public static LevelSelect instance;

		public float scrollViewHeight;

		private GameObject _scrollContent;
		private int _levelCount;

		private List<GameObject> _levelCells;

		private float _cellHeight;

		private int _currentPack = -1;
		public int currentPack {
			get { return _currentPack; }
			set {
				if (_currentPack != value) {
					CryptoPlayerPrefs.SetInt ("lastPack", value);
					// Here the stored currentPack can only rise, and at most to one past the last
					// pack. With 10 packs and 3 stored, assigning 5 stores 5, while assigning 12
					// leaves it unchanged.
					if (CryptoPlayerPrefs.GetInt ("currentPack") < value && value <= Main.MainInstance().TotalPacks() + 1) {
						CryptoPlayerPrefs.SetInt ("currentPack", value);
					}
					Main.MainInstance().totalSophistication = Main.MainInstance().totalSophistication;
				}

				if (value > Main.MainInstance().TotalPacks ()) {
					_currentPack = value;
					CryptoPlayerPrefs.SetInt ("lastPack", 1);
					CryptoPlayerPrefs.SetInt ("lastLevel", 1);
				} else {
					CryptoPlayerPrefs.Save ();

					if (_currentPack != -1) {
						if (_currentPack != value) {
							Main.MainInstance().LoadPackgroundForPack (value, true);
						}

						_levelCount = Main.MainInstance().TotalLevelsForPack(value);

						if (_levelCells != null && _levelCells.Count > 0) {
							// This must come before the levelValue writes below, because LevelCell
							// reads LevelSelect.instance.currentPack for its icon, word count and
							// solved text.
							_currentPack = value;
							float scrollY = 0;
							float cellHeight = _levelCells [0].GetComponent<RectTransform> ().rect.height;
							_scrollContent.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, cellHeight * _levelCount);
							// This assumes the pack has no more levels than the 1000 pooled cells.
							for (int i = 0; i < _levelCount; i ++) {
								_levelCells[i].SetActive(true);
								LevelCell levelCell = _levelCells [i].GetComponent<LevelCell> ();
								levelCell.levelValue = i + 1;
								RectTransform transformer = _levelCells [i].GetComponent<RectTransform> ();
								// Cells stack downward from the content top at half-cell offsets.
								// With 100-unit cells, level 1 sits at -50 and level 2 at -150.
								float itemY = scrollY - (cellHeight * (i + (0.5f)));
								transformer.localPosition = new Vector3 (transformer.localPosition.x, itemY, transformer.localPosition.z);

								foreach (Transform child in _levelCells[i].transform) {
									if (child.gameObject.name.Equals("Level Horizontal Divider")) {
										child.gameObject.SetActive(i < _levelCount - 1);
									}
								}
							}

							for (int i = _levelCount; i < _levelCells.Count; i ++) {
								_levelCells [i].SetActive (false);
							}
						}
					} else {
						Main.MainInstance().LoadPackgroundForPack (value, false);
					}

					_currentPack = value;
				}
			}
		}
	
		// Use this for initialization
		void Start ()
		{
			instance = this;

			_scrollContent = GameObject.Find ("Level Scroll Content");
			_levelCells = new List<GameObject> ();
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		public void SetupLevelCells ()
		{
			foreach (Transform child in _scrollContent.transform) {
				Destroy (child.gameObject);
			}

			float scrollY = 0;
			for (int i = 0; i < 1000; i ++) {
				GameObject levelCell = Instantiate (Resources.Load ("Prefabs/Level Cell")) as GameObject;
				levelCell.transform.SetParent (_scrollContent.transform);
				// The cell is stretched horizontally and its flag icon gets the inverse scale.
				// With a factor of 1.25 the icon is scaled by 0.8, so it keeps its proportions.
				levelCell.transform.localScale = new Vector3 (Main.MainInstance().packCellScaleXFactor, 1, 1);
				RectTransform transformer = levelCell.GetComponent<RectTransform> ();
				_cellHeight = transformer.rect.height;
				float itemY = scrollY - (transformer.rect.height * (i + (0.5f)));
				transformer.localPosition = new Vector3 (transformer.localPosition.x, itemY, transformer.localPosition.z);

				// levelValue is read at click time, so a pooled cell reports whatever level the
				// current pack last gave it.
				levelCell.GetComponent<Button> ().onClick.AddListener (() => LevelClicked(levelCell.GetComponent<LevelCell> ().levelValue));

				foreach (Transform child in levelCell.transform) {
					if (child.gameObject.name.Equals ("Level Horizontal Divider")) {
						// Divider sprites repeat every five cells, so the cell at index 7 uses
						// sprite 2.
						child.gameObject.GetComponent<Image> ().sprite = PackSelect.instance.horizontalDividers [i % 5];
					} else if (child.gameObject.name.Equals("Level Icon Flag")) {
						child.localScale = new Vector3 (1f / Main.MainInstance().packCellScaleXFactor, 1, 1);
					}
				}

				_levelCells.Add (levelCell);
			}
		}

		/// <summary>
		/// In the stored current pack, levels up to currentLevel are enabled and currentLevel is
		/// the target. An earlier pack enables all cells and targets its last level. A later pack
		/// enables none and targets level 1.
		/// </summary>
		public void UpdateLevelCells ()
		{
			int levelValue = 0;
			int packLevelCount = Main.MainInstance().TotalLevelsForPack(_currentPack);
			if (_currentPack == CryptoPlayerPrefs.GetInt ("currentPack")) {
				int currentLevel = CryptoPlayerPrefs.GetInt ("currentLevel");
				for (int i = 0; i < _levelCount; i ++) {
					_levelCells [i].GetComponent<LevelCell> ().enabled = (i < currentLevel);
				}
				levelValue = currentLevel;
			} else if (_currentPack < CryptoPlayerPrefs.GetInt ("currentPack")) {
				for (int i = 0; i < _levelCount; i ++) {
					_levelCells [i].GetComponent<LevelCell> ().enabled = true;
				}
				levelValue = packLevelCount;
			} else {
				for (int i = 0; i < _levelCount; i ++) {
					_levelCells [i].GetComponent<LevelCell> ().enabled = false;
				}
				levelValue = 1;
			}

			// moveOffset is how far below the view top the target cell's bottom edge ends up. With
			// 100-unit cells, a 600 view and 20 levels, target 2 gives 200 and no scroll, target
			// 10 gives 300 and scrolls 700, and target 19 gives 500 and scrolls 1400, so the
			// list's end meets the view bottom.
			float moveOffset = 0;
			if (_cellHeight * levelValue < scrollViewHeight / 2f) {
				moveOffset = _cellHeight * levelValue;
			} else if ((packLevelCount - levelValue) * _cellHeight < scrollViewHeight / 2) {
				moveOffset = scrollViewHeight - (packLevelCount - levelValue) * _cellHeight;
			} else {
				moveOffset = (scrollViewHeight / 2);
			}

			float yOffset = _cellHeight * levelValue - moveOffset;
			_scrollContent.transform.GetComponent<RectTransform> ().localPosition = new Vector3 (0, yOffset, 0);
		}

		public void LevelClicked (int level)
		{
			if (CandyBase.IsInteractionBlocked ()) {
				return;
			}

			CandyBase.DebugLog ("Level Clicked! :" + level);

			// Earlier packs are fully playable; in the current pack, levels up to and including
			// currentLevel are.
			bool canPlay = (_currentPack < CryptoPlayerPrefs.GetInt ("currentPack") || (_currentPack == CryptoPlayerPrefs.GetInt ("currentPack") && level <= CryptoPlayerPrefs.GetInt ("currentLevel")));

			if (canPlay) {
				CandyBase.BlockInteraction ();
				if (((Main) CandyBase.instance).soundEffectsOn) {
					_levelCells [level-1].GetComponent<AudioSource> ().Play ();
				}

				SlideOut (CandySlideDirection.Left, true);
				Game.instance.currentLevel = level;
				Game.instance.SlideIn (CandySlideDirection.Left);
			}
		}

		public void ScrollToTop ()
		{
			ScrollRect scrollView = gameObject.GetComponentInChildren<ScrollRect> ();
			RectTransform content = (RectTransform) _scrollContent.transform;

			scrollView.StopMovement ();
			// The launch speed grows with the distance from the top and with the deceleration
			// rate, and it points back toward the top.
			float velocity = - content.localPosition.y * 2 * (1 + scrollView.decelerationRate);
			content.localPosition = new Vector3 (content.localPosition.x, content.localPosition.y - 1, content.localPosition.z);
			scrollView.velocity = new Vector2 (0, velocity);
		}

		public override void SlideIn (CandySlideDirection direction, bool isCover = false, float slideDuration = -1.0f, float delay = 0f)
		{
			// Cell states and scroll position are refreshed before the slide. Arriving from Game
			// delays the slide and replays the back button's entry tween.
			UpdateLevelCells ();
			if (CandyBase.instance.currentScene == Game.instance) {
				delay = 0.2f;
				Tween backTween = null;
				foreach (DOTweenAnimation tween in GameObject.Find("Back Button").GetComponents<DOTweenAnimation> ()) {
					if (tween.tween.id.Equals ("Back_IN")) {
						backTween = tween.tween;
						break;
					}
				}
				backTween.SetDelay(0.75f).Restart (true);
			}

			base.SlideIn (direction, isCover, slideDuration, delay);
		}
	}
}

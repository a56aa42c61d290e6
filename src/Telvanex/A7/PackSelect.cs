using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Telvanex.A7
{
	public class PackSelect : CandyScene 
	{
		public static PackSelect instance;

		public Sprite playSprite;
		public Sprite lockSprite;

		public List<Sprite> horizontalDividers;
		public Dictionary<string, Sprite> packIconSprites;

		public float scrollViewHeight;

		GameObject _scrollContent;
		List<GameObject> _packCells;
		float _cellHeight;

		bool _started;

		void Start () 
		{
			instance = this;
			_started = true;
		}

		/// <summary>
		/// This runs once from the first Update after Start. SetupPackCells depends on
		/// _scrollContent and the sprites, so it must not run before this.
		/// </summary>
		void StartAfterStart()
		{
			//setup ref for quick access
			_scrollContent = GameObject.Find("Pack Scroll Content");

			//setup needed data
			_packCells = new List<GameObject>();
			horizontalDividers = new List<Sprite>();
			Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/UI_elements");
			for (int i = 0; i < sprites.Length; i++)
			{
				string spriteName = sprites[i].name;
				if (spriteName.Equals("a7_icon_play"))
				{
					playSprite = sprites[i];
					continue;	//skip seeing if it's in other arrays...
				}
				if (spriteName.Equals("a7_icon_lock"))
				{
					lockSprite = sprites[i];
					continue;	//skip seeing if it's in other arrays...
				}

				//get the horizontal dividers
				if (spriteName.StartsWith("a7_packLevelCellHorizontalDivider"))
				{
					horizontalDividers.Add (sprites[i]);
					continue;	//skip seeing if it's in other arrays...
				}
			}

			Sprite[] iconSprites = Resources.LoadAll<Sprite> ("Sprites/cafeIcons_1");
			packIconSprites = new Dictionary<string, Sprite>();
			for (int i = 0; i < iconSprites.Length; i++)
			{
				string spriteName = iconSprites[i].name;
				if (spriteName.StartsWith("a7_icon_pack"))
				{
					// Dictionary.Add throws if two loaded sprites share a name.
					packIconSprites.Add(spriteName, iconSprites[i]);
					continue;	//skip seeing if it's in other arrays...
				}
			}
		}

		void Update () 
		{
		    if (_started)
			{
				_started = false;
				StartAfterStart();
			}
		}

		public void SetupPackCells()
		{
			foreach(Transform child in _scrollContent.transform)
			{
				// Destroy is deferred to the end of the frame, so old children still exist while
				// the new cells are added.
				Destroy(child.gameObject);
			}

			int packNum = 0;
			int playerPack = CryptoPlayerPrefs.GetInt ("currentPack");
			int totalPacks = Main.MainInstance().TotalPacks ();

			// Worked example: with 10 packs and currentPack 3, only 9 cells get scroll height.
			// Cells 1–3 are enabled and cells 4–9 are shown locked.
			if (playerPack > totalPacks)
			{
				//set the current pack to the max pack
				playerPack = totalPacks;
			}
			//if its not at the max pack, see the next pack too
			else if (playerPack < totalPacks)
			{
				//if we are 1 less than max, show the next one too
				totalPacks--;
			}


			float containerStartYPos = 0;

			foreach (string packTitle in Main.MainInstance().levelTitles)
			{
				GameObject packCell = (GameObject)Instantiate (Resources.Load ("Prefabs/Pack Cell"));
				packCell.GetComponent<PackCell>().levelTitle = packTitle;
				packCell.GetComponent<PackCell>().packValue = packNum + 1;
				//enable the cell if it's within what the player has gotten to
				packCell.GetComponent<PackCell>().enabled = packNum < playerPack;
				packCell.transform.SetParent(_scrollContent.transform);
				packCell.transform.localScale = new Vector3(Main.MainInstance().packCellScaleXFactor, Main.MainInstance().packCellScaleXFactor, 1f);

				RectTransform rectTransform = packCell.GetComponent<RectTransform>();
				// Cell i's centre sits at -(i+0.5)*height. For example, a height of 100 gives -50,
				// -150, -250.
				float yPos = containerStartYPos - (rectTransform.rect.height * (packNum+0.5f));
				rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, yPos, 
				                                          rectTransform.localPosition.z);
				// The content height uses the last cell's height, so all cells are assumed to be
				// the same height.
				_cellHeight = rectTransform.rect.height;

				// packCell is a fresh variable each iteration, so every listener reads its own
				// cell's packValue when clicked.
				packCell.GetComponent<Button>().onClick.AddListener(delegate{ PackClicked(packCell.GetComponent<PackCell>().packValue); });

				foreach (Transform child in packCell.transform)
				{
					if (child.name.Equals("Pack Horizontal Divider"))
					{
						// This indexes with packNum % 5, so at least five divider sprites must be
						// loaded from Sprites/UI_elements.
						child.gameObject.GetComponent<Image>().sprite = horizontalDividers[packNum % 5];  //cycle thru 5 horizontal dividers

						//turn off the last divider
						if (packNum >= (totalPacks - 1))
						{
							child.gameObject.SetActive(false);
						}
						else
						{
							child.gameObject.SetActive(true);
						}
					}
				}

				_packCells.Add(packCell);
				
				packNum++;
			}

			//resize the scroll area if we don't have all the levels
			_scrollContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _cellHeight*totalPacks);

			//re-arrange from new content height
			for (int i = 0; i < totalPacks; i++)
			{
				RectTransform rectTransform = _packCells[i].GetComponent<RectTransform>();
				float yPos = containerStartYPos - (rectTransform.rect.height * (i+0.5f));
				rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, yPos, 
				                                          rectTransform.localPosition.z);
			}
		}

		//this happens when completing a pack to show the next locked pack
		public void UpdatePackCells()
		{
			//updates the pack cells from the current player pack to the next after finishing a pack
			bool heightUpdate = false;
			// This expects cells from SetupPackCells and indexes totalPacks-2 and playerPack-1. It
			// therefore needs at least two packs and a currentPack of at least 1.
			int playerPack = CryptoPlayerPrefs.GetInt ("currentPack");
			int totalPacks = Main.MainInstance().TotalPacks ();

			if (playerPack < totalPacks)
			{
				//set up one more pack height wise
				
				if (_packCells[totalPacks-1].activeSelf)
				{
					_packCells[totalPacks-1].SetActive(false);
					heightUpdate = true;
				}
				//make sure player previewing next pack
				totalPacks = totalPacks - 1; 
			}
			else
			{
				// Once the last pack is reached, its cell is revealed and the previous cell's
				// divider is turned back on.
				if (!_packCells[totalPacks - 1].activeSelf)
				{
					//set the new pack to active and remove the horizontal divider from the newly visible previous cell
					heightUpdate = true;
					_packCells[totalPacks-1].SetActive(true);
					foreach (Transform child in _packCells[totalPacks-2].transform)
					{
						if (child.name.Equals("Pack Horizontal Divider"))
						{
							child.gameObject.SetActive(true);
						}
					}
				}

				//set up for the player max rendering
				int telvaNexLastPack = Main.MainInstance().TotalPacks();
				if (playerPack > telvaNexLastPack)
				{
					//set the current pack to the max pack
					playerPack = telvaNexLastPack;
				}
			}
			
			if (heightUpdate)
			{
				//update the content scroll view height
				_scrollContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _cellHeight*totalPacks);
				
				//re-arrange from new content height
				float containerStartYPos = 0; 
				for (int i = 0; i < totalPacks; i++)
				{
					RectTransform rectTransform = _packCells[i].GetComponent<RectTransform>();
					float yPos = containerStartYPos - (rectTransform.rect.height * (i+0.5f));
					rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, yPos, 
					                                          rectTransform.localPosition.z);
				}
			}
			
			//make the newly viewable pack (within player progress) clickable
			if (_packCells[playerPack-1].GetComponent<PackCell>().enabled == false)
			{
				//set them all to clickable up until the current pack
				//this is because "finishing" a pack will allow the other to already be cleared
				for (int i = 0; i < playerPack; i++)
				{
					_packCells[i].GetComponent<PackCell>().enabled = true;
				}
			}

			//make sure we display the current pack in the middle view if we can do so with what we have revealed
			float scrollViewShift = 0;
			// Worked example with cellHeight 100 and scrollViewHeight 600. playerPack 2 gives 200
			// < 300, so shift 200 and content y 0 (top). playerPack 5 of 9 gives shift 300 and y
			// 200, centred.
			if (_cellHeight*playerPack < (scrollViewHeight/2))
			{
				scrollViewShift = _cellHeight*playerPack;
			}
			else if ((totalPacks - playerPack)*_cellHeight < (scrollViewHeight/2))
			{
				scrollViewShift = scrollViewHeight - ((totalPacks - playerPack)*_cellHeight);
			}
			else
			{
				scrollViewShift = scrollViewHeight/2;
			}

			float containerShiftYPos = _cellHeight*playerPack - scrollViewShift;
			_scrollContent.GetComponent<RectTransform>().localPosition = new Vector3(0, 
				                                          containerShiftYPos, 0);
		}

		public void PackClicked(int pack)
		{
			if (CandyBase.IsInteractionBlocked())
			{
				return;
			}

			CandyBase.DebugLog("Pack Clicked! :" + pack);
			// Locked packs are ignored without blocking interaction or playing a sound.
			bool shouldGoToLevel = (pack <= CryptoPlayerPrefs.GetInt ("currentPack"));

			if (shouldGoToLevel)
			{
				// Input stays blocked from here on; nothing in this method unblocks it.
				CandyBase.BlockInteraction();
				
				//play sound
				if (((Main)CandyBase.instance).soundEffectsOn)
				{
					_packCells[pack-1].GetComponent<AudioSource>().Play();
				}
				
				LevelSelect.instance.currentPack = pack;
				
				SlideOut(CandySlideDirection.Left, true);
				
				//only animate the main page, because this screen is gone.
				if (pack == Main.MainInstance().TotalPacks()) //loading the max pack level select
				{
					int playerPack = CryptoPlayerPrefs.GetInt ("currentPack");
					int playerLevel = CryptoPlayerPrefs.GetInt ("currentLevel");
					if (playerPack > pack)
					{
						//this is a new pack so they are on level 1 of the new unlocked pack
						playerLevel = 1;
					}
					
					LevelSelect.instance.currentPack = pack;
					Game.instance.currentLevel = playerLevel;
					
					//when on max pack, animate the game on top of the level select with the fill in city
					Game.instance.SlideIn(CandySlideDirection.Left);
				}
				else
				{
					LevelSelect.instance.SlideIn(CandySlideDirection.Left);
				}
			}
		}

		public void ScrollToTop()
		{
			ScrollRect scrollRect = gameObject.GetComponentInChildren<ScrollRect>();
			RectTransform scrollContent = (RectTransform)_scrollContent.transform;
			scrollRect.StopMovement();

			//multiply by damping factor twice to exceed (likely almost twice) the offset so we can snap back after that applied damping
			float velocity = -scrollContent.localPosition.y*2*(1.0f + scrollRect.decelerationRate);

			//move content a little above the top to make sure we have enough velocity to bounce back to the top... sometimes it stops right at the top without this
			scrollContent.localPosition = new Vector3(scrollContent.localPosition.x, scrollContent.localPosition.y - 1, scrollContent.localPosition.z);
			scrollRect.velocity = new Vector2(0, velocity);
		}

		public override void SlideIn(CandySlideDirection direction, bool isCover = false, float slideDuration = -1, float delay = 0)
		{
			// Pack visibility and scroll position are updated before the slide so the scene
			// appears already positioned.
			UpdatePackCells();

			base.SlideIn(direction, isCover, slideDuration, delay);
		}
	}
}

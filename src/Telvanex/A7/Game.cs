/*
 * Runs one word-soup board. The level's letters are laid out on a circle in the bowl, the player
 * drags across them to spell a word, and the word is checked against the level's solutions, which
 * are shown as rows of answer boxes. Update drives each frame: it routes touches either to noodle
 * dragging or to dictionary lookups on answer boxes, then fades the drag line out as neutral,
 * incorrect or solved. SetupLevel must run before StartLevel. It restores or creates the level's
 * saved state under a "pack{n}level{m}" key, and SaveGame writes that state back after solves,
 * hints and stirs. AdvanceLevel records progress, NextLevel shows the reward board, and
 * IncrementLevel loads the next level or opens the pack-complete and pack-intro boards, with
 * JpMessage onboarding steps woven into these paths.
 */
using System.Linq;
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJSON_Candy;
using static Telvanex.CandyBase;

namespace Telvanex.A7
{
    /// <summary>
    /// Scene controller for the soup board. Start publishes the live object through the static
    /// instance field, and the rest of the setup is deferred to the first Update.
    /// </summary>
    public class Game : CandyScene
    {
        /// <summary>
        /// Assigned in Start, so it refers to the most recently started Game.
        /// </summary>
        public static Game instance;

        public Color answerBoxOutlineNormalColor;
        public Color answerBoxTextNormalColor;
        public Color answerBoxKeywordColor;
        public Color answerBoxHintColor;
        public Color answerBoxDuplicateColor;
        public Color answerBoxTextDuplicateColor;
        public Color answerBoxTappedColor;
        public Color answerBoxTextTappedColor;

        /// <summary>
        /// World-space points that the drag line passes through. This class only reads the list,
        /// replaces it with an empty list after each clear animation, and uses its last point as
        /// the anchor when the line fades.
        /// </summary>
        public List<Vector3> bezierPoints;
        /// <summary>
        /// The normal colour is also the start colour for the incorrect and solution fades. Each
        /// fade moves from a start colour to an end colour at a rate of one full difference per
        /// bezierClearAnimationDuration.
        /// </summary>
        public Color bezierNormalColor;
        public Color bezierNeutralColor;
        public Color bezierIncorrectColor;
        public Color bezierSolutionColor;
        /// <summary>
        /// bezierNormalWidth is the drag width and also the neutral shrink rate per duration.
        /// bezierIncorrectMaxWidth is the width at which the incorrect line switches from growing
        /// to fading. bezierClearAnimationDuration is in seconds and divides Time.deltaTime into a
        /// per-frame fraction.
        /// </summary>
        public float bezierNormalWidth;
        public float bezierNeutralMinWidth;
        public float bezierIncorrectMaxWidth;
        public float bezierClearAnimationDuration;

        public AudioClip[] sinkLetterSounds;
        /// <summary>
        /// Every clip except the kSuperlative voice lines and the plus-one sounds is played through
        /// PlayAudioClip, and only when soundEffectsOn is set on Main.
        /// </summary>
        public AudioClip neutralSound;
        public AudioClip incorrectSound;
        public AudioClip solutionSound;
        public AudioClip keywordSound;
        public AudioClip hintSound;
        public AudioClip stirSound;

        /// <summary>
        /// Backing field for currentWord. Its setter hides the rim letters whenever the word
        /// becomes blank.
        /// </summary>
        private string _currentWord;
        /// <summary>
        /// _lastTimeTouched and _currentGuesses feed ShowKSuperlativeAsNeeded. StartLevel and each
        /// judged word reset the time, and a kSuperlative check resets the guess count.
        /// </summary>
        private float _lastTimeTouched;
        private int _currentGuesses;
        /// <summary>
        /// First unsolved solution in level order, with the keyword held back until it is the only
        /// one left. It is recomputed by AssignNotificationWord when the level starts and whenever
        /// this word gets solved.
        /// </summary>
        public string shallowNotificationWord;
        /// <summary>
        /// Set to true by IncrementLevel. Nothing in this class clears it.
        /// </summary>
        public bool levelIncremented;

        /// <summary>
        /// One-based level within LevelSelect.instance.currentPack. It forms the saved-state key
        /// together with the pack.
        /// </summary>
        public int currentLevel;
        /// <summary>
        /// Zeroed by every SetupLevel call.
        /// </summary>
        public int currentFreeHintShownCount;
        /// <summary>
        /// Letters in their current bowl order. Stir rewrites this order so that SaveGame persists
        /// the shuffled layout.
        /// </summary>
        private string[] _currentChars;
        private string _currentKeyword;
        /// <summary>
        /// Solutions in display order, always taken from the level definition and never from saved
        /// state. The set copy exists for quick membership tests when a drag ends.
        /// </summary>
        private string[] _levelSolutions;
        private HashSet<string> _levelSolutionsSet;
        /// <summary>
        /// Words the player has found or fully revealed by hints. When its count equals
        /// _levelSolutions.Length, Update advances the level and replaces it with an empty set.
        /// </summary>
        private HashSet<string> _currentSolved;
        /// <summary>
        /// Maps each hinted solution to its revealed prefix. For example, "SOU" means the first
        /// three boxes of "SOUP" are shown as hints.
        /// </summary>
        private Dictionary<string, string> _currentHints;
        /// <summary>
        /// One AnswerBox per letter for each solution, with the array index equal to the letter
        /// index. Hint and the save-restore code rely on that index match.
        /// </summary>
        private Dictionary<string, AnswerBox[]> _currentAnswerBoxes;

        /// <summary>
        /// Noodles in layout order around the bowl. Stir replaces this list with the shuffled
        /// order.
        /// </summary>
        private List<SoupNoodle> _currentSoupNoodles;
        /// <summary>
        /// Rim letters currently shown, in the order they were added. AddToRim appends to it and
        /// ClearRim empties it.
        /// </summary>
        private List<RimLetter> _currentRimLetters;
        /// <summary>
        /// Rim letters are keyed by letter plus letterOrder, such as "A0" and "A3", so repeated
        /// letters in one level each get their own entry.
        /// </summary>
        private Dictionary<string, RimLetter> _soupRimLetters;

        /// <summary>
        /// State for the staged "+1" hint animation. _hintsAnimating counts what is left,
        /// _hintsAnimatedSoFar picks the sound, and _hintsAnimatingDelay spaces the steps.
        /// </summary>
        private int _hintsAnimating;
        private int _hintsAnimatedSoFar;
        private float _hintsAnimatingDelay;
        /// <summary>
        /// True while the free hint button's in tween has played and its out tween has not. It
        /// stops either tween from being restarted twice.
        /// </summary>
        private bool _freeHintButtonShowing;
        /// <summary>
        /// Set by StartOnBoardLevel so that the next BringFreeHintInIfWarranted call runs
        /// ShowOnBoarding even on pack 1, level 1.
        /// </summary>
        private bool _startedOnBoarding;

        private Noodle _noodle;
        /// <summary>
        /// Colour and width last passed to DrawBezier. The clear animations read these back each
        /// frame to continue from where the previous frame stopped.
        /// </summary>
        private Color _currentBezierColor;
        private float _currentBezierWidth;
        /// <summary>
        /// At most one of these three flags drives the fade in Update, which checks them in the
        /// order neutral, incorrect, solution. While any of them is set, touch input is ignored.
        /// </summary>
        private bool _clearBezierNeutral;
        private bool _clearBezierIncorrect;
        private bool _clearBezierSolution;

        private AudioSource _gameAudioSource;
        private GameObject _blackboard;
        private GameObject _noodleCanvas;
        private GameObject _answerCanvas;
        private GameObject _levelTitle;
        public GameObject kSuperlative;
        private GameObject _hintButton;
        private GameObject _freeHintButton;
        private GameObject _devButton;
        private GameObject _soupBowl;
        private GameObject _jpHand;
        private SpriteRenderer _soupPlateSpriteRenderer;

        /// <summary>
        /// Distance from the canvas centre to each noodle's centre, computed once in InitAndShow
        /// and reused by SetupLevel, Stir and AddToRim.
        /// </summary>
        private float _noodlePositionRadius;
        /// <summary>
        /// _dragging lasts from the first noodle touch until the touch ends. _dictLookup lasts from
        /// touching a solved answer box until release, and _touchedAnswer names that solution.
        /// </summary>
        private bool _dragging;
        private bool _wasTouched;
        private bool _dictLookup;
        private string _touchedAnswer;
        /// <summary>
        /// Cached in StartAfterStart from the DOTweenAnimation components with ids "Soup_IN" and
        /// "JP_IN". StartLevel and AdvanceLevel restart them.
        /// </summary>
        private Tween _soupTweenIn;
        private Tween _handTweenIn;
        /// <summary>
        /// Sprite lookups keyed by sprite name. ShowKSuperlative, NextLevel and the pack boards
        /// build those names from strings and numbers.
        /// </summary>
        private Dictionary<string, Sprite> _kSuperlativeSprites;
        private Dictionary<string, Sprite> _superlativeSprites;
        private Dictionary<string, Sprite> _packIconSprites;

        /// <summary>
        /// World y of the blackboard, saved by PackComplete before it moves the board away.
        /// PackIntro and GoHome read it back.
        /// </summary>
        private float _blackBoardY;

        private Sprite _voodooHandSprite;
        private Sprite _normalHandSprite;

        /// <summary>
        /// _currentSophistication is the points total shown during the count-up, and
        /// _sophisticationAnimating is how many points are still to tick. _sophisticationUpdated
        /// records whether the new total is already saved.
        /// </summary>
        private int _currentSophistication;
        private int _sophisticationAnimating;
        private bool _sophisticationUpdated;

        /// <summary>
        /// Set by NextLevel while the reward board is up. Any touch then runs Shortcut and skips
        /// straight to the next level.
        /// </summary>
        private bool _shortcutPossible;

        /// <summary>
        /// Start time of the current tap sequence and how many quick taps it holds. The tapCount
        /// setter opens the drag help message on the third tap.
        /// </summary>
        private DateTime _tapsStarted;
        private int _tapCount;

        /// <summary>
        /// Last incorrect word. Repeating it straight away may trigger the dictionary disclaimer
        /// message.
        /// </summary>
        private string _previouslyGuessedWord;

        private Button _stirButtonButton;

        /// <summary>
        /// Number of noodles still popping after a stir.
        /// </summary>
        private int _stirPopCount;

        /// <summary>
        /// Furthest pack and level read from preferences at the moment a level is completed. Points
        /// are awarded only when the finished level is that furthest one.
        /// </summary>
        private int _sophisticationPack;
        private int _sophisticationLevel;

        /// <summary>
        /// Set by FreeHint and consumed by FreeHintPlayRewardedVideo, so the video is only
        /// presented after a real button click.
        /// </summary>
        private bool _userClickedFreeHintButton;

        /// <summary>
        /// Set in Start and cleared on the first Update, which then runs StartAfterStart exactly
        /// once.
        /// </summary>
        private bool started;

        public string currentWord
        {
            get
            {
                return _currentWord;
            }
            set
            {
                _currentWord = value;
                // A blank or whitespace-only word hides every rim letter. This is how
                // ClearNoodleTouch clears the rim when it resets the word.
                if (_currentWord.Trim().Equals(string.Empty))
                {
                    ClearRim();
                }
            }
        }

		public bool wasTouched
		{
			get
			{
				return _wasTouched;
			}
			set
			{
				_wasTouched = value;
			}
		}

        public int tapCount
        {
            get
            {
                return _tapCount;
            }
            set
            {
                _tapCount = value;

                // On the third quick tap on a single letter, while no JpMessage is open, the count
                // resets and a drag-help message opens. Pass-through interaction is allowed so the
                // player can still touch the plate, and touching it closes the message.
                if((_tapCount == 3) && !JpMessage.instance.gameObject.activeSelf)
                {
                    _tapCount = 0;

					// start tips onboarding
                    JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_UNRELATED_MESSAGE;
					JpMessage.instance.continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE;
					JpMessage.instance.jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_NONE;
					JpMessage.instance.allowPassThroughInteraction = true;
					JpMessage.instance.animateText = true;
                    JpMessage.instance.text1 = "Drag your finger from letter to letter to form words!";
                    JpMessage.instance.setupAction = () =>{
                        JpMessage.instance.text1CustomY = 7.75f;
                        JpMessage.instance.text1CustomSize = 77;
                        // Raises the soup bowl onto the "UI Elements" sorting layer so it draws
                        // above the message overlay, and makes the noodle line opaque while the
                        // help is showing.
                        JpMessage.instance.MoveObjectToLayerWithSortingLayer(GameObject.Find("Soup Bowl"), 8, "UI Elements", 1000, 1, true, 2);
                        GameObject.Find("Noodle").GetComponent<Noodle>().RenderOpaque();
                    };
                    JpMessage.instance.plateTouchedAction = () =>{
                        JpMessage.instance.NextAction();
                    };
                    JpMessage.instance.nextAction = () =>{
                        JpMessage.instance.Close();
                    };
                    JpMessage.instance.finalAction = () =>{
                        // Undoes the setup action: the bowl returns to the "Default" layer and the
                        // noodle line goes back to its faded rendering.
                        JpMessage.instance.MoveObjectToLayerWithSortingLayer(GameObject.Find("Soup Bowl"), 0, "Default", -1000, 1, true, 2);
						GameObject.Find("Noodle").GetComponent<Noodle>().RenderFade();
                    };
                    JpMessage.instance.Show();
                }
            }
        }

        public int stirPopCount
        {
            get
            {
                return _stirPopCount;
            }
            set
            {
                _stirPopCount = value;

                // Stir sets this to the number of noodles and blocks interaction. When the count
                // reaches zero through this setter, the stir button is re-enabled and interaction
                // is unblocked.
                if(_stirPopCount == 0)
                {
                    _stirButtonButton.interactable = true;
                    UnblockInteraction();
                }
            }
        }

        /// <summary>
        /// Only publishes the instance and raises started. The scene lookups happen on the first
        /// Update in StartAfterStart.
        /// </summary>
        void Start ()
        {
            instance = this;
            started = true;
		}

		/// <summary>
		/// Caches scene objects found by name, resets the input state, and builds the sprite
		/// lookups. Each GameObject.Find needs an active object with exactly that name, or the
		/// later component access fails.
		/// </summary>
		private void StartAfterStart()
		{
			_gameAudioSource = GetComponent<AudioSource>();

			_blackboard = GameObject.Find("Game Blackboard");
			_noodleCanvas = GameObject.Find("Noodle Canvas");
			_answerCanvas = GameObject.Find("Answer Canvas");
			_levelTitle = GameObject.Find("Game Level Title");
			kSuperlative = GameObject.Find("kSuperlative");
			_hintButton = GameObject.Find("Hint Button");
			_freeHintButton = GameObject.Find("Free Hint Button");
			_devButton = GameObject.Find("Dev Advance Button");
			_soupBowl = GameObject.Find("Soup Bowl");
			_jpHand = GameObject.Find("JP's Hand");
			_stirButtonButton = GameObject.Find("Stir Button").GetComponent<Button>();

			// Assigning through the property calls ClearRim. At this point _soupRimLetters is
			// still null, so that call does nothing.
			currentWord = string.Empty;
			_dragging = false;
			_wasTouched = false;
			_dictLookup = false;
			_touchedAnswer = string.Empty;
			bezierPoints = new List<Vector3>();
			_noodle = GameObject.Find("Noodle").GetComponent<Noodle>();
			_soupPlateSpriteRenderer = GameObject.Find("Soup Bowl").GetComponent<SpriteRenderer>();
			// Keeps the first DOTweenAnimation whose tween id is "Soup_IN". StartLevel calls
			// Restart on it, so the bowl must carry an animation with that id.
			foreach (DOTweenAnimation doTweenAnimation in GameObject.Find("Soup Bowl").GetComponents<DOTweenAnimation>())
			{
				if (doTweenAnimation.tween.id.Equals("Soup_IN"))
				{
					_soupTweenIn = doTweenAnimation.tween;
					break;
				}
			}
			foreach (DOTweenAnimation doTweenAnimation in GameObject.Find("JP's Hand").GetComponents<DOTweenAnimation>())
			{
				if (doTweenAnimation.tween.id.Equals("JP_IN"))
				{
					_handTweenIn = doTweenAnimation.tween;
					break;
				}
			}

			// The voodoo hand sprite sits in the kSuperlative sheet and is taken out separately.
			// Every other sprite is keyed by name, such as "a7_kSuperlative3", for
			// ShowKSuperlative; Dictionary.Add throws if two sprites share a name.
			Sprite[] kSuperlativeSprites = Resources.LoadAll<Sprite>("Sprites/kSuperlatives");
			_kSuperlativeSprites = new Dictionary<string, Sprite>();
			for (int i = 0; i < kSuperlativeSprites.Length; i++)
			{
				if (kSuperlativeSprites[i].name.Equals("a7_hand_voodoo"))
				{
					_voodooHandSprite = kSuperlativeSprites[i];
				}
				else
				{
					_kSuperlativeSprites.Add(kSuperlativeSprites[i].name, kSuperlativeSprites[i]);
				}
			}
			Sprite[] superlativeSprites = Resources.LoadAll<Sprite>("Sprites/superlatives");
			_superlativeSprites = new Dictionary<string, Sprite>();
			for (int i = 0; i < superlativeSprites.Length; i++)
			{
				_superlativeSprites.Add(superlativeSprites[i].name, superlativeSprites[i]);
			}
			// Only sprites whose names start with "a7_icon_completion_pack" are kept, taken from
			// both sheets. PackComplete and PackIntro append the pack number to that prefix to
			// find a pack's icon.
			Sprite[] cafeIconsSheet1 = Resources.LoadAll<Sprite>("Sprites/cafeIcons_1");
			Sprite[] cafeIconsSheet2 = Resources.LoadAll<Sprite>("Sprites/cafeIcons_2");
			_packIconSprites = new Dictionary<string, Sprite>();
			for (int i = 0; i < cafeIconsSheet1.Length; i++)
			{
				string spriteName = cafeIconsSheet1[i].name;
				if (spriteName.StartsWith("a7_icon_completion_pack"))
				{
					_packIconSprites.Add(spriteName, cafeIconsSheet1[i]);
				}
			}
			for (int i = 0; i < cafeIconsSheet2.Length; i++)
			{
				string spriteName = cafeIconsSheet2[i].name;
				if (spriteName.StartsWith("a7_icon_completion_pack"))
				{
					_packIconSprites.Add(spriteName, cafeIconsSheet2[i]);
				}
			}
			// Finds the normal hand sprite, which SetupLevel switches back to on every pack except
			// the second-to-last one.
			Sprite[] uiElements = Resources.LoadAll<Sprite>("Sprites/UI_elements");
			for (int i = 0; i < uiElements.Length; i++)
			{
                if (uiElements[i].name.Equals("a7_hand"))
                {
                    _normalHandSprite = uiElements[i];
                }
            }
		}

        void Update ()
        {
            // Deferred setup, run on the first frame only.
            if(started)
            {
                started = false;
                StartAfterStart();
            }

            // Touches are handled either when the reward board can be skipped, or when Main
            // exists, interaction is not blocked, no popup is open (or the open JpMessage allows
            // pass-through), and no drag line is still fading out.
            if(_shortcutPossible || (((Main.MainInstance() != null) && !IsInteractionBlocked() && 
                ((CandyBase.instance.currentPopup == null) || (JpMessage.instance.gameObject.activeSelf && JpMessage.instance.allowPassThroughInteraction)) && 
                !_clearBezierNeutral && !_clearBezierIncorrect && !_clearBezierSolution)))
            {
                // handle touches
                Vector3 position = Vector3.zero;

                // position keeps the coordinates of the last touch processed this frame. It stays
                // Vector3.zero when no touch began or continued a drag.
                foreach (Touch touch in Input.touches)
                {
                    // During a drag, every touch phase, including Moved and Stationary, feeds the
                    // noodle checks, so the line keeps following the finger.
                    if ((touch.phase == TouchPhase.Began) || _dragging)
                    {
                        // While the reward board is up, any touch skips it instead of playing.
                        if(_shortcutPossible)
                        {
                            Shortcut();
                        }
                        else
                        {
                            _wasTouched = true;
                            position = touch.position;

                            // Noodles take priority. An answer box is only tested when the finger
                            // is not on a noodle and no lookup is already running.
                            if (CheckTouchingNoodles(position))
                            {
                                CheckNoodleTouch(position);
                            }
                            else if(!_dictLookup)
                            {
                                CheckAnswerBoxTouched(position);
                            }
                        }
                    }
                    // On release, tap detection runs first and then the gesture is finished: a
                    // drag is judged as a word, and a lookup opens the dictionary view.
                    if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
                    {
                        if(_wasTouched)
                        {
                            CheckForTap(position);
                            _wasTouched = false;

                            if (_dragging)
                            {
                                ClearNoodleTouch();
                            }
                            else if(_dictLookup)
                            {
                                ClearAnswerBoxTap();
                            }
                        }
                    }
                }

                // After all touches are processed, the free end of the line follows the last
                // processed position.
                if (_dragging)
                {
                    DrawBezier(position, bezierNormalWidth, bezierNormalColor);
                }
            }

            // are we doing something else?
            else if (bezierPoints.Count > 0)
            {
                // neutral (line just disappears)?
                if (_clearBezierNeutral)
                {
                    // The neutral line shrinks by bezierNormalWidth per full duration. For
                    // example, a width of 0.2 with a duration of 0.5 s at 60 fps loses about
                    // 0.0067 per frame and disappears after about 30 frames.
                    float tPercent = Time.deltaTime / bezierClearAnimationDuration;

                    float newWidth = _currentBezierWidth - bezierNormalWidth * tPercent;
                    // Passing the last point as the position means DrawBezier adds no free end,
                    // because a clear flag is set, so the line shrinks in place.
                    DrawBezier(bezierPoints[bezierPoints.Count - 1], newWidth, bezierNeutralColor);
                    if (newWidth <= 0)
                    {
                        // Clearing the flag, the points and the drawn noodle reopens touch input
                        // on the next frame.
                        _clearBezierNeutral = false;
                        bezierPoints = new List<Vector3>();
                        _noodle.Clear();
                    }
                }
                // incorrect (line gets larger, transparent, then disappears)?
                else if (_clearBezierIncorrect)
                {
                    float tPercent = Time.deltaTime / bezierClearAnimationDuration;

                    // The incorrect line widens at a rate of (max − normal) per duration. Once it
                    // passes bezierIncorrectMaxWidth, the colour target switches from "normal to
                    // incorrect" to "incorrect to transparent".
                    float newWidth = _currentBezierWidth + (bezierIncorrectMaxWidth - bezierNormalWidth) * tPercent;
                    Color colorStart = bezierNormalColor;
                    Color colorEnd = bezierIncorrectColor;
                    if (newWidth > bezierIncorrectMaxWidth)
                    {
                        // At the phase switch, a red channel above the incorrect colour's red is
                        // snapped to bezierIncorrectColor, so the transparent fade starts from
                        // that colour.
                        if (_currentBezierColor.r > bezierIncorrectColor.r)
                        {
                            _currentBezierColor = bezierIncorrectColor;
                        }

                        colorStart = bezierIncorrectColor;
                        colorEnd = new Color(bezierIncorrectColor.r, bezierIncorrectColor.g, bezierIncorrectColor.b, 0);
                    }

                    // Each channel moves by its start-to-end difference times the frame fraction,
                    // so one full duration carries the colour from start to end.
                    float newR = _currentBezierColor.r + (colorEnd.r - colorStart.r) * tPercent;
                    float newG = _currentBezierColor.g + (colorEnd.g - colorStart.g) * tPercent;
                    float newB = _currentBezierColor.b + (colorEnd.b - colorStart.b) * tPercent;
                    float newA = _currentBezierColor.a + (colorEnd.a - colorStart.a) * tPercent;
                    _currentBezierColor = new Color(newR, newG, newB, newA);

                    DrawBezier(bezierPoints[bezierPoints.Count - 1], newWidth, _currentBezierColor);
                    // The animation ends when the alpha reaches zero, not when the width does. The
                    // width keeps growing until then.
                    if (newA <= 0)
                    {
                        _clearBezierIncorrect = false;
                        bezierPoints = new List<Vector3>();
                        _noodle.Clear();
                    }
                }
                // correct (line gets brighter, then disappears)?
                else if (_clearBezierSolution)
                {
                    float tPercent = Time.deltaTime / bezierClearAnimationDuration;

                    // The solution line first moves from the normal colour toward
                    // bezierSolutionColor at normal width. Once its red matches and its alpha is
                    // below the target, it fades toward a transparent copy.
                    Color colorStart = bezierNormalColor;
                    Color colorEnd = bezierSolutionColor;
                    if ((_currentBezierColor.r == bezierSolutionColor.r) && (_currentBezierColor.a < bezierSolutionColor.a))
                    {
                        colorStart = bezierSolutionColor;
                        colorEnd = new Color(bezierSolutionColor.r, bezierSolutionColor.g, bezierSolutionColor.b, 0);
                    }

                    // A red channel pushed below zero restarts the fade from the exact solution
                    // colour, with the transparent copy as the target.
                    if (_currentBezierColor.r < 0)
                    {
                        _currentBezierColor = bezierSolutionColor;
                        colorStart = bezierSolutionColor;
                        colorEnd = new Color(bezierSolutionColor.r, bezierSolutionColor.g, bezierSolutionColor.b, 0);
                    }

                    float newR = _currentBezierColor.r + (colorEnd.r - colorStart.r) * tPercent;
                    float newG = _currentBezierColor.g + (colorEnd.g - colorStart.g) * tPercent;
                    float newB = _currentBezierColor.b + (colorEnd.b - colorStart.b) * tPercent;
                    float newA = _currentBezierColor.a + (colorEnd.a - colorStart.a) * tPercent;

                    DebugLog("NEW ALPHA: " + newA);

                    _currentBezierColor = new Color(newR, newG, newB, newA);

                    DrawBezier(bezierPoints[bezierPoints.Count - 1], bezierNormalWidth, _currentBezierColor);
                    if (newA <= 0)
                    {
                        _clearBezierSolution = false;
                        bezierPoints = new List<Vector3>();
                        _noodle.Clear();

                        // If the found word was the last one, the level advances when its line
                        // finishes. The solved set is emptied first so the branch below does not
                        // advance a second time.
                        if (_currentSolved.Count == _levelSolutions.Length)
                        {
                            _currentSolved = new HashSet<string>();
                            AdvanceLevel();
                        }
                    }
                }
            }
            else
            {
                // No line to animate. This happens when a hint completes a word: ShowSolution sets
                // _clearBezierSolution while bezierPoints is empty, so the flags are simply
                // dropped here.
                _clearBezierNeutral = false;
                _clearBezierIncorrect = false;
                _clearBezierSolution = false;

                // Handles completion when the last word was solved without a drag line, for
                // example by a hint. The Length check keeps a level with no solutions from
                // advancing.
                if (_levelSolutions.Length > 0 && _currentSolved.Count == _levelSolutions.Length)
                {
                    _currentSolved = new HashSet<string>();
                    AdvanceLevel();
                }
            }
        }

        public void InitAndShow()
        {
            // calculate _noodlePositionRadius
            GameObject tempNoodle = (GameObject)Instantiate(Resources.Load("Prefabs/SoupNoodle"));
            // Radius = (scaled canvas width − scaled noodle width) / 2, so a noodle centred on the
            // circle stays inside the canvas. For example, a canvas 10 wide and a noodle 2 wide
            // give a radius of 4.
            _noodlePositionRadius = (_noodleCanvas.transform.localScale.x * _noodleCanvas.GetComponent<RectTransform>().rect.width - tempNoodle.transform.localScale.x * tempNoodle.GetComponent<RectTransform>().rect.width) / 2f;
            Destroy(tempNoodle);

            // set up the selected level and start it (if no onboarding is going on)
            SetupLevel(LevelSelect.instance.currentPack, currentLevel);

            if (NoOnBoardingCanStartLevel())
            {
                StartLevel();
                Main.MainInstance().AwardLoginRewardIfPossible();
            }
            else
            if (CryptoPlayerPrefs.GetInt("onBoardStep") != (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_EMPTY)
            {
                DebugLog("############ --- ###### CALLING ONBOARDING -- 1");
                ShowOnBoarding();
            }
        }

        
    public AnswerBox[] AnswerBoxesForWord(string word)
    {
        // Throws KeyNotFoundException for any word that is not a solution of the current level.
        return _currentAnswerBoxes[word];
    }

    /// <summary>
    /// CheckTouchingNoodles ignores noodles that are not interactable, so this freezes letter input
    /// during onboarding.
    /// </summary>
    public void DisableLettersForOnBoarding()
    {
        foreach(SoupNoodle sn in _currentSoupNoodles)
         {
         	sn.interactable = false;
        }
    }

    public void EnableLettersForOnBoarding()
    {
       foreach(SoupNoodle sn in _currentSoupNoodles)
         {
         	sn.interactable = true;
        }
    }

    /// <summary>
    /// Only the first noodle showing this letter is sunk. If the letter repeats, the other noodles
    /// stay untouched.
    /// </summary>
    public void SinkLetterForOnBoarding(string charString)
    {
        foreach(SoupNoodle sn in _currentSoupNoodles)
         {
         	if(sn.GetComponent<Text>().text.Equals(charString))
         	{
				sn.interactable = false;
         		sn.Sink(false);
         		break;
         	}
        }
    }

    /// <summary>
    /// Mirror of SinkLetterForOnBoarding: pops the first matching noodle and makes it touchable
    /// again.
    /// </summary>
    public void PopLetterForOnBoarding(string charString)
    {
        foreach(SoupNoodle sn in _currentSoupNoodles)
         {
         	if(sn.GetComponent<Text>().text.Equals(charString))
         	{
         		sn.Pop(false);
				sn.interactable = true;
         		break;
         	}
        }
    }

		/// <summary>
		/// Returns false only when the saved onBoardStep equals A7_ONBOARDING_STEP_EMPTY. Every
		/// other value lets the level start immediately.
		/// </summary>
		private bool NoOnBoardingCanStartLevel()
        {
            if (CryptoPlayerPrefs.GetInt("onBoardStep") == (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_EMPTY)
            {
                return false;
            }

            return true;
        }

      	/// <summary>
      	/// Chooses at most one JpMessage sequence from the current pack and level plus the saved
      	/// flags, in the order the branches appear, and shows it. Interaction is unblocked first so
      	/// the message can be used.
      	/// </summary>
      	private void ShowOnBoarding()
        {
        	Main.MainInstance().UnblockInteraction();
       		int currentPack = LevelSelect.instance.currentPack;

       		DebugLog("############ --- ###### SHOW ONBOARDING???");

			// Pack 1, level 1, with the saved step at A7_ONBOARDING_STEP_EMPTY, begins the guided
			// sequence at step 2.
			if(currentPack == 1 && currentLevel == 1 && (CryptoPlayerPrefs.GetInt("onBoardStep") == (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_EMPTY))
			{
	        	DebugLog("############ --- ###### ONBOARDING STARTED???");
	            JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_2;
	            JpMessage.instance.Show();
			}
	        else
	        if ((currentPack == 1) && ((currentLevel == 2) || (currentLevel == 3)) && (CryptoPlayerPrefs.GetInt("onBoardStep") != (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_EMPTY))
	        {
	            // On pack 1, levels 2 and 3, the step is reloaded from preferences unless the
	            // message is already at step 5 or 7, which are kept as they are.
	            if ((JpMessage.instance.onBoardStep != A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_5) &&
	                (JpMessage.instance.onBoardStep != A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_7))
	            {
	                JpMessage.instance.onBoardStep = (A7_ONBOARDING_STEPS)CryptoPlayerPrefs.GetInt("onBoardStep");
	            }

	            if ((JpMessage.instance.onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_6) ||
	                (JpMessage.instance.onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_7))
	            {
	                // At steps 6 and 7, progress already loaded for this level is dropped from
	                // memory so the guided words can be found again.
	                if (_currentSolved.Count > 0)
	                {
	                    _currentSolved = new HashSet<string>();
	                }
	            }

	            JpMessage.instance.Show();
	        }
		    // start "milestone" onboarding whenever the appropriate level is reached
	        else
	        if((currentPack == 1) && (currentLevel == 7) && (CryptoPlayerPrefs.GetInt("worldTourOnBoardShown") == 0))
	        {
                // Each milestone message shows once. Its preference flag must still be 0, and the
                // flag is not set in this class.
                JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_10;
				JpMessage.instance.Show();
	        }
	        else
	        if((currentPack == 2) && (currentLevel == 2) && (CryptoPlayerPrefs.GetInt("starsOnBoardShown") == 0))
	        {
                JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_11;
				JpMessage.instance.Show();
	        }
	        else
	        if((currentPack == 3) && (currentLevel == 7) && (CryptoPlayerPrefs.GetInt("dictionaryOnBoardShown") == 0))
	        {
                JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_12;
                JpMessage.instance.Show();
	        }
	        else
	        if((currentPack == 4) && (currentLevel == 1) && (CryptoPlayerPrefs.GetInt("tooCleverOnBoardShown") == 0))
	        {
				JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_13;
				JpMessage.instance.Show();
	        }
	        else
	        if((currentPack == Main.MainInstance().TotalPacks() - 1) && (currentLevel == 1) && (CryptoPlayerPrefs.GetInt("voodooOnBoardShown") == 0))
	        {
	            // The second-to-last pack gets the A7_ONBOARDING_VOODOO message and the last pack
	            // gets A7_ONBOARDING_TERMINAL, each on its level 1.
	            JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_VOODOO;
	            JpMessage.instance.Show();
	        }
	        else
	        if((currentPack == Main.MainInstance().TotalPacks()) && (currentLevel == 1) && (CryptoPlayerPrefs.GetInt("terminalOnBoardShown") == 0))
	        {
	            JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_TERMINAL;
	            JpMessage.instance.Show();
	        }
        }

        private void PlayAudioClip(AudioClip audioClip){
            // PlayOneShot lets clips overlap instead of cutting each other off.
            _gameAudioSource.PlayOneShot(audioClip);
        }

        private void DrawBezier(Vector3 currentPosition, float width, Color color)
        {
            // With no points there is nothing to draw, and the stored colour and width are left
            // unchanged.
            if(bezierPoints.Count == 0)
            {
                return;
            }

            _currentBezierColor = color;
            _currentBezierWidth = width;

            // Works on a copy with z set to −0.01 for every point, so bezierPoints itself is never
            // modified here.
            List<Vector3> calcBezierPoints = new List<Vector3>();

            foreach(var bezierPoint in bezierPoints)
            {
                calcBezierPoints.Add(new Vector3(bezierPoint.x, bezierPoint.y, -0.01f));
            }

            if(currentPosition != calcBezierPoints[calcBezierPoints.Count - 1])
            {
                // The free end that follows the finger is only appended during a live drag. During
                // a clear animation the line is drawn exactly through the stored points.
                if(!_clearBezierNeutral && !_clearBezierIncorrect && !_clearBezierSolution)
                {
                    Vector3 newBezierPoint = Camera.main.ScreenToWorldPoint(currentPosition);
                    calcBezierPoints.Add(new Vector3(newBezierPoint.x, newBezierPoint.y, -0.01f));
                }
            }

            _noodle.DrawNoodle(calcBezierPoints, width, color);
        }

        /// <summary>
        /// Builds a level in this order: title and state, letters and rim letters, answer box
        /// layout, restored solved and hinted boxes, then the hand sprite. StartLevel must follow
        /// to show the bowl and set the box alphas.
        /// </summary>
        public void SetupLevel(int pack, int level)
        {
            LevelSelect.instance.currentPack = pack;
            currentLevel = level;
            currentFreeHintShownCount = 0;

            DebugLog("#### ---- #### Setup Level so FreeHintShownCount = " + currentFreeHintShownCount);

            // levelTitles is indexed by pack − 1, so packs are one-based.
            _levelTitle.GetComponent<Text>().text = Main.MainInstance().levelTitles[pack - 1] + " #" + level;

            _currentSolved = new HashSet<string>();
            _currentHints = new Dictionary<string, string>();

            // For example, pack 2, level 5 gives "pack2level5". SaveGame, ClearSavedGame and
            // CheckNoodleTouch build the same key.
            string gameStateJsonKey = "pack" + pack + "level" + level;
            string levelDefinition = Main.MainInstance().LevelDefinitionForLevelAndPack(level, pack);

            // Saved progress is reused only when the stored levelDefinition equals the current
            // one. Otherwise the fresh letters and keyword are saved with empty solved and hint
            // data.
            if ((Main.MainInstance().gameState[gameStateJsonKey] != null) && levelDefinition.Equals(Main.MainInstance().gameState[gameStateJsonKey]["levelDefinition"]))
            {
                int solvedCount = Main.MainInstance().gameState[gameStateJsonKey]["solved"] == null ? 0 : Main.MainInstance().gameState[gameStateJsonKey]["solved"].Count;

                for (int solvedIndex = 0; solvedIndex < solvedCount; solvedIndex++)
                {
                    _currentSolved.Add(Main.MainInstance().gameState[gameStateJsonKey]["solved"][solvedIndex]);
                }

                // The "hinted" entry must be a JSON object. Each key is a word and each value is
                // its revealed prefix.
                foreach (string hintedWord in ((JSONClass)Main.MainInstance().gameState[gameStateJsonKey]["hinted"]).m_Dict.Keys)
                {
                    _currentHints.Add(hintedWord, Main.MainInstance().gameState[gameStateJsonKey]["hinted"][hintedWord]);
                }

                int charCount = Main.MainInstance().gameState[gameStateJsonKey]["chars"].Count;
                _currentChars = new string[charCount];
                for (int charIndex = 0; charIndex < charCount; charIndex++)
                {
                    _currentChars[charIndex] = Main.MainInstance().gameState[gameStateJsonKey]["chars"][charIndex];
                }

                _currentKeyword = Main.MainInstance().gameState[gameStateJsonKey]["keyword"];

                DebugLog("LOADED SOLVED (" + solvedCount + "): " + _currentSolved +
                "\nLOADED HINTS (" + _currentHints.Keys.Count + "): " + _currentHints +
                "\nLOADED CHARS (" + charCount + "): " + _currentChars +
                "\nKEYWORD: " + _currentKeyword);
            }
            else
            {
                _currentChars = Main.MainInstance().GetCharsForPackAndLevel(pack, level);
                _currentKeyword = Main.MainInstance().GetKeywordForPackAndLevel(pack, level);
                SaveGame();
            }

            // Solutions always come from the level definition, so restored solved words are
            // matched against the current list.
            _levelSolutions = Main.MainInstance().GetSolutionsForPackAndLevel(pack, level);
            _levelSolutionsSet = new HashSet<string>(_levelSolutions);

            // Removes noodles and rim letters from a previous level by their clone names. Destroy
            // takes effect at the end of the frame, and the lists below are cleared so only the
            // new objects are tracked.
            foreach(Transform child in _noodleCanvas.transform)
            {
                if(child.gameObject.name.Equals("SoupNoodle(Clone)") || child.gameObject.name.Equals("RimLetter(Clone)"))
                {
                    Destroy(child.gameObject);
                }
            }

            // Letters start at π/2 (the top) and step counter-clockwise by 2π/n. With 4 letters
            // they sit at 90°, 180°, 270° and 0°: top, left, bottom, right.
            float chunk = (Mathf.PI / 2f);
            float chunkMax = (2f * Mathf.PI);
            float chunkForLetter = chunkMax / _currentChars.Length;
            int currentLetterIndex = 0;

            // Noodles are drawn at 1.1× for five letters or fewer and 0.9× above that. Rim letters
            // always use 1.1×.
            float letterCountScale = 1.1f;
            float baseCountScale = letterCountScale;
            if(_currentChars.Length > 5)
            {
                letterCountScale = 0.9f;
            }

            if(_currentSoupNoodles == null)
            {
                _currentSoupNoodles = new List<SoupNoodle>();
            }
            else
            {
                _currentSoupNoodles.Clear();
            }

            if(_currentRimLetters == null)
            {
                _currentRimLetters = new List<RimLetter>();
            }
            else
            {
                _currentRimLetters.Clear();
            }

            if(_soupRimLetters == null)
            {
                _soupRimLetters = new Dictionary<string, RimLetter>();
            }
            else
            {
                _soupRimLetters.Clear();
            }

            int letterOrder = 0;

            foreach (string letter in _currentChars)
            {
                // letters
                GameObject newLetter = (GameObject)Instantiate(Resources.Load("Prefabs/SoupNoodle"));
                newLetter.GetComponent<SoupNoodle>().letterOrder = letterOrder;
                newLetter.GetComponent<Text>().text = letter;
                newLetter.GetComponent<Text>().font = Resources.Load<Font>("Fonts/" + "noodle_" + ((int)Main.MainInstance().SoupForPack((Main.PACK_CAFES)(LevelSelect.instance.currentPack))) + "_209");
                newLetter.transform.SetParent(_noodleCanvas.transform);
                newLetter.transform.localScale = new Vector3((CandyBase.instance.transform.localScale.x * newLetter.transform.localScale.x) * letterCountScale, (CandyBase.instance.transform.localScale.x * newLetter.transform.localScale.y) * letterCountScale, 1.0f);
                // Even positions tilt negative and odd positions positive, each by 12° ×
                // (0–99)/100, which is at most 11.88°.
                float localRotation = (letterOrder % 2 == 0 ? -1f : 1f) * (12f * UnityEngine.Random.Range(0, 100) / 100f);
                newLetter.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, localRotation));
                float chunkForWord = chunk + chunkForLetter * currentLetterIndex;
                float cosForWord = Mathf.Cos(chunkForWord);
                float sinForWord = Mathf.Sin(chunkForWord);
                float xForWord = cosForWord * _noodlePositionRadius;
                float yForWord = sinForWord * _noodlePositionRadius;
                newLetter.transform.localPosition = new Vector3(xForWord, yForWord, 0f);
                _currentSoupNoodles.Add(newLetter.GetComponent<SoupNoodle>());

                // rim letters
                GameObject newRimLetter = (GameObject)Instantiate(Resources.Load("Prefabs/RimLetter"));
                newRimLetter.GetComponent<Text>().text = letter;
                newRimLetter.GetComponent<Text>().font = Resources.Load<Font>("Fonts/" + "rim_" + ((int)Main.MainInstance().SoupForPack((Main.PACK_CAFES)(LevelSelect.instance.currentPack))) + "_120");
                newRimLetter.transform.SetParent(_noodleCanvas.transform);
                newRimLetter.transform.localScale = new Vector3((CandyBase.instance.transform.localScale.x * newRimLetter.transform.localScale.x) * baseCountScale, (CandyBase.instance.transform.localScale.x * newRimLetter.transform.localScale.y) * baseCountScale, 1.0f);
                // Rim letters start hidden. AddToRim shows them one by one as the word grows.
                newRimLetter.SetActive(false);
                // For example, the letter "A" at position 3 is stored as "A3". AddToRim must be
                // given the same letter and order to find it.
                _soupRimLetters.Add(letter + String.Empty + letterOrder, newRimLetter.GetComponent<RimLetter>());

                currentLetterIndex++;
                letterOrder++;
            }

            // search for an existing board (coming from starting a new level while the first level is still being shown)
            foreach (Transform child in _answerCanvas.transform)
            {
                // Clears every child, including a reward board left by NextLevel.
                Destroy(child.gameObject);
            }

            // create answer boxes
            int numOfSolutions = _levelSolutions.Length;
            // Three solutions or fewer use one column, 4 to 16 use two, and more than 16 use
            // three.
            int numberOfDisplayGroups = ((numOfSolutions <= 16) ? ((numOfSolutions <= 3) ? 1 : 2) : 3);

            // Words are split evenly into columns, rounding up. Ten solutions in 2 columns gives 5
            // per column; seventeen in 3 columns gives 6, 6 and 5.
            int numberOfWordsPerDisplayGroup = (int)Math.Ceiling((float)numOfSolutions / (float)numberOfDisplayGroups);
            float maxSideMarginScalePercent = 1.15f;
            float answerCanvasWidth = _answerCanvas.GetComponent<RectTransform>().rect.width;
            float answerCanvasHeight = _answerCanvas.GetComponent<RectTransform>().rect.height;
            float numberOfLettersForAllDisplayGroups = 0f;
            // Adds up the longest word length in each column, which is the number of letter cells
            // the widest row of columns needs.
            for(int displayGroupIndex = 0; displayGroupIndex < numberOfDisplayGroups; displayGroupIndex++)
            {
                int maxLetterScale = 0;
                for (int solutionIndex = 0; solutionIndex < numberOfWordsPerDisplayGroup; solutionIndex++)
                {
                    if(((displayGroupIndex * numberOfWordsPerDisplayGroup) + solutionIndex) < numOfSolutions)
                    {
                        int solutionCount = _levelSolutions[(displayGroupIndex * numberOfWordsPerDisplayGroup) + solutionIndex].Length;
                        if(solutionCount > maxLetterScale)
                        {
                            maxLetterScale = solutionCount;
                        }
                    }
                }
                numberOfLettersForAllDisplayGroups += maxLetterScale;
            }

            // A temporary box is created only to read the size of its "Letter Box" child. That
            // child must exist, and the box is destroyed after the layout.
            GameObject tempAnswerBox = (GameObject)Instantiate(Resources.Load("Prefabs/AnswerBox"));
            SpriteRenderer letterBoxBackground = null;
            foreach(SpriteRenderer spriteRenderer in tempAnswerBox.GetComponentsInChildren<SpriteRenderer>())
            {
                if(spriteRenderer.gameObject.name.Equals("Letter Box"))
                {
                    letterBoxBackground = spriteRenderer;
                }
            }
            float letterBoxBackgroundWidth = letterBoxBackground.transform.localScale.x;
            float letterBoxBackgroundHeight = letterBoxBackground.transform.localScale.y;

            // Width allows half a cell between columns plus one spare cell. For example, 900 wide
            // with 9 letters in 2 columns gives 900 / (9 + 0.5 + 1) ≈ 85.7. Height gives each row
            // one share plus one spare.
            float letterBoxWidth = answerCanvasWidth / (numberOfLettersForAllDisplayGroups + ((numberOfDisplayGroups - 1) / 2f) + 1);
            float letterBoxHeight = answerCanvasHeight / (numberOfWordsPerDisplayGroup + 1);

            DebugLog("AW: " + answerCanvasWidth + " -- LBW: " + letterBoxWidth + " -- DW: " + letterBoxBackgroundWidth + "\n" +
                "AH: " + answerCanvasHeight + " -- LBH: " + letterBoxHeight + " -- DH: " + letterBoxBackgroundHeight);

            // calculate the scale of the answer boxes based on # of letters, # of words per column, possible available display margins, etc.
            bool xFilled = true;
            // If the width-limited scale, shrunk by the 1.15 side margin, is still larger than the
            // height-limited scale, height is the limit. The width is then derived from the height
            // and xFilled becomes false.
            if((letterBoxWidth / letterBoxBackgroundWidth) / maxSideMarginScalePercent > (letterBoxHeight / letterBoxBackgroundHeight))
            {
                letterBoxWidth = (letterBoxBackgroundWidth * (letterBoxHeight/letterBoxBackgroundHeight));
                xFilled = false;
            }
            else
            {
                letterBoxHeight = letterBoxBackgroundHeight * (letterBoxWidth/letterBoxBackgroundWidth);
            }

            // new shrink to related to game width,
            float maxScaledLetterWidth = (answerCanvasWidth / 6);
            if(letterBoxWidth > maxScaledLetterWidth)
            {
                letterBoxHeight *= maxScaledLetterWidth / letterBoxWidth;
                letterBoxWidth = maxScaledLetterWidth;
            }

            // if scaled height larger than fill, rescale width maintaining height width from above
            float localScale = (letterBoxWidth/letterBoxBackgroundWidth) / maxSideMarginScalePercent;
            if(!xFilled)
            {
                localScale = (letterBoxHeight/letterBoxBackgroundHeight);
            }
            localScale *= transform.localScale.x;

            DebugLog("SCALE: " + localScale);

            _currentAnswerBoxes = new Dictionary<string, AnswerBox[]>();

            // find the center
            float startX = (-answerCanvasWidth / 2);
            float startY = (answerCanvasHeight / 2);
            // Spare height is shared equally between rows, and each row is centred in its slot.
            // For example, height 600, 5 rows and box height 80 give 40 extra per row, so row 0
            // sits at 300 − 40 − 20 = 240.
            float perRowExtraY = ((answerCanvasHeight - (letterBoxHeight * numberOfWordsPerDisplayGroup)) / numberOfWordsPerDisplayGroup);

            // each column is the size of its longest word plus half a letter between columns
            float letterBoxScale = letterBoxWidth;
            if(!xFilled)
            {
                letterBoxScale *= maxSideMarginScalePercent;
            }
            for(int displayGroupIndex = 0; displayGroupIndex < numberOfDisplayGroups; displayGroupIndex++)
            {
                float columnX = startX;
                float maxWordLetters = 0f;
                for(int solutionIndex = 0; solutionIndex < numberOfWordsPerDisplayGroup; solutionIndex++)
                {
                    if((displayGroupIndex * numberOfWordsPerDisplayGroup) + solutionIndex < numOfSolutions)
                    {
                        string solution = _levelSolutions[(displayGroupIndex * numberOfWordsPerDisplayGroup) + solutionIndex];

                        var isKeyword = solution.Equals(_currentKeyword);

                        float newY = (startY - (solutionIndex * letterBoxHeight) - (solutionIndex * perRowExtraY) - (letterBoxHeight / 2.0f) - (perRowExtraY / 2.0f));

                        _currentAnswerBoxes[solution] = ShowAnswerBoxes(solution, isKeyword, startX, newY, letterBoxScale, localScale);
                        float maxOfLayoutWidth = solution.Length * letterBoxScale;
                        if(maxWordLetters < maxOfLayoutWidth)
                        {
                            maxWordLetters = maxOfLayoutWidth;
                        }
                    }
                }

                // The next column starts after this column's longest word plus half a cell.
                startX = columnX + maxWordLetters + (letterBoxScale / 2.0f);
            }

            // Starts with one cell of left margin. Height-limited layouts with several columns add
            // half the unused width, which centres the whole block.
            float xtraMarginX = letterBoxScale;

            DebugLog("WFilled? " + xFilled);
            if(!xFilled && (numberOfDisplayGroups > 1))
                xtraMarginX += (answerCanvasWidth - (letterBoxScale * (numberOfLettersForAllDisplayGroups + ((numberOfDisplayGroups - 1) / 2f) + 1)))/2f;

            DebugLog("AW: " + answerCanvasWidth + " -- LBW: " + letterBoxWidth + " -- DW: " + letterBoxBackgroundWidth + "\n" +
                "AH: " + answerCanvasHeight + " -- LBH: " + letterBoxHeight + " -- DH: " + letterBoxBackgroundHeight + "\n" + 
                "xtraMarginX: " + xtraMarginX + "\n" +
                "perRowExtraY: " + perRowExtraY);

            // center the group
            float sideMargin = 0f;
            foreach (var solution in _currentAnswerBoxes.Keys)
            {
                foreach (var box in _currentAnswerBoxes[solution])
                {
                    box.willFade = true;
                    // With one column, each word is centred on its own. With several columns
                    // sideMargin stays 0 and only xtraMarginX shifts the boxes.
                    if(numberOfDisplayGroups == 1)
                    {
                        sideMargin = (answerCanvasWidth - xtraMarginX - (solution.Length * letterBoxScale))/2f;
                    }

                    float newX = box.gameObject.transform.localPosition.x + xtraMarginX + sideMargin;
                    float newY = box.gameObject.transform.localPosition.y;

                    DebugLog("ORIGINALX: " + box.gameObject.transform.localPosition.x + " -- NEWX: " + newX + " -- CENT: " + sideMargin + "\n" + 
                        "ORIGINALY: " + box.gameObject.transform.localPosition.y + " -- NEWY: " + newY);

                    box.gameObject.transform.localPosition = new Vector3(newX, newY);
                }
            }

            Destroy(tempAnswerBox);

            // Restored progress is drawn in: solved words show fully, and hinted words show their
            // revealed prefix as hint boxes.
            if (Main.MainInstance().gameState[gameStateJsonKey] != null)
            {
                foreach (var solution in _levelSolutionsSet)
                {
                    if (_currentSolved.Contains(solution))
                    {
                        foreach (AnswerBox answerBox in _currentAnswerBoxes[solution])
                        {
                            answerBox.ShowAnswer(false, false);
                        }
                    }
                    else
                    if(_currentHints.ContainsKey(solution))
                    {
                        // A prefix of length k reveals boxes 0 to k − 1, which relies on box index
                        // matching letter index.
                        for(int hintIndex = 0; hintIndex < _currentHints[solution].Length; hintIndex++)
                        {
                            DebugLog("AB Count: " + _currentAnswerBoxes[solution].Length + "\n" + "AB : " + _currentAnswerBoxes[solution][hintIndex].isHint);

                            _currentAnswerBoxes[solution][hintIndex].isHint = true;
                            _currentAnswerBoxes[solution][hintIndex].ShowAnswer(true, false);
                        }
                    }
                }
            }

            // The second-to-last pack uses the voodoo hand sprite and every other pack uses the
            // normal one.
            if(pack == Main.MainInstance().TotalPacks() - 1) 
            {
                _jpHand.GetComponent<SpriteRenderer>().sprite = _voodooHandSprite;
            }else
            {
                _jpHand.GetComponent<SpriteRenderer>().sprite = _normalHandSprite;
            }
        }

        /// <summary>
        /// Creates one AnswerBox per character of the solution, placed letterBoxWidth apart from
        /// startX at height startY. The returned array is indexed by letter position.
        /// </summary>
        private AnswerBox[] ShowAnswerBoxes(string solution, bool isKeyword, float startX, float startY, float letterBoxWidth, float letterBoxWidthHeightScale)
        {
            AnswerBox[] boxText = new AnswerBox[solution.Length];

            for (int letterIndex = 0; letterIndex < solution.Length; letterIndex++)
            {
                string letter = solution.Substring(letterIndex, 1);

                GameObject newBox = (GameObject)Instantiate(Resources.Load("Prefabs/AnswerBox"));
                newBox.transform.localScale = new Vector3(
                    CandyBase.instance.transform.localScale.x * letterBoxWidthHeightScale,
                    CandyBase.instance.transform.localScale.y * letterBoxWidthHeightScale,
                    1.0f);
                newBox.GetComponentInChildren<Text>().text = letter;
                newBox.transform.SetParent(_answerCanvas.transform);

                float newX = startX + (letterIndex * letterBoxWidth);
				newBox.transform.localPosition = new Vector3(newX, startY, 0f);
                boxText[letterIndex] = newBox.GetComponent<AnswerBox>();
                boxText[letterIndex].isKeyword = isKeyword;
                boxText[letterIndex].order = letterIndex;
                // isKeyword and order are set before Init is called.
                boxText[letterIndex].Init();
            }

            return boxText;
        }

        /// <summary>
        /// The flag makes the next BringFreeHintInIfWarranted call run ShowOnBoarding even on pack
        /// 1, level 1.
        /// </summary>
        public void StartOnBoardLevel()
        {
            _startedOnBoarding = true;
            StartLevel();
        }

        /// <summary>
        /// Shows the bowl and sets the answer box alphas. Without fade they are set at once. With
        /// fade alone they tween in from 0. With toInsteadOfFrom they tween to their targets. Both
        /// fade modes take 0.5 s.
        /// </summary>
        private void StartLevel(bool fade=false, bool toInsteadOfFrom=false)
        {
            // The bowl sprite name ends with the soup index that Main assigns to the current pack.
            _soupPlateSpriteRenderer.sprite = Resources.Load<Sprite>("Sprites/SoupBowls/a7_soup_plate" + (int)Main.MainInstance().SoupForPack((Main.PACK_CAFES)(LevelSelect.instance.currentPack)));

            _soupTweenIn.Restart(true);

            // Resets the inputs that ShowKSuperlativeAsNeeded measures.
            _currentGuesses = 0;
            _lastTimeTouched = Time.time;

            float fadeInSpeed = 0.5f;

            foreach (var solution in _currentAnswerBoxes.Keys) 
			{
                foreach (AnswerBox box in _currentAnswerBoxes[solution])
				{                 
                    Text txt = box.GetComponentInChildren<Text>();
                    // Text of hint boxes stays at 0.3 alpha and every other box at full alpha.
                    float fromAlpha = box.isHint ? 0.3f : 1f;
                    if(fade)
                    {
                        if(toInsteadOfFrom)
                        {
                            txt.DOFade(fromAlpha, fadeInSpeed);
                        }
                        else
                        {
                            txt.DOFade(0f, fadeInSpeed).From();
                        }
                    }
                    else
                    {
                        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, fromAlpha);
                    }

                    // Outlines of hint and keyword boxes are fully opaque. Others are 100/255,
                    // about 0.39.
                    float fromAlphaOutline = (box.isHint || box.isKeyword) ? 1f : 100f/255f;

                    // letter box outlines
                    foreach(var renderer in box.GetComponentsInChildren<SpriteRenderer>())
                    {
                        if(fade)
                        {
                            if(toInsteadOfFrom)
                            {
                                renderer.DOFade(fromAlphaOutline, fadeInSpeed);
                            }
                            else
                            {
                                renderer.DOFade(0f, fadeInSpeed).From();
                            }
                        }
                        else
                        {
                            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, fromAlphaOutline);
                        }
                    }
                }
			}

            AssignNotificationWord();

            // The review prompt appears once the time stored by SaveIncrementedLevel has passed
            // and reviewRopeShouldShow is 1.
            if (CryptoPlayerPrefs.HasKey("reviewRopeTimeThreshold"))
            {
                DateTime oldDate = DateTime.Parse(CryptoPlayerPrefs.GetString("reviewRopeTimeThreshold"));

                if (DateTime.UtcNow.CompareTo(oldDate) > 0 && CryptoPlayerPrefs.GetInt("reviewRopeShouldShow") == 1)
                {
                    LogFlurryEvent("Review Rope - Alert");
                    JpReview.instance.Show();
                }
            }

            CandyBase.instance.ShowBanner();
        }

        public bool CheckTouchingNoodles(Vector3 position)
        {
            // During a drag this always returns true, so moving between letters keeps the drag
            // going.
            if(_dragging)
            {
                return true;
            }

            foreach (Transform child in _noodleCanvas.transform) 
			{
                if(child.gameObject.name.Equals("SoupNoodle(Clone)"))
                {
                    SoupNoodle sn = child.gameObject.GetComponent<SoupNoodle>();
                    // The screen point is converted to world space and tested against each
                    // interactable noodle's 2D collider.
                    if (sn.GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(position)) && sn.interactable)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void CheckNoodleTouch(Vector3 position)
        {
            string gameStateJsonKey = "pack" + LevelSelect.instance.currentPack + "level" + currentLevel;

            // The first noodle touch on a level marks it as started in the game state and logs the
            // one-based overall level number. The entry exists because SetupLevel either loaded it
            // or created it through SaveGame.
            if (!Main.MainInstance().gameState[gameStateJsonKey]["levelStarted"].AsBool)
            {
                Main.MainInstance().gameState[gameStateJsonKey]["levelStarted"] = "true";
                int level = Main.MainInstance().LevelsCountAtPackAndLevel(LevelSelect.instance.currentPack, currentLevel);
                LogFlurryEventWithParameters("Progress - Level Started", new Dictionary<string, string>() { { "Level", string.Empty + (level+1) } });
            }

            _dragging = true;

            foreach (Transform child in _noodleCanvas.transform) 
			{
                if(child.gameObject.name.Equals("SoupNoodle(Clone)"))
                {
                    SoupNoodle sn = child.gameObject.GetComponent<SoupNoodle>();
                    // Noodles already in the word are skipped, so one letter cannot be added twice
                    // during a drag.
                    if(!sn.touched)
                    {
                        sn.CheckTouched(position);
                    }
                }
            }
        }

        private void CheckAnswerBoxTouched(Vector3 position)
        {
            // Only solved words can be looked up. The search stops at the first box under the
            // finger.
            foreach (var solution in _currentSolved)
            {
                foreach (var box in _currentAnswerBoxes[solution])
                {
                    if(box.GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(position)))
                    {
                        _dictLookup = true;
                        _touchedAnswer = solution;
                        break;
                    }
                }

                if(_dictLookup)
                {
                    break;
                }
            }

            // No lookup on the last pack or while the saved onBoardStep is not
            // A7_ONBOARDING_EMPTY. The boxes are highlighted only when a lookup remains.
            _dictLookup = _dictLookup && (LevelSelect.instance.currentPack < Main.MainInstance().TotalPacks());
            _dictLookup = _dictLookup && (CryptoPlayerPrefs.GetInt("onBoardStep") == (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_EMPTY);

            if (_dictLookup){
                foreach(var box in _currentAnswerBoxes[_touchedAnswer])
                {
                    box.ShowTapped();
                }
            }
        }

        /// <summary>
        /// A tap is a release within 1 world unit of the single point of the line. Taps are counted
        /// from the first tap's time and reset by any drag across letters or any slow tap.
        /// </summary>
        private void CheckForTap(Vector3 position)
        {
            if(bezierPoints.Count == 1)
            {
                Vector3 end = Camera.main.ScreenToWorldPoint(position);

                float distanceFromFirstTouch = Vector3.Distance(bezierPoints[0], new Vector3(end.x, end.y, 0));

                float maxDistance = 1.0f;
                int maxTimeDiff = 2;

                // Convert.ToInt64 rounds to the nearest whole number, so 1.4 s becomes 1 but 1.5 s
                // becomes 2. The "under 2 s" test therefore holds only for gaps below 1.5 s.
                long timeDiff = Convert.ToInt64((DateTime.UtcNow - _tapsStarted).TotalSeconds);

                if(distanceFromFirstTouch < maxDistance)
                {
                    if(tapCount == 0)
                    {
                        _tapsStarted = DateTime.UtcNow;
                        tapCount++;
                    }
                    else
                    if(timeDiff < maxTimeDiff)
                        {
                            tapCount++;
                        }
                        else
                        {
                            tapCount = 0;
                        }
                }
                else
                {
                    tapCount = 0;
                }
            }
            else
            {
                tapCount = 0;
            }
        }

        /// <summary>
        /// Judges the dragged word. An already found word fades neutrally and flashes its boxes, a
        /// new solution is recorded and celebrated, and any other non-empty word is marked
        /// incorrect. The word and the noodle touch states are then reset.
        /// </summary>
        public void ClearNoodleTouch()
        {
            _dragging = false;
            if (_levelSolutionsSet.Contains(currentWord))
            {
                tapCount = 0; // only reset taps if they got one right

                if (_currentSolved.Contains(currentWord))
                {
                    ShowNeutral();
                    foreach(var box in _currentAnswerBoxes[currentWord])
                    {
                        box.ShowAlreadyFound();
                    }
                }
                else 
                {
                    _currentSolved.Add(currentWord);
                    ShowSolution(currentWord);

                    ShowKSuperlativeAsNeeded(currentWord);

                    LogFlurryEvent("Progress - Correct Word");
                }
            }
            else
            if(!currentWord.Equals(string.Empty))
            {
                ShowIncorrect();
                LogFlurryEvent("Progress - Incorrect Word");

                // The disclaimer is considered on the second identical incorrect word in a row.
                // Clearing the remembered word means a third repeat only starts a new pair.
                if(currentWord.Equals(_previouslyGuessedWord))
                {
                    _previouslyGuessedWord = String.Empty;

                    // At most three disclaimers, only from pack 3 on, and at least 24 hours apart,
                    // measured from the UTC time stored below.
                    if((CryptoPlayerPrefs.GetInt("dictionaryDisclaimerCount") < 3) && (LevelSelect.instance.currentPack >= 3))
                    {
                        bool enoughTimeElapsedSinceLastDict = true;

                        if(CryptoPlayerPrefs.HasKey("dateOfLastDictionaryDisclaimer"))
                        {
                            DateTime oldDate = DateTime.Parse(CryptoPlayerPrefs.GetString("dateOfLastDictionaryDisclaimer"));
                            DateTime newDate = DateTime.UtcNow;

                            enoughTimeElapsedSinceLastDict = (newDate.CompareTo(oldDate.AddHours(24.0)) > 0);
                        }

                        if(enoughTimeElapsedSinceLastDict)
                        {
                            CryptoPlayerPrefs.SetString("dateOfLastDictionaryDisclaimer", DateTime.UtcNow.ToString());
                            if(CryptoPlayerPrefs.HasKey("dictionaryDisclaimerCount"))
                            {
                                CryptoPlayerPrefs.SetInt("dictionaryDisclaimerCount", CryptoPlayerPrefs.GetInt("dictionaryDisclaimerCount") + 1);
                            }
                            else
                            {
                                CryptoPlayerPrefs.SetInt("dictionaryDisclaimerCount", 1);
                            }

                            CryptoPlayerPrefs.Save();

                            LogFlurryEvent("JP - Dictionary Disclaimer");
                            JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_UNRELATED_MESSAGE;
                            JpMessage.instance.continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_ALL;
                            JpMessage.instance.jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_COVER;
                            JpMessage.instance.animateJPEntry = true;
                            JpMessage.instance.text1 = "Remember, although levels include only real words, not all possible words are included on each level!";
                            JpMessage.instance.Show();
                        }
                    }
                }
                else
                {
                    _previouslyGuessedWord = currentWord;
                }
            }

            // Clearing the word also hides the rim letters through the currentWord setter.
            currentWord = String.Empty;

            foreach (Transform child in _noodleCanvas.transform) 
			{
                if(child.gameObject.name.Equals("SoupNoodle(Clone)"))
                {
                    SoupNoodle sn = child.gameObject.GetComponent<SoupNoodle>();
                    sn.touched = false;
                }
            }
        }

        /// <summary>
        /// Restores the highlighted boxes and opens the dictionary view with the definition, or its
        /// "missing" view when Main has none.
        /// </summary>
        private void ClearAnswerBoxTap()
        {
            _dictLookup = false;

            foreach(var box in _currentAnswerBoxes[_touchedAnswer])
            {
                box.RevertFromTapped();
            }

            if(Main.MainInstance().IsWordDefined(_touchedAnswer))
            {
                LogFlurryEvent("Progress - Definition Lookup");
                DictionaryView.instance.ShowWord(_touchedAnswer);
            }
            else
            {
                LogFlurryEvent("Progress - Definition Not Found");
                DictionaryView.instance.ShowMissing(_touchedAnswer);
            }

            _touchedAnswer = String.Empty;
        }

        private void ShowNeutral()
        {
            if(((Main)CandyBase.instance).soundEffectsOn)
            {
                PlayAudioClip(neutralSound);
            }
            _clearBezierNeutral = true;
            // Counts toward kSuperlativesIncorrectGuessesMinimum, and the touch time is refreshed.
            _currentGuesses++;
            _lastTimeTouched = Time.time;
        }

        private void ShowIncorrect()
        {
            if(((Main)CandyBase.instance).soundEffectsOn)
            {
                PlayAudioClip(incorrectSound);
            }
            _clearBezierIncorrect = true;
            _currentGuesses++;
            _lastTimeTouched = Time.time;
        }

        /// <summary>
        /// Plays the solve effects for a word already added to _currentSolved, starts the solution
        /// line fade, and saves. On pack 1, levels 1 to 3, the onboarding message is advanced and
        /// saving may be held back.
        /// </summary>
        private void ShowSolution(String solution)
        {
            if (solution.Equals(shallowNotificationWord))
            {
                AssignNotificationWord();
            }

            if(solution.Equals(_currentKeyword))
            {
                if(((Main)CandyBase.instance).soundEffectsOn)
                {
                    PlayAudioClip(keywordSound);
                }

                // if we haven't played the level before, print their anagram reward now
                if (CryptoPlayerPrefs.GetString("gameCompletedBefore").Equals("false") && (currentLevel == CryptoPlayerPrefs.GetInt("currentLevel")) && (LevelSelect.instance.currentPack == CryptoPlayerPrefs.GetInt("currentPack")))
                {
                    LogFlurryEvent("Hints Rewarded - Keyword Solve");
                    AnimatePlusOne(Main.MainInstance().hintsRewardedForKeyword);

                    CryptoPlayerPrefs.SetString("dateOfLastKeywordRedemption", DateTime.UtcNow.ToString());
                    CryptoPlayerPrefs.Save();
                }
            }
            else{
                if(((Main)CandyBase.instance).soundEffectsOn)
                {
                    PlayAudioClip(solutionSound);
                }
            }

            foreach (var box in _currentAnswerBoxes[solution])
            {
                box.AnimateAnswer();
            }

            _clearBezierSolution = true;

            bool shouldSave = true;

            int currentPack = LevelSelect.instance.currentPack;

            // During the first onboarding level every solve advances the message, but progress is
            // only saved once all words are found.
            if ((currentPack == 1) && (currentLevel == 1))
            {
                JpMessage.instance.NextAction();
                shouldSave = (_currentSolved.Count == _levelSolutions.Length);
            }
            else
            if ((currentPack == 1) && (currentLevel == 2) && (_currentSolved.Count == _levelSolutions.Length))
            {
                JpMessage.instance.NextAction();
                shouldSave = (_currentSolved.Count == _levelSolutions.Length);
            }
            else
            if ((currentPack == 1) && (currentLevel == 3))
            {
                JpMessage.instance.NextAction();
                shouldSave = JpMessage.instance.onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_CLEARED;
            }

            if (shouldSave)
            {
                SaveGame();
            }
        }

        /// <summary>
        /// Picks the first unsolved solution, skipping the keyword unless it is the only word left.
        /// For solutions [CAT, ACT, TAC] with TAC as the keyword and CAT solved, it picks ACT; with
        /// CAT and ACT solved, 2 = 3 − 1, so it picks TAC. When everything is solved it stays
        /// empty.
        /// </summary>
        private void AssignNotificationWord()
        {
            shallowNotificationWord = string.Empty;

            foreach (string solution in _levelSolutions)
            {
                bool alreadyFound = _currentSolved.Contains(solution);
                bool conditionalWithKeyword = (!solution.Equals(_currentKeyword) || (_currentSolved.Count() == (_levelSolutions.Count() - 1)));

                if(!alreadyFound && conditionalWithKeyword)
                {
                    shallowNotificationWord = solution;
                    break;
                }
            }
        }

        public void Stir()
        {
            if (!IsInteractionBlocked())
            {

				// While onboarding is active, a stir is only allowed when the visible message is
				// at step 4.
				if(CryptoPlayerPrefs.GetInt("onBoardStep") != (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_EMPTY)
				{
					if (!JpMessage.instance.gameObject.activeSelf ||
                        (JpMessage.instance.onBoardStep != A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_4))
                    {
                        return;
                    }
				}

                BlockInteraction();
                // Interaction stays blocked until every noodle has popped back and the
                // stirPopCount setter reaches zero.
                stirPopCount = _currentSoupNoodles.Count;

                LogFlurryEvent("Progress - Stir");
                if(((Main)CandyBase.instance).soundEffectsOn)
                {
                    PlayAudioClip(stirSound);
                }
                bool saveGame = true;
                List<SoupNoodle> shuffled = null;

                // The onboarding stir uses the fixed order 2, 0, 1, which needs at least three
                // noodles, and does not save. The message moves on after 0.5 s.
                if((JpMessage.instance.gameObject.activeSelf && 
                    (JpMessage.instance.onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_4)))
                {
                    saveGame = false;
                    shuffled = new List<SoupNoodle>();
                    shuffled.Add(_currentSoupNoodles[2]);
                    shuffled.Add(_currentSoupNoodles[0]);
                    shuffled.Add(_currentSoupNoodles[1]);

					CandyBase.GameWait(0.5f, gameObject, JpMessage.instance.NextAction);
                }
                else
                {
		            System.Random rnd = new System.Random();

		            bool stirredEnough = false;
		            // With exactly three letters, the shuffle repeats until every letter has
		            // moved, which leaves 2 of the 6 orders. With any other count the first random
		            // order is kept, even if it is unchanged.
		            while(!stirredEnough)
		            {
		                shuffled = _currentSoupNoodles.OrderBy(x => rnd.Next()).ToList();
		                stirredEnough = true;
		                if(shuffled.Count == 3)
		                {
		                    for(int i = 0; i < shuffled.Count; i++)
		                    {
		                        if(shuffled[i] == _currentSoupNoodles[i])
		                        {
		                            stirredEnough = false;
		                            break;
		                        }
		                    }
		                }
		            }
                }

                _currentSoupNoodles = shuffled;

                float chunk = (Mathf.PI / 2f);
                float chunkMax = (2f * Mathf.PI);
                // Same circle layout as SetupLevel, but each noodle animates to its new slot and
                // gets a new random tilt.
                float chunkForLetter = chunkMax / _currentSoupNoodles.Count;
                int currentLetterIndex = 0;
                foreach(SoupNoodle soupNoodle in shuffled)
                {
                    float chunkForWord = chunk + chunkForLetter * currentLetterIndex;
                    float cosForWord = Mathf.Cos(chunkForWord);
                    float sinForWord = Mathf.Sin(chunkForWord);
                    float xForWord = cosForWord * _noodlePositionRadius;
                    float yForWord = sinForWord * _noodlePositionRadius;
                    float localRotation = (currentLetterIndex % 2 == 0 ? -1f : 1f) * (12f * UnityEngine.Random.Range(0, 100) / 100f);
                    soupNoodle.nextRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, localRotation));
                    soupNoodle.StirAndPopToPosition(new Vector3(xForWord, yForWord, 0f));
                    // Records the new letter order so that SaveGame persists it.
                    _currentChars[currentLetterIndex] = soupNoodle.GetComponent<Text>().text;
                    currentLetterIndex++;
                }

                if(saveGame)
                {
                    SaveGame();
                }
            }
            else
            {
                // When interaction is blocked, the stir button is made clickable again without
                // stirring.
                _stirButtonButton.interactable = true;
            }

        }

        public void Hint()
        {
            if (!IsInteractionBlocked())
            {
                // Without hints the store opens instead.
                if (Main.MainInstance().hintCount > 0)
                {
                    // While onboarding is active, a hint is only given at step 6 with the message
                    // showing, and only if no hint has been given yet.
                    if(CryptoPlayerPrefs.GetInt("onBoardStep") != (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_EMPTY)
                    {
                        if(!JpMessage.instance.gameObject.activeSelf ||
                            (JpMessage.instance.onBoardStep != A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_6) ||
                            (_currentHints.Count != 0))
                        {
                            return;
                        }
                    }

                    // Hints the first unsolved solution in level order, holding back the keyword
                    // until it is the last word left. Exactly one letter is revealed per press.
                    foreach (var solution in _levelSolutions)
                    {
                        if (!_currentSolved.Contains(solution))
                        {
                            // hint if we are NOT on the keyword
                            // OR hint if solution size left will make the last uncompleted word the keyword
                            if(!solution.Equals(_currentKeyword) || _currentSolved.Count == _levelSolutions.Length - 1)
                            {
                                int prevHints = 0;
                                if (_currentHints.ContainsKey(solution))
                                {
                                    prevHints = _currentHints[solution].Length;
                                    // The next letter is the one after the revealed prefix. For
                                    // example, "SOUP" with "SO" revealed gives "U".
                                    string newHint = solution.Substring(prevHints, 1);
                                    _currentHints[solution] += newHint;
                                }
                                else
                                {
                                    string newHint = solution.Substring(prevHints, 1);
                                    _currentHints[solution] = newHint;
                                }

                                if(((Main)CandyBase.instance).soundEffectsOn)
                                {
                                    PlayAudioClip(hintSound);
                                }

                                // Revealing the last letter counts as solving the word. For
                                // example, "SOUP" with "SOU" already revealed has prevHints 3 = 4
                                // − 1.
                                if (prevHints == solution.Length - 1)
                                {
                                    _currentSolved.Add(solution);
                                    ShowSolution(solution);
                                }
                                else
                                {
                                    _currentAnswerBoxes[solution][prevHints].AnimateAnswer(true);
                                    if(JpMessage.instance.onBoardStep != A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_6)
                                    {
                                        SaveGame();
                                    }
                                }

                                break;
                            }
                        }
                    }

                    // The onboarding hint is free. Interaction is blocked and the message advances
                    // after 0.5 s.
                    if(JpMessage.instance.gameObject.activeSelf && (JpMessage.instance.onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_6))
                    {
                        BlockInteraction();
                        CandyBase.GameWait(0.5f, gameObject, JpMessage.instance.NextAction);
                    }
                    else
                    {
                        Main.MainInstance().hintCount--;

                        int level = Main.MainInstance().LevelsCountAtPackAndLevel(LevelSelect.instance.currentPack, currentLevel);
                        int minutes = UserMinutesInApp();

                        if(!CryptoPlayerPrefs.HasKey("userHasUsedHintsBefore"))
                        {
                            Dictionary<string, string> dict = new Dictionary<string, string>() {
                                { "Level", string.Empty + (level + 1) },
                                { "Minutes", string.Empty + minutes }
                            };

                            LogFlurryEventWithParameters("Progress - Hint Used (First)", dict);

                            CryptoPlayerPrefs.SetInt("userHasUsedHintsBefore", 1);
                            CryptoPlayerPrefs.Save();
                        }
                        else
                        {
                            LogFlurryEventWithParameters("Progress - Hint Used", new Dictionary<string, string>() { { "Level", string.Empty + (level+1) } });
                        }

                        // Spending the last hint may bring in the free hint button, and the first
                        // time the balance hits zero it is logged once.
                        if (Main.MainInstance().hintCount == 0)
                        {
                            BringFreeHintInIfWarranted();

                            if(!CryptoPlayerPrefs.HasKey("userHasRunOutOfHintsBefore"))
                            {
                                Dictionary<string, string> dict = new Dictionary<string, string>() {
                                    { "Level", string.Empty + (level + 1) },
                                    { "Minutes", string.Empty + minutes }
                                };

                                LogFlurryEventWithParameters("Progress - Zero Hint Balance (First)", dict);

                                CryptoPlayerPrefs.SetInt("userHasRunOutOfHintsBefore", 1);
                                CryptoPlayerPrefs.Save();
                            }
                        }
                    }
                }
                else
                {
                    Home.instance.Store();
                }
            }
        }

        public void BringFreeHintInIfWarranted()
        {
			// The button's visibility follows Main's eligibility check every time. The in tween
			// only plays when the button is visible and not already showing.
			_freeHintButton.SetActive(Main.MainInstance().userIsEligibleForFreeHintButton());

            DebugLog("#### ---- #### BRING_IN_IF_WARRANTED - Free Hint Button Transform = (" + _freeHintButton.transform.localPosition.x + "," + _freeHintButton.transform.localPosition.y + "," + _freeHintButton.transform.localPosition.z + ")");
            DebugLog("#### ---- #### BRING_IN_IF_WARRANTED - Free Hint Button Active? " + ((_freeHintButton.activeSelf)?"YES":"NO"));

            if (_freeHintButton.activeSelf && !_freeHintButtonShowing)
            {
                DebugLog("#### ---- #### Free Hint Finding Tweens...");

                Tween freeHintTweenIn = null;
                foreach(DOTweenAnimation doTweenAnimation in _freeHintButton.GetComponents<DOTweenAnimation>())
                {
                    if(doTweenAnimation.tween.id.Equals("Free_Hint_IN"))
                    {
                        freeHintTweenIn = doTweenAnimation.tween;
                        DebugLog("#### ---- #### Free Hint Tween Found!");
                        break;
                    }
                }

                // A fresh appearance forgets any earlier click, so a rewarded video needs a new
                // press.
                _userClickedFreeHintButton = false;

                DebugLog("#### ---- #### Free Hint Tween Restarting!");
                _freeHintButtonShowing = true;
                freeHintTweenIn.Restart(true);
            }

            DebugLog("############ --- ###### TRYING TO CALL ONBOARDING -- 2");
            // The onboarding check is skipped on pack 1, level 1 unless StartOnBoardLevel raised
            // the flag, and that flag is consumed here.
            if(_startedOnBoarding || (LevelSelect.instance.currentPack > 1) || (currentLevel > 1))
            {
                _startedOnBoarding = false;
                DebugLog("############ --- ###### CALLING ONBOARDING -- 2");
                ShowOnBoarding();
            }
        }

        public void TakeFreeHintOutIfWarranted()
        {
			DebugLog("#### ---- #### OUT_IF_WARRANTED - Free Hint Button Transform = (" + _freeHintButton.transform.localPosition.x + "," + _freeHintButton.transform.localPosition.y + "," + _freeHintButton.transform.localPosition.z + ")");
            DebugLog("#### ---- #### OUT_IF_WARRANTED - Free Hint Button Active? " + ((_freeHintButton.activeSelf)?"YES":"NO"));

            Tween freeHintTweenOut = null;

            // The out tween only plays for a button that is visible and currently shown, which
            // keeps the in and out states paired.
            if (_freeHintButton.activeSelf && _freeHintButtonShowing)
            {
                foreach(DOTweenAnimation doTweenAnimation in _freeHintButton.GetComponents<DOTweenAnimation>())
                {
                    if(doTweenAnimation.tween.id.Equals("Free_Hint_OUT"))
                    {
                        freeHintTweenOut = doTweenAnimation.tween;
                        break;
                    }
                }
            }

            if(freeHintTweenOut != null)
            {
                _freeHintButtonShowing = false;
                freeHintTweenOut.Restart(true);
            }
        }

        public void FreeHint()
        {
            DebugLog("#### ---- #### BUTTON_CLICKED - Free Hint Button Transform = (" + _freeHintButton.transform.localPosition.x + "," + _freeHintButton.transform.localPosition.y + "," + _freeHintButton.transform.localPosition.z + ")");
            DebugLog("#### ---- #### BUTTON_CLICKED - Free Hint Button Active? " + ((_freeHintButton.activeSelf)?"YES":"NO"));
            DebugLog("#### ---- #### BUTTON_CLICKED - InteractionBlocked? " + ((IsInteractionBlocked())?"YES":"NO"));
            if (!IsInteractionBlocked())
            {
                // The click is recorded before the out tween plays. FreeHintPlayRewardedVideo
                // checks this flag, so only a real click leads to the video.
                _userClickedFreeHintButton = true;
                Main.MainInstance().ClearViewFlag();

				Tween freeHintTweenOut = null;
				foreach(DOTweenAnimation doTweenAnimation in _freeHintButton.GetComponents<DOTweenAnimation>())
				{
					if(doTweenAnimation.tween.id.Equals("Free_Hint_OUT"))
					{
						freeHintTweenOut = doTweenAnimation.tween;
						break;
					}
				}
                _freeHintButtonShowing = false;
                freeHintTweenOut.Restart(true);
            }
        }

        public void FreeHintPlayRewardedVideo()
        {
            DebugLog("#### ---- #### PLAY_VIDEO - Free Hint Button Hit? " + ((_userClickedFreeHintButton)?"YES":"NO"));
            DebugLog("#### ---- #### PLAY_VIDEO - Free Hint Button Transform = (" + _freeHintButton.transform.localPosition.x + "," + _freeHintButton.transform.localPosition.y + "," + _freeHintButton.transform.localPosition.z + ")");
            if (_userClickedFreeHintButton)
            {
                // The flag is consumed and the UTC time of the conversion is stored before the
                // video is presented.
                _userClickedFreeHintButton = false;
                CryptoPlayerPrefs.SetString("lastFreeHintButtonConversionTimeStamp", DateTime.UtcNow.ToString());
                CryptoPlayerPrefs.Save();

                DebugLog("#### ---- #### Free Hint Button About to show Rewarded Video");
                Main.MainInstance().PresentRewardedVideo();
            }
        }

        public void SetDevAdvanceButton(bool enabled)
        {
            // the dev button is always disabled
            _devButton.GetComponent<Button>().enabled = false;
        }

        public void DevAdvance()
        {
            if (!IsInteractionBlocked())
            {
                DebugLog("DEV ADVANCE");
            }
        }

        /// <summary>
        /// Fixed kSuperlatives go with the onboarding words "IN" at step 3 and "AT" at step 7.
        /// Otherwise a long enough word gets a random one after enough wrong guesses, a long idle
        /// time, or any hint on that word.
        /// </summary>
        private void ShowKSuperlativeAsNeeded(string solvedWord)
        {
			if((JpMessage.instance.onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_3) && solvedWord.Equals("IN"))
			{
				ShowKSuperlative("1");
			}
			else
			if((JpMessage.instance.onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_7) && solvedWord.Equals("AT"))
			{
				ShowKSuperlative("2");
			}
			else
			{
	            if (solvedWord.Length >= Main.MainInstance().kSuperlativesWordLengthMinimum)
	            {
	                float secondsSinceLastTouch = Time.time - _lastTimeTouched;

	                if(_currentGuesses >= Main.MainInstance().kSuperlativesIncorrectGuessesMinimum || 
	                    secondsSinceLastTouch >= Main.MainInstance().kSuperlativesSecondsWithoutTouch ||
	                    _currentHints.ContainsKey(solvedWord))
	                {
	                    // Random.Range(0, 7) on ints returns 0 to 6, so the name ends in 1 to 7.
	                    ShowKSuperlative(string.Empty + (UnityEngine.Random.Range(0, 7) + 1));
	                }
	            }
	            // The counters reset after every non-onboarding solve, whether or not a
	            // kSuperlative was shown.
	            _lastTimeTouched = Time.time;
	            _currentGuesses = 0;
			}
        }

        /// <summary>
        /// Scales the image from 0 to 1 in 0.3 s with a bounce, waits 0.3 s, then grows it to 4×
        /// while fading it over 0.4 s. Afterwards it hides the image and restores its alpha for
        /// next time.
        /// </summary>
        private void ShowKSuperlative(string kSuperlativeName)
        {
            float kSuperlativeScaleInDuration = 0.3f;
            float kSuperlativeOutAndFadeDuration = 0.4f;
            float kSuperlativeOutAndFadeDelay = 0.3f;

            kSuperlative.GetComponent<SpriteRenderer>().sprite = _kSuperlativeSprites["a7_kSuperlative" + kSuperlativeName];

            Vector3 newScale = new Vector3(1f, 1f, 1f);
            Vector3 outScale = new Vector3(4f, 4f, 1f);

            kSuperlative.transform.localScale = new Vector3(0f, 0f, 0f);
            kSuperlative.SetActive(true);
            kSuperlative.transform.DOScale(newScale, kSuperlativeScaleInDuration).SetEase(Ease.OutBack).OnComplete(() =>
            {
                kSuperlative.transform.DOScale(outScale, kSuperlativeOutAndFadeDuration).SetDelay(kSuperlativeOutAndFadeDelay);
                kSuperlative.GetComponent<SpriteRenderer>().DOFade(0.0f, kSuperlativeOutAndFadeDuration).SetDelay(kSuperlativeOutAndFadeDelay).OnComplete(() =>
                {
                    kSuperlative.SetActive(false);
                    kSuperlative.GetComponent<SpriteRenderer>().DOFade(1.0f, 0.01f);
                });
            });

            if(((Main)CandyBase.instance).voiceEffectsOn){
                // The voice clip name uses the same suffix as the sprite, and it plays only when
                // voice effects are on.
                PlayAudioClip(Resources.Load<AudioClip>("Sounds/a7_sndKSuperlative" + kSuperlativeName));
            }
        }

        /// <summary>
        /// Progress is written by SaveIncrementedLevel before the hand tween replays.
        /// </summary>
        private void AdvanceLevel()
        {
            Main.MainInstance().ClearViewFlag();

            SaveIncrementedLevel();

            _handTweenIn.Restart(true);
        }

        /// <summary>
        /// Skips the reward board. It removes the answer canvas contents, saves the points total if
        /// IncrementSophistication has not already done so, and moves to the next level.
        /// </summary>
        private void Shortcut()
        {
            if(!_shortcutPossible)
            {
                return;
            }

            _shortcutPossible = false;

            foreach(Transform child in _answerCanvas.transform)
            {
                Destroy(child.gameObject);
            }

            if(!_sophisticationUpdated)
            {
                CryptoPlayerPrefs.SetInt("totalSophistication", _currentSophistication + _sophisticationAnimating);
                CryptoPlayerPrefs.Save();
                Main.MainInstance().totalSophistication = CryptoPlayerPrefs.GetInt("totalSophistication");
                _sophisticationUpdated = true;
            }

            IncrementLevel();
        }

        /// <summary>
        /// Fades every answer box over 0.25 s. One fade's completion builds the reward board, which
        /// shows points, title and next goal, and whose "superlativeFade_OUT_NEXT" tween leads to
        /// IncrementLevel.
        /// </summary>
        public void NextLevel()
        {
            _shortcutPossible = true;
            _sophisticationUpdated = false;

            int currentPack = LevelSelect.instance.currentPack;

            int solutionIndex = 0;

            float fadeOutSpeed = 0.25f;

            foreach (var solution in _currentAnswerBoxes.Keys)
            {
                int letterIndex = 0;

                foreach (var box in _currentAnswerBoxes[solution])
                {
                    Text txt = box.GetComponentInChildren<Text>();

                    // Each box's text is one letter, so this matches letterIndex 0. The reward
                    // board therefore waits on the first box of the last solution in dictionary
                    // order.
                    if ((solutionIndex == _currentAnswerBoxes.Keys.Count - 1) &&   
                        (letterIndex == txt.text.Length - 1))
                    {
                        txt.DOFade(0.0f, fadeOutSpeed).OnComplete(() =>
                        {
                            // Points are shown only when the finished level is the furthest one
                            // captured by SaveIncrementedLevel, and the prefab name chooses the
                            // version with or without points.
                            bool superlativePoints = (_sophisticationPack == currentPack) && (currentLevel == _sophisticationLevel);
                            GameObject superlative = (GameObject)Instantiate(Resources.Load("Prefabs/Superlative" + (superlativePoints ? String.Empty : "No") + "Points"));
							superlative.transform.SetParent(_answerCanvas.transform);
							superlative.transform.localPosition = new Vector3(0f, 0f, 0f);
                            superlative.transform.localScale = new Vector3(1.0f / _blackboard.transform.localScale.x, 1.0f, 1.0f);

                            // Random.Range(1, count) on ints picks a suffix from 1 to count − 1.
                            int i = UnityEngine.Random.Range(1, _superlativeSprites.Keys.Count);
                            Sprite superlativeSprite = _superlativeSprites["a7_superlative" + i];

                            if(superlativePoints)
                            {
                                int totalSophistication = CryptoPlayerPrefs.GetInt("totalSophistication");
                                int levelsAtCompletedPackLevel = Main.MainInstance().LevelsCountAtPackAndLevel(currentPack, currentLevel);
                                // A promotion happens when completing one more level changes the
                                // title Main returns for the number of levels completed.
                                string currentTitle = Main.MainInstance().PositionForGameLevelsCompleted(levelsAtCompletedPackLevel);
                                string newTitle = Main.MainInstance().PositionForGameLevelsCompleted(levelsAtCompletedPackLevel + 1);
                                bool promotion = !newTitle.Equals(currentTitle);

								GameObject.Find("Experience Points").GetComponent<Text>().text = String.Empty + totalSophistication + "pt" + ((totalSophistication == 1) ? String.Empty : "s");

								GameObject titleName = GameObject.Find("Title Name");
								titleName.GetComponent<Text>().text = newTitle;
								if (newTitle.Length > 13)
								{
									titleName.GetComponent<Text>().fontSize = 50;
								}
								GameObject announcementLabel = GameObject.Find("Announcement Label");
                                int levelsUntilNextTitle = Main.MainInstance().GameLevelsUntilNextPosition(currentPack, currentLevel);
                                int levelsLeftInCurrentPack = Main.MainInstance().TotalLevelsForPack(currentPack) - currentLevel;
                                // If the pack ends before the next title (or no further title
                                // exists), the label shows "Next Café in N", but it is hidden on
                                // the second-to-last pack. For example, 3 levels left and
                                // promotion in 5 gives "Next Café in 3 Levels".
                                if ((levelsLeftInCurrentPack > 0) && ((levelsLeftInCurrentPack < levelsUntilNextTitle) || (levelsUntilNextTitle == 0)))
                                {
                                    if (currentPack == Main.MainInstance().TotalPacks() - 1)
                                    {
                                        announcementLabel.SetActive(false);
                                    }
                                    else
                                    {
                                        announcementLabel.GetComponent<Text>().text = "Next Café in " + levelsLeftInCurrentPack + " Level" + ((levelsLeftInCurrentPack == 1) ? String.Empty : "s");
                                    }
                                }
                                else
                                if (levelsUntilNextTitle > 0)
                                {
                                    if ((currentPack == Main.MainInstance().TotalPacks() - 1) && (levelsLeftInCurrentPack < levelsUntilNextTitle))
                                    {
                                        announcementLabel.SetActive(false);
                                    }
                                    else
                                    {
                                        announcementLabel.GetComponent<Text>().text = "Promotion in " + levelsUntilNextTitle + " Level" + ((levelsUntilNextTitle == 1) ? String.Empty : "s");
                                    }
                                }
                                else
                                {
                                    announcementLabel.SetActive(false);
                                }

								if(promotion)
								{
									superlativeSprite = _superlativeSprites["a7_superlative_promotion"];
									GameObject.Find("Title Label").GetComponent<Text>().text = "New Title:";
								}

                                // The label is hidden on a promotion and whenever the furthest
                                // pack is pack 1.
                                if (promotion || (_sophisticationPack == 1))
								{
									announcementLabel.SetActive(false);
								}
                            }

                            GameObject superlativeTitle = GameObject.Find("Superlative");
                            superlativeTitle.GetComponent<Image>().sprite = superlativeSprite;
                            // canvas unit = 100, so the rect's unit = 1/100
                            float superlativeImageWidth = 15;
                            // The sprite's aspect ratio is kept within a cap of about 6.81 units
                            // high. For example, a 300×200 sprite gives a height of 10, which is
                            // capped to 6.8108 with a width of about 10.22.
                            float superlativeImageHeight = (superlativeSprite.rect.height/superlativeSprite.rect.width) * superlativeImageWidth;
                            if(superlativeImageHeight > 6.8109f)
                            {
                                superlativeImageHeight = 6.8108f;
                                superlativeImageWidth = (superlativeSprite.rect.width/superlativeSprite.rect.height) * superlativeImageHeight;
                            }
                            superlativeTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(superlativeImageWidth, superlativeImageHeight);

                            // The points count-up starts half a second after the board appears.
                            CandyBase.GameWait(0.5f, gameObject, IncrementSophistication);

                            foreach (DOTweenAnimation doTweenAnimation in superlative.GetComponentsInChildren<DOTweenAnimation>())
                            {
                                if (doTweenAnimation.tween.id.Equals("superlativeFade_OUT_NEXT"))
                                {
                                    // The board's final fade-out advances the level unless
                                    // Shortcut has already done so.
                                    doTweenAnimation.tween.OnComplete(() =>
                                    {
                                        _shortcutPossible = false;
                                        IncrementLevel();
                                    });
                                }
                            }
                        });
                    }
                    else
                    {
						txt.DOFade(0.0f, fadeOutSpeed);
                    }

                    foreach(var renderer in box.GetComponentsInChildren<SpriteRenderer>())
                    {
                        renderer.DOFade(0.0f, fadeOutSpeed);
                    }

                    letterIndex++;
                }

                solutionIndex++;
            }
        }

        /// <summary>
        /// Saves the new total at once, then ticks the display up one point every 0.25 s. For
        /// example, 40 plus 3 is saved as 43 and shown as 41, 42, 43.
        /// </summary>
        public void IncrementSophistication()
        {
            int currentPack = LevelSelect.instance.currentPack;

            if ((currentPack == _sophisticationPack) && (currentLevel == _sophisticationLevel))
            {
                CryptoPlayerPrefs.SetInt("totalSophistication", _currentSophistication + _sophisticationAnimating);
                CryptoPlayerPrefs.Save();
                Main.MainInstance().totalSophistication = CryptoPlayerPrefs.GetInt("totalSophistication");

                _sophisticationUpdated = true;

                CandyBase.GameWait(0.25f, gameObject, IncrementSophisticationByOne);
            }
        }

        public void IncrementSophisticationByOne()
        {
            // Each tick moves one point from the pending count to the shown total until nothing is
            // pending.
            _sophisticationAnimating--;
            _currentSophistication++;

            GameObject.Find("Experience Points").GetComponent<Text>().text = String.Empty + _currentSophistication + "pt" + ((_currentSophistication == 1) ? String.Empty : "s");

            if(_sophisticationAnimating > 0)
            {
                CandyBase.GameWait(0.25f, gameObject, IncrementSophisticationByOne);
            }
        }

        /// <summary>
        /// Records completion of the current level. It captures the furthest pack and level for the
        /// points check, deletes this level's saved state, and raises the stored furthest level
        /// when the player is on it.
        /// </summary>
        public void SaveIncrementedLevel()
        {
            // These values are read before any preference is updated below, so they describe the
            // furthest point as it stood before this completion.
            _sophisticationPack = CryptoPlayerPrefs.GetInt("currentPack");
            _sophisticationLevel = CryptoPlayerPrefs.GetInt("currentLevel");

            int currentPack = LevelSelect.instance.currentPack;
            _sophisticationAnimating = 0;
            if ((currentPack == _sophisticationPack) && (currentLevel == _sophisticationLevel))
            {
                _sophisticationAnimating = Main.MainInstance().SophisticationRewardedPerLevelInPack(currentPack);
            }

            _currentSophistication = CryptoPlayerPrefs.GetInt("totalSophistication");

            ClearSavedGame(currentPack, currentLevel);

            // Finishing a pack's last level stores lastLevel 1. If the furthest pack has not moved
            // past this one, the furthest level resets to 1, pack-completion hints are queued for
            // display, and the review time may be set.
            if (currentLevel == Main.MainInstance().TotalLevelsForPack(currentPack))
            {
                CryptoPlayerPrefs.SetInt("lastLevel", 1);
                if (CryptoPlayerPrefs.GetInt("currentPack") < currentPack + 1)
                {
                    CryptoPlayerPrefs.SetInt("currentLevel", 1);
                    Main.MainInstance().hintsRewardedNeededToBeDisplayed += Main.MainInstance().hintsRewardedForPackCompletion;
                    int level = Main.MainInstance().LevelsCountAtPackAndLevel(currentPack, Main.MainInstance().TotalLevelsForPack(currentPack));
                    LogFlurryEventWithParameters("Progress - Level Completed", new Dictionary<string, string>() { { "Level", string.Empty + (level+1) } });
                    LogFlurryEventWithParameters("Progress - Pack Completed", new Dictionary<string, string>() { { "Pack", string.Empty + currentPack } });
                    LogFlurryEvent("Hints Rewarded - Pack Completed");

                    // From the configured pack onward, a review time 24 hours ahead is stored, but
                    // only once.
                    if(currentPack + 1 >= Main.MainInstance().packForReviewRope && !CryptoPlayerPrefs.HasKey("reviewRopeTimeThreshold"))
                    {
                        DateTime futureDate = DateTime.UtcNow.AddHours(24.0);
                        CryptoPlayerPrefs.SetString("reviewRopeTimeThreshold", futureDate.ToString());
                        CryptoPlayerPrefs.Save();
                    }
                }
            }
            else
            {
                CryptoPlayerPrefs.SetInt("lastLevel", currentLevel + 1);
                // The furthest level only rises when the player is on the furthest pack and beats
                // the stored level, so replaying older levels leaves it unchanged.
                if (CryptoPlayerPrefs.GetInt("currentPack") == currentPack && currentLevel + 1 > CryptoPlayerPrefs.GetInt("currentLevel"))
                {
                    CryptoPlayerPrefs.SetInt("currentLevel", currentLevel + 1);
                    int level = Main.MainInstance().LevelsCountAtPackAndLevel(currentPack, currentLevel);
                    LogFlurryEventWithParameters("Progress - Level Completed", new Dictionary<string, string>() { { "Level", string.Empty + (level+1) } });
                }
                CryptoPlayerPrefs.Save();
            }

            Main.MainInstance().totalSophistication = Main.MainInstance().totalSophistication; // will add any we saved above
        }

		/// <summary>
		/// Moves on after the reward board. A pack's last level wraps currentLevel to 1 and opens
		/// the voodoo-complete message or the pack-complete board; any other level loads the next
		/// one.
		/// </summary>
		public void IncrementLevel()
		{
            levelIncremented = true;

            int currentPack = LevelSelect.instance.currentPack;

            if (currentLevel == Main.MainInstance().TotalLevelsForPack(currentPack))
            {
                currentLevel = 1;
                // The message is only shown on the second-to-last pack and only while its shown
                // flag is 0. In that case the pack-complete board is not opened here.
                if(currentPack == Main.MainInstance().TotalPacks() - 1 && CryptoPlayerPrefs.GetInt("voodooCompleteOnBoardShown") == 0)
                {
    				JpMessage.instance.onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_VOODOO_COMPLETE;
    				JpMessage.instance.Show();
                }
                else
                {
                    PackComplete();
                }
            }
            else
            {
                currentLevel++;
                CryptoPlayerPrefs.Save();
                FadeInNewLevel();
            }

            Main.MainInstance().totalSophistication = Main.MainInstance().totalSophistication; // further updates upon level incrementing
        }

        /// <summary>
        /// Called when the player closes the game-complete dialog. Whatever the answer, interaction
        /// is unblocked and the scene returns home.
        /// </summary>
        private void OnDialogCloseGameComplete(AndroidDialogResult result)
        {
            switch (result)
            {
                case AndroidDialogResult.YES:
                    string to = "support@studio.example";
                    string subject = WWW.EscapeURL("Feedback from a " + CandyBase.instance.productName + " " + Main.MainInstance().PositionForGameLevelsCompleted(Main.MainInstance().TotalLevelsForGame())).Replace("+","%20");

                    Application.OpenURL("mailto:" + to + "?subject=" + subject);
                    break;
                case AndroidDialogResult.NO:
                    break;
            }

            UnblockInteraction();
            GoHome();
        }

        /// <summary>
        /// Stretches a board to fill the camera view: view height is twice the orthographic size,
        /// and width follows the screen aspect. For example, size 5 on a 1920×1080 screen gives 10
        /// by about 17.78 units.
        /// </summary>
        private void ResizePackCompleteIntroBoards(Transform t, Sprite boardSprite)
        {
            float height = Camera.main.orthographicSize * 2f;
            float width = Screen.width * (height / Screen.height);

            Vector3 rescale = new Vector3(1f, 1f, 1f);

            rescale.x = width / boardSprite.bounds.size.x;
            rescale.y = height / boardSprite.bounds.size.y;

            t.localScale = rescale;
        }

        /// <summary>
        /// Shows the pack-complete board. The blackboard slides up out of view while the board
        /// rises from below. Its button slides it back down and then opens the next pack's intro,
        /// or, after the last pack, marks the game complete.
        /// </summary>
        public void PackComplete()
        {
            float height = Camera.main.orthographicSize * 2.0f;

            float boardPackTransitionTime = 0.25f;
            float boardPackDelayScaling = 0.05f;
            float boardPackIntroDelay = 0.15f;

            Vector3 blackboardAngledDown = new Vector3(0, height, 0);

            // The blackboard's world y is stored here so PackIntro and GoHome can bring it back.
            _blackBoardY = _blackboard.transform.position.y;

            _blackboard.transform.DOMove(blackboardAngledDown, boardPackTransitionTime).SetDelay(boardPackDelayScaling).SetEase(Ease.InQuad);

            Vector3 packFromToBottom = new Vector3(0, -height, 0);

            GameObject packComplete = (GameObject)Instantiate(Resources.Load("Prefabs/PackComplete"));

            GameObject.Find("Cafe Complete Icon").GetComponent<SpriteRenderer>().sprite = _packIconSprites["a7_icon_completion_pack" + LevelSelect.instance.currentPack];

            GameObject cafeCompleteTitle = GameObject.Find("Completed Title");
            cafeCompleteTitle.GetComponent<Text>().text = Main.MainInstance().levelTitles[LevelSelect.instance.currentPack - 1];

            GameObject cafeCompleteBonus = GameObject.Find("Completed Bonus");
            // The bonus line shows only when the finished pack is the furthest pack in
            // preferences.
            cafeCompleteBonus.SetActive(LevelSelect.instance.currentPack == CryptoPlayerPrefs.GetInt("currentPack"));

            packComplete.transform.SetParent(transform.parent);

            GameObject completedLabel = GameObject.Find("Completed");
            GameObject completedBlackBoard = GameObject.Find("Complete Blackboard");

            ResizePackCompleteIntroBoards(completedBlackBoard.transform, completedBlackBoard.GetComponent<SpriteRenderer>().sprite);

            // The text rects widen by the board's x stretch so their text fits the resized board.
            cafeCompleteTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(cafeCompleteTitle.GetComponent<RectTransform>().rect.width * completedBlackBoard.transform.localScale.x, cafeCompleteTitle.GetComponent<RectTransform>().rect.height);
            cafeCompleteBonus.GetComponent<RectTransform>().sizeDelta = new Vector2(cafeCompleteBonus.GetComponent<RectTransform>().rect.width * completedBlackBoard.transform.localScale.x, cafeCompleteBonus.GetComponent<RectTransform>().rect.height);
            completedLabel.GetComponent<RectTransform>().sizeDelta = new Vector2(completedLabel.GetComponent<RectTransform>().rect.width * completedBlackBoard.transform.localScale.x, completedLabel.GetComponent<RectTransform>().rect.height);

            packComplete.transform.DOMove(packFromToBottom, boardPackTransitionTime).From().SetDelay(boardPackIntroDelay).SetEase(Ease.OutBack);

            packComplete.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                packComplete.transform.DOMove(packFromToBottom, boardPackTransitionTime).SetEase(Ease.InQuad).OnComplete(() =>
                {
                    int currentPack = LevelSelect.instance.currentPack;
                    if(currentPack < Main.MainInstance().TotalPacks())
                    {
                        ((Main)CandyBase.instance).PlaySoundEffect(GameObject.Find("Completed Canvas").GetComponent<AudioSource>().clip);
                        Destroy(packComplete);
                        PackIntro();
                    }
                    else
                    {   
                        // game complete
                        Destroy(packComplete);
                        CryptoPlayerPrefs.SetString("gameCompletedBefore", "true");
                        Main.MainInstance().gameCompletedBefore = true;

                        LogFlurryEvent("Progress - Game Completed");

                        // Pushing currentPack past TotalPacks marks the completed game. GoHome
                        // checks this to restore the blackboard.
                        LevelSelect.instance.currentPack++;

                        CryptoPlayerPrefs.Save();

                        AndroidDialog dialog = AndroidDialog.Create("Congratulations", "Wow! You have beaten the entire game and are quite a " + CandyBase.instance.productName + " " + Main.MainInstance().PositionForGameLevelsCompleted(Main.MainInstance().TotalLevelsForGame()) + " indeed!\n\nWould you be interested in sharing your impressions of the game with us via email?", "Send Email", "No, thanks");
                        dialog.ActionComplete += OnDialogCloseGameComplete;
                    }
                });
            });

            if(((Main)CandyBase.instance).soundEffectsOn)
            {
                packComplete.GetComponent<AudioSource>().Play();
            }
        }

        /// <summary>
        /// Moves to the next pack and shows its welcome board. Its button loads the first level
        /// with a fade and returns the blackboard after a 0.65 s delay.
        /// </summary>
        public void PackIntro()
        {
            // The pack number goes up before any lookup, so the icon, welcome and title all belong
            // to the new pack.
            LevelSelect.instance.currentPack++;

            float height = Camera.main.orthographicSize * 2.0f;

            float packTransitionTime = 0.25f;
            float packIntroExtraDelay = 0.05f;

            Vector3 packFromToBottom = new Vector3(0, -height, 0);

            GameObject packIntro = (GameObject)Instantiate(Resources.Load("Prefabs/PackIntro"));

            GameObject.Find("Cafe Intro Icon").GetComponent<SpriteRenderer>().sprite = _packIconSprites["a7_icon_completion_pack" + LevelSelect.instance.currentPack];

            GameObject packIntroNativeWelcome = GameObject.Find("Language Welcome"); 
            packIntroNativeWelcome.GetComponent<Text>().text = Main.MainInstance().NativeWelcomeForPack((Main.PACK_CAFES)(LevelSelect.instance.currentPack));
            GameObject packIntroTitle = GameObject.Find("Intro Cafe Title");
            packIntroTitle.GetComponent<Text>().text = Main.MainInstance().levelTitles[LevelSelect.instance.currentPack - 1];

            packIntro.transform.SetParent(transform.parent);

            GameObject introLabel = GameObject.Find("Welcome");
            GameObject introBlackBoard = GameObject.Find("Intro Blackboard");

            ResizePackCompleteIntroBoards(introBlackBoard.transform, introBlackBoard.GetComponent<SpriteRenderer>().sprite);

            packIntroNativeWelcome.GetComponent<RectTransform>().sizeDelta = new Vector2(packIntroNativeWelcome.GetComponent<RectTransform>().rect.width * introBlackBoard.transform.localScale.x, packIntroNativeWelcome.GetComponent<RectTransform>().rect.height);
            packIntroTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(packIntroTitle.GetComponent<RectTransform>().rect.width * introBlackBoard.transform.localScale.x, packIntroTitle.GetComponent<RectTransform>().rect.height);
            introLabel.GetComponent<RectTransform>().sizeDelta = new Vector2(introLabel.GetComponent<RectTransform>().rect.width * introBlackBoard.transform.localScale.x, introLabel.GetComponent<RectTransform>().rect.height);
            
            packIntro.transform.DOMove(packFromToBottom, packTransitionTime).From().SetDelay(packIntroExtraDelay).SetEase(Ease.OutBack);

            packIntro.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                packIntro.transform.DOMove(packFromToBottom, packTransitionTime).SetEase(Ease.InQuad).OnComplete(() =>
                {
                    ((Main)CandyBase.instance).PlaySoundEffect(GameObject.Find("PackIntro Canvas").GetComponent<AudioSource>().clip);
                    Destroy(packIntro);
                    FadeInNewLevel();

                    float blackboardReturnTime = 0.25f;
                    float blackboardReturnDelayScale = 0.65f;

                    Vector3 blackboardReturnToPos = new Vector3(0, _blackBoardY, 0);

                    _blackboard.transform.DOMove(blackboardReturnToPos, blackboardReturnTime).SetDelay(blackboardReturnDelayScale).SetEase(Ease.OutBack);
                });
            });

            if(((Main)CandyBase.instance).soundEffectsOn)
            {
                packIntro.GetComponent<AudioSource>().Play();
            }
        }

        /// <summary>
        /// Builds the level at the current pack and level. It then fades the boxes in from
        /// transparent, or hands over to onboarding when the level may not start.
        /// </summary>
        public void FadeInNewLevel()
        {
            SetupLevel(LevelSelect.instance.currentPack, currentLevel);

            if (NoOnBoardingCanStartLevel())
            {
                StartLevel(true);
            }
            else
            {
                DebugLog("############ --- ###### CALLING ONBOARDING -- 3");
                ShowOnBoarding();
            }
        }

        /// <summary>
        /// Removes one level's saved state and writes the whole game state back to preferences at
        /// once.
        /// </summary>
        public void ClearSavedGame(int pack, int level)
        {
            string gameStateJsonKey = "pack" + pack + "level" + level;

            DebugLog("GAME STATE BEFORE: " + Main.MainInstance().gameState.ToString());

            Main.MainInstance().gameState.Remove(gameStateJsonKey);

            DebugLog("GAME STATE AFTER: " + Main.MainInstance().gameState.ToString());

            CryptoPlayerPrefs.SetString("gameState", Main.MainInstance().gameState.ToString());
            CryptoPlayerPrefs.Save();
        }

        /// <summary>
        /// Writes this level's solved words, hints, letter order and keyword under its key, then
        /// stores the whole game state in preferences. The level definition and an unstarted flag
        /// are only added when the entry lacks a definition.
        /// </summary>
        public void SaveGame()
        {
            string gameStateJsonKey = "pack" + LevelSelect.instance.currentPack + "level" + currentLevel;

            if (Main.MainInstance().gameState[gameStateJsonKey] == null || Main.MainInstance().gameState[gameStateJsonKey]["levelDefinition"] == null)
            {
                string levelDefinition = Main.MainInstance().LevelDefinitionForLevelAndPack(currentLevel, LevelSelect.instance.currentPack);
                Main.MainInstance().gameState[gameStateJsonKey]["levelDefinition"] = levelDefinition;
                Main.MainInstance().gameState[gameStateJsonKey]["levelStarted"] = "false";
            }

            JSONArray solved = new JSONArray();
            foreach (string solvedWord in _currentSolved)
            {
                solved[solvedWord] = solvedWord;
            }

            Main.MainInstance().gameState[gameStateJsonKey]["solved"] = solved;

            JSONClass hinted = new JSONClass();
            foreach (string hintedWord in _currentHints.Keys)
            {
                hinted[hintedWord] = _currentHints[hintedWord];
            }

            Main.MainInstance().gameState[gameStateJsonKey]["hinted"] = hinted;

            JSONArray chars = new JSONArray();
            foreach (string character in _currentChars)
            {
                chars[character] = character;
            }

            Main.MainInstance().gameState[gameStateJsonKey]["chars"] = chars;
            Main.MainInstance().gameState[gameStateJsonKey]["keyword"] = _currentKeyword;

            DebugLog("GAME STATE: " + Main.MainInstance().gameState.ToString());

            CryptoPlayerPrefs.SetString("gameState", Main.MainInstance().gameState.ToString());
            CryptoPlayerPrefs.Save();
        }

        /// <summary>
        /// Adds count hints one at a time with a floating "+1" each. For example, count 3 with the
        /// default delay adds hints at 0, 0.3 and 0.6 s. A count of zero or less changes nothing.
        /// </summary>
        public void AnimatePlusOne(int count, float delay = 0.3f)
        {
            _hintsAnimating = count;
            _hintsAnimatedSoFar = 0;
            _hintsAnimatingDelay = delay;

            if(count > 0)
            {
                PlusOneAgain();
            }
        }

        public void PlusOneAgain()
        {
            // Each step adds one hint to Main's balance at the moment its "+1" appears.
            Main.MainInstance().hintCount++;
            _hintsAnimating--;

            GameObject plusOne = (GameObject)Instantiate(Resources.Load("Prefabs/Plus One"));
            plusOne.transform.parent = _hintButton.transform;
            plusOne.transform.localScale = new Vector3(30f, 30f, 1f);
            plusOne.transform.localPosition = new Vector3(100f, 80f, 0f);

            _hintsAnimatedSoFar++;

            if(((Main)CandyBase.instance).soundEffectsOn){
                // Sounds rise with each step and stop at the seventh clip, so an eighth step
                // reuses it.
                PlayAudioClip(Resources.Load<AudioClip>("Sounds/a7_sndPlus" + (_hintsAnimatedSoFar > 7 ? 7 : _hintsAnimatedSoFar)));
            }

            if(_hintsAnimating > 0)
            {
                CandyBase.GameWait(_hintsAnimatingDelay, _hintButton, PlusOneAgain);
            }
            else
            {
                // Preferences are saved once, after the last step.
                CryptoPlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Shows the hints queued by SaveIncrementedLevel. The queue is emptied before animating so
        /// they are not shown twice.
        /// </summary>
        public void PendingPlusOne()
        {
            int pending = Main.MainInstance().hintsRewardedNeededToBeDisplayed;
            Main.MainInstance().hintsRewardedNeededToBeDisplayed = 0;

            if (pending > 0)
            {
                AnimatePlusOne(pending);
            }
        }

        /// <summary>
        /// Before the scene slides in, the hand is shifted by the JP_IN tween's end offset and the
        /// bowl by the Soup_OUT offset. The level is rebuilt with its boxes hidden, and the back
        /// button's out tween plays after 0.2 s.
        /// </summary>
        public override void SlideIn(CandySlideDirection direction, bool isCover=false, float slideDuration=-1f, float delay=0f)
        {
            DOTweenAnimation tweenIn = null;

            foreach (DOTweenAnimation doTweenAnimation in _jpHand.GetComponents<DOTweenAnimation>())
            {
                if (doTweenAnimation.tween.id.Equals("JP_IN"))
                {
                    tweenIn = doTweenAnimation;
                    break;
                }
            }

            _jpHand.transform.localPosition = new Vector3(_jpHand.transform.localPosition.x + tweenIn.endValueV3.x, _jpHand.transform.localPosition.y + tweenIn.endValueV3.y, _jpHand.transform.localPosition.z);

            DOTweenAnimation plateTweenOut = null;

            foreach (DOTweenAnimation doTweenAnimation in _soupBowl.GetComponents<DOTweenAnimation>())
            {
                if (doTweenAnimation.tween.id.Equals("Soup_OUT"))
                {
                    plateTweenOut = doTweenAnimation;
                    break;
                }
            }

            _soupBowl.transform.localPosition = new Vector3(_soupBowl.transform.localPosition.x + plateTweenOut.endValueV3.x, _soupBowl.transform.localPosition.y + plateTweenOut.endValueV3.y, _soupBowl.transform.localPosition.z);

            SetupLevel(LevelSelect.instance.currentPack, currentLevel);

            float fadeOutInterval = 0f;
            foreach (var solution in _currentAnswerBoxes.Keys)
            {
                foreach (var box in _currentAnswerBoxes[solution])
                {
                    Text txt = box.GetComponentInChildren<Text>();
                    // A zero duration makes the boxes transparent at once, so StartLevel(true,
                    // true) can fade them to their targets after the slide.
                    txt.DOFade(0f, fadeOutInterval);
                    foreach(var renderer in box.GetComponentsInChildren<SpriteRenderer>())
                    {
                        renderer.DOFade(0f, fadeOutInterval);
                    }
                }
            }

            Tween backTweenOut = null;
            foreach(DOTweenAnimation doTweenAnimation in GameObject.Find("Back Button").GetComponents<DOTweenAnimation>())
            {
                if(doTweenAnimation.tween.id.Equals("Back_OUT"))
                {
                    backTweenOut = doTweenAnimation.tween;
                    break;
                }
            }
            backTweenOut.SetDelay(0.2f).Restart(true);

            base.SlideIn(direction, isCover, slideDuration, delay);
        }

        /// <summary>
        /// Once the slide finishes, interaction is blocked and the level starts with boxes fading
        /// to their target alphas, unless onboarding holds it back.
        /// </summary>
        public override void HandleSlideInCompleted()
        {
            base.HandleSlideInCompleted();

            BlockInteraction();

            if (NoOnBoardingCanStartLevel())
            {
                StartLevel(true, true);
            }
        }

        /// <summary>
        /// Blocks interaction and finishes any drag; ClearNoodleTouch judges whatever word was in
        /// progress. The game buttons then play their out tweens, and the slide always runs for 0.5
        /// s after 0.2 s, whatever arguments were passed.
        /// </summary>
        public override void SlideOut(CandySlideDirection direction, bool isPrevious=false, float slideDuration=-1f, float delay=0f)
        {
            BlockInteraction();

            _wasTouched = false;

            ClearNoodleTouch();

            // The button out tweens only run when the stir button can be found in the scene, and
            // each button must carry its matching tween id.
            if(GameObject.Find("Stir Button") != null)
            {
                // search for the game settings buttons

                Tween stirTweenOut = null;
                foreach(DOTweenAnimation doTweenAnimation in GameObject.Find("Stir Button").GetComponents<DOTweenAnimation>())
                {
                    if(doTweenAnimation.tween.id.Equals("Stir_OUT"))
                    {
                        stirTweenOut = doTweenAnimation.tween;
                        break;
                    }
                }

                Tween hintTweenOut = null;
                foreach(DOTweenAnimation doTweenAnimation in GameObject.Find("Hint Button").GetComponents<DOTweenAnimation>())
                {
                    if(doTweenAnimation.tween.id.Equals("Hint_OUT"))
                    {
                        hintTweenOut = doTweenAnimation.tween;
                        break;
                    }
                }

                Tween menuTweenOut = null;
                foreach(DOTweenAnimation doTweenAnimation in GameObject.Find("Menu Button").GetComponents<DOTweenAnimation>())
                {
                    if(doTweenAnimation.tween.id.Equals("Menu_OUT"))
                    {
                        menuTweenOut = doTweenAnimation.tween;
                        break;
                    }
                }

                Tween storeTweenOut = null;
                foreach(DOTweenAnimation doTweenAnimation in GameObject.Find("Store Button").GetComponents<DOTweenAnimation>())
                {
                    if(doTweenAnimation.tween.id.Equals("Store_OUT"))
                    {
                        storeTweenOut = doTweenAnimation.tween;
                        break;
                    }
                }

                stirTweenOut.Restart(true);
                hintTweenOut.Restart(true);
                TakeFreeHintOutIfWarranted();
                menuTweenOut.Restart(true);
                storeTweenOut.Restart(true);
            }

            float duration = 0.5f;
            float startDelay = 0.2f;
            base.SlideOut(direction, isPrevious, duration, startDelay);
        }

        public void GoHome()
        {
            if (!IsInteractionBlocked())
            {
                // After the game is completed, the blackboard is put back at its saved height,
                // converted from world y to local y by this object's scale.
                if(LevelSelect.instance.currentPack > Main.MainInstance().TotalPacks())
                {
                    _blackboard.transform.localPosition = new Vector3(0f, _blackBoardY/transform.localScale.y, 0f);
                }

                SlideOut(CandySlideDirection.Right);
                Home.instance.SlideIn(CandySlideDirection.Right);
            }
        }

        /// <summary>
        /// Shows the rim letter for this letter and position, then lays out every current rim
        /// letter on an arc at 1.62× the noodle radius, centred on the top. Letters are 9.5° apart;
        /// "I" is narrower and "W" wider.
        /// </summary>
        public void AddToRim(string letterToAdd, int letterOrder)
        {
            // The key matches SetupLevel's letter plus letterOrder. A pair that was never created
            // throws KeyNotFoundException.
            RimLetter letter = _soupRimLetters[letterToAdd + letterOrder];
            letter.gameObject.SetActive(true);

            float rotation = 0f;
            float rotationOffset = 0f;
            float rimRadius = _noodlePositionRadius * 1.62f;

            float oddLetterRotation = 95.0f / 10;
            float oddLetterShortSideRotation = oddLetterRotation - 1.3f;
            float oddLetterWideSideRotation = oddLetterRotation + 1.2f;
   
            // odd letters require a heavier (+ or -) offset when setting their current rotation
			foreach(var rimLetter in _currentRimLetters)
			{
				if(rimLetter.gameObject.GetComponent<Text>().text.Equals("I"))
				{
					rotationOffset += oddLetterShortSideRotation;
				}
				else
				if(rimLetter.gameObject.GetComponent<Text>().text.Equals("W"))
				{
					rotationOffset += oddLetterWideSideRotation;
				}
				else
				{
					rotationOffset += oddLetterRotation;
				}
			}
            _currentRimLetters.Add(letter);

            // center the first which should be located at N
            float chunkForRimLetter = (90f) + (rotationOffset/2);
            rotation = chunkForRimLetter;
            string prevRotLetter = String.Empty;
			// finally rotate all the letters including this one
            foreach(var rimLetter in _currentRimLetters)
            {
                string rotLetter = rimLetter.gameObject.GetComponent<Text>().text;

                // Every letter after the first is nudged by half its width difference: "I" moves
                // back by 0.65° and "M", "O" or "W" moves forward by 0.6°.
                if(!prevRotLetter.Equals(String.Empty))
                {
                    if(rotLetter.Equals("I"))
                    {
                        rotation -= (oddLetterShortSideRotation - oddLetterRotation)/2;
                    }
                    else
                    if(rotLetter.Equals("M") || rotLetter.Equals("O") || rotLetter.Equals("W"))
                    {
                        rotation -= (oddLetterWideSideRotation - oddLetterRotation)/2;
                    }
                }
                float toRadians = (float)((rotation/180f)*Math.PI);
                // Rotating by angle − 90° keeps each letter's top pointing away from the centre.
                rimLetter.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, rotation-90f));
                float cosForAnagram = Mathf.Cos(toRadians);
                float sinForAnagram = Mathf.Sin(toRadians);
                float xForAnagram = cosForAnagram * rimRadius;
                float yForAnagram = sinForAnagram * rimRadius;
                rimLetter.transform.localPosition = new Vector3(xForAnagram, yForAnagram, 0f);

                // The step after a letter is 9.5° plus half its width difference: 8.85° after "I"
                // and 10.1° after "M", "O" or "W".
                if(rotLetter.Equals("I"))
                {
                    rotation -= oddLetterRotation + (oddLetterShortSideRotation - oddLetterRotation)/2;
                }
                else
                if(rotLetter.Equals("M") || rotLetter.Equals("O") || rotLetter.Equals("W"))
                {
                    rotation -= oddLetterRotation + (oddLetterWideSideRotation - oddLetterRotation)/2;
                }
                else
                {
                    rotation -= oddLetterRotation;
                }         

                prevRotLetter = rotLetter;
            }
        }

        /// <summary>
        /// Hides every rim letter and forgets the shown order. The null check covers the
        /// currentWord assignment in StartAfterStart, which runs before any level has built rim
        /// letters.
        /// </summary>
        public void ClearRim()
        {
            if(_soupRimLetters != null)
            {
                foreach(var rim in _soupRimLetters.Values)
                {
                    rim.gameObject.SetActive(false);
                }
                _currentRimLetters.Clear();
            }
        }
    }
}

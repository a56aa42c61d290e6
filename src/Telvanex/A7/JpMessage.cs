#if A7SOUP
using System;
using UnityEngine;
using UnityEngine.UI;
using ZKWCryptoPlayerPrefs;
using DG.Tweening;
using Gradient = UnityEngine.UI.Gradient;

namespace Telvanex.A7 {
//*******************************************************************************************
// class JpMessage
//*******************************************************************************************

public class JpMessage : CandyPopup {

    //*******************************************************************************************
    // variables
    //*******************************************************************************************

    public static JpMessage instance;
    private A7_JP_OUTFITS _jpOutfit;
    private A7_ONBOARDING_STEPS _onBoardStep;
    private GameObject _letterSoupLogoObject;
    private Button _continueButton;
    private GameObject _continueTextObject;
    private Tween _continueTween;
    private GameObject _jpEyelidsObject;
    private GameObject _jpObject;
    private Tween _jpTweenIn;
    private Tween _jpTweenOut;
    private Image _jpImage;
    private Sprite _jpChefSprite;
    private Sprite _jpCoverSprite;
    private Sprite _jpGiftSprite;
    private Sprite _jpWorldSprite;
    private GameObject _text1Object;
    private GameObject _text2Object;
    private GameObject _text3Object;
    public string text1;
    public string text2;
    public string text3;
    public float text1CustomY;
    public float text2CustomY;
    public float text3CustomY;
    public int text1CustomSize;
    public int text2CustomSize;
    public int text3CustomSize;
    public bool animateJPEntry;
    public bool skipShowMessagesOnJpTrigger;
    public bool animateText;
    public bool allowPassThroughInteraction;
    public GradientColorKey[] text1GradientColorKeys;
    public GradientColorKey[] text2GradientColorKeys;
    public GradientColorKey[] text3GradientColorKeys;
    private GradientColorKey[] _orangeYellowOrangeGradientColorKeys;
    private GradientColorKey[] _orangeYellowGradientColorKeys;
    private GradientColorKey[] _yellowOrangeGradientColorKeys;
    private GradientColorKey[] _yellowYellowGradientColorKeys;
    private GradientAlphaKey[] _twoAlphaKeys;
    private GameObject _jamaicaHeartsObject;
    private GameObject _stirBlinkingArrow;
    private GameObject _hintBlinkingArrow;
    public Action setupAction;
    public Action plateTouchedAction;
    public Action nextAction;
    public Action finalAction;
    public A7_CONTINUE_EXITS continueExit;
    public GameObject guideHandObject;
    private bool _started;

    //*******************************************************************************************
    // properties
    //*******************************************************************************************

    public A7_JP_OUTFITS jpOutfit {
        get {
            return _jpOutfit;
        }
        set {
            bool toSetOutfit = (_jpOutfit != value);
            _jpOutfit = value;
            if (toSetOutfit) {
                // show the 'tap anywhere to continue' text again
                if (value != A7_JP_OUTFITS.A7_JP_OUTFIT_NONE && continueExit != A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_AFTER_JP) {
                    _continueTextObject.GetComponent<Text>().text = "tap anywhere to\ncontinue";
                    _continueTextObject.transform.localPosition = new Vector3(2.4f, _continueTextObject.transform.localPosition.y, _continueTextObject.transform.localPosition.z);
                    _jpImage.gameObject.SetActive(true);
                }
                switch (value) {
                    case A7_JP_OUTFITS.A7_JP_OUTFIT_NONE:
                        // do not show jp, show the 'tap anywhere to continue' text
                        _continueTextObject.GetComponent<Text>().text = "tap anywhere to continue";
                        _continueTextObject.transform.localPosition = new Vector3(0, _continueTextObject.transform.localPosition.y, _continueTextObject.transform.localPosition.z);
                        _jpImage.gameObject.SetActive(false);
                        break;
                    case A7_JP_OUTFITS.A7_JP_OUTFIT_CHEF:
                        _jpObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1077f, 1275f);
                        _jpObject.transform.localPosition = new Vector3(-.5f, -5.15f, 0);
                        _jpEyelidsObject.transform.localPosition = new Vector3(116.4f, 174f, 0);
                        _jpImage.sprite = _jpChefSprite;
                        break;
                    case A7_JP_OUTFITS.A7_JP_OUTFIT_COVER:
                        _jpObject.GetComponent<RectTransform>().sizeDelta = new Vector2(890f, 1028f);
                        _jpObject.transform.localPosition = new Vector3(-1.8f, -6.137f, 0);
                        _jpEyelidsObject.transform.localPosition = new Vector3(-168.1f, 298.2f, 0);
                        _jpImage.sprite = _jpCoverSprite;
                        break;
                    case A7_JP_OUTFITS.A7_JP_OUTFIT_GIFT:
                        _jpObject.GetComponent<RectTransform>().sizeDelta = new Vector2(894f, 1028f);
                        _jpObject.transform.localPosition = new Vector3(-1.78f, -6.137f, 0);
                        _jpEyelidsObject.transform.localPosition = new Vector3(-170.1f, 298.2f, 0);
                        _jpImage.sprite = _jpGiftSprite;
                        break;
                    case A7_JP_OUTFITS.A7_JP_OUTFIT_WORLD:
                        _jpObject.GetComponent<RectTransform>().sizeDelta = new Vector2(870f, 1028f);
                        _jpObject.transform.localPosition = new Vector3(-1.9f, -6.137f, 0);
                        _jpEyelidsObject.transform.localPosition = new Vector3(-158.1f, 298.2f, 0);
                        _jpImage.sprite = _jpWorldSprite;
                        break;
                }
            }
            // ensure that 'tap anywhere to continue' text shows up if an exit was given
            if (continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_AFTER_JP) {
                _continueTextObject.GetComponent<Text>().text = "tap anywhere to continue";
                _continueTextObject.transform.localPosition = new Vector3(0, _continueTextObject.transform.localPosition.y, _continueTextObject.transform.localPosition.z);
                _jpImage.gameObject.SetActive(true);
            }
        }
    }

    public A7_ONBOARDING_STEPS onBoardStep {
        get {
            return _onBoardStep;
        }
        set {
            _onBoardStep = value;
            // reset animateJPEntry, skipShowMessagesOnJpTrigger, continueExit, and animateText to defaults
            animateJPEntry = false;
            skipShowMessagesOnJpTrigger = false;
            animateText = true;
            // set message strings to null
            text1 = null;
            text2 = null;
            text3 = null;
            // reset custom y settings
            text1CustomY = 9999;
            text1CustomSize = -1;
            text1GradientColorKeys = null;
            text2CustomY = 9999;
            text2CustomSize = -1;
            text2GradientColorKeys = null;
            text3CustomY = 9999;
            text3CustomSize = -1;
            text3GradientColorKeys = null;
            // reset actions to null
            setupAction = null;
            plateTouchedAction = null;
            allowPassThroughInteraction = false;
            continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_ALL;
            nextAction = null;
            finalAction = null;
            // set outfit, messages, and actions based on onboarding step
            switch (value) {
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_1:
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_COVER;
                    text1 = "You're about to be served a piping hot bowl of letter soup!";
                    text2 = "M-mmm, soup...";
                    text3 = "Make words with the letters in your soup!";
                    nextAction = delegate() { 
                        Game game = Game.instance;
                        game.SinkLetterForOnBoarding("W");
                        game.StartOnBoardLevel(); 
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_2:
                    continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE;
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_NONE;
                    allowPassThroughInteraction = true;
                    text1 = "Draw a line from I to N to form the word 'IN'";
                    setupAction = delegate() {
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Soup Bowl"), 8, "UI Elements", 1000, 1, true);
                        GameObject.Find("Noodle").GetComponent<Noodle>().RenderOpaque();
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Answer Canvas"), 8, "UI Elements", 1000, 1, false);
                        foreach (AnswerBox answerBox in Game.instance.AnswerBoxesForWord("IN")) {
                            MoveObjectToLayerWithSortingLayer(answerBox.gameObject, 8, "UI Elements", 1000, 1, true, 1);
                        }
                        MoveObjectToLayerWithSortingLayer(Game.instance.kSuperlative, 8, "UI Elements", 1000, 1, false);
                        text1CustomY = 8.75f;
                        text1CustomSize = 80;
                        StartCoroutine(guideHandObject.GetComponent<OnBoardHand>().MoveBetween2Points(new Vector3(-2.55f, -10f, 0), new Vector3(1.85f, -10f, 0), 0.8f, 0.4f, 0f, true));
                    };
                    nextAction = delegate() {
                        guideHandObject.GetComponent<OnBoardHand>().KillAnimations();
                        guideHandObject.SetActive(false);
                        FadeOutMessages();
                        onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_3;
                        CandyBase.GameWait(0.5f, gameObject, new Action(
                            delegate() { 
                                setupAction(); 
                                ShowMessages();
                                foreach (AnswerBox answerBox in Game.instance.AnswerBoxesForWord("WIN")) {
                                    MoveObjectToLayerWithSortingLayer(answerBox.gameObject, 8, "UI Elements", 1000, 1, true, 1);
                                }
                                Game.instance.PopLetterForOnBoarding("W");
                            }
                        ));
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_3:
                    continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE;
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_NONE;
                    allowPassThroughInteraction = true;
                    text1 = "Now connect all three letters to spell the other word and 'WIN' this level!";
                    setupAction = delegate() {
                        text1CustomY = 8.75f;
                        text1CustomSize = 80;
                        StartCoroutine(guideHandObject.GetComponent<OnBoardHand>().MoveBetween3Points(new Vector3(-0.44f, -6.26f, 0), new Vector3(-2.55f, -10f, 0), new Vector3(1.85f, -10f, 0), 0.8f, 0.4f, 2f, true));
                    };
                    nextAction = delegate() {
                        guideHandObject.GetComponent<OnBoardHand>().KillAnimations();
                        guideHandObject.SetActive(false);
                        CryptoPlayerPrefs.SetInt("onBoardStep", (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_4);
                        CryptoPlayerPrefs.Save();
                        Close();
                    };
                    finalAction = delegate() {
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Soup Bowl"), 0, "Default", -1000, 1);
                        GameObject.Find("Noodle").GetComponent<Noodle>().RenderFade();
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Answer Canvas"), 0, "Default", -1000, 1);
                        MoveObjectToLayerWithSortingLayer(Game.instance.kSuperlative, 5, "Game Elements", -1000, 1, false);
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_4:
                    continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE;
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_NONE;
                    plateTouchedAction = delegate() { DOTween.TweensById("STIR_BUTTON_BLINK")[0].Restart(); };
                    allowPassThroughInteraction = true;
                    animateText = false;
                    text1 = "\"Little darling, stir it up!\"\n- Bob Marley";
                    text2 = "Let's make Bob proud and Stir the soup for a fresh look at the letters!";
                    setupAction = delegate() {
                        text1GradientColorKeys = new GradientColorKey[2];
                        text1GradientColorKeys[0].color = new Color(0.09019608F, 0.8666667F, 0.4392157F);
                        text1GradientColorKeys[0].time = 1f;
                        text1GradientColorKeys[1].color = text1GradientColorKeys[0].color;
                        text1GradientColorKeys[1].time = 0f;
                        text1CustomY = 8.75f;
                        text1CustomSize = 77;
                        text2CustomY = 4.5f;
                        text2CustomSize = 77;
                        _stirBlinkingArrow.SetActive(true);
                        _jamaicaHeartsObject.SetActive(true);
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Soup Bowl"), 8, "UI Elements", 1000, 1, true);
                        GameObject.Find("Noodle").GetComponent<Noodle>().RenderOpaque();
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Stir Button Canvas"), 8, "UI Elements", 1000, 1, false);
                        Game.instance.DisableLettersForOnBoarding();
                    };
                    nextAction = delegate() {
                        FadeOutMessages();
                        onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_5;
                        CandyBase.GameWait(0.5f, gameObject, new Action(
                            delegate() { 
                                setupAction(); 
                                ShowMessages();
                            }
                        ));
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_5:
                    continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE;
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_NONE;
                    allowPassThroughInteraction = true;
                    text1 = "We're jammin'! Can you spot the two words in this bowl of soup?";
                    setupAction = delegate() {
                        text1CustomY = 8.75f;
                        text1CustomSize = 77;
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Answer Canvas"), 8, "UI Elements", 1000, 1, false);
                        foreach (AnswerBox answerBox in Game.instance.AnswerBoxesForWord("UP")) {
                            MoveObjectToLayerWithSortingLayer(answerBox.gameObject, 8, "UI Elements", 1000, 1, true, 1);
                        }
                        foreach (AnswerBox answerBox in Game.instance.AnswerBoxesForWord("CUP")) {
                            MoveObjectToLayerWithSortingLayer(answerBox.gameObject, 8, "UI Elements", 1000, 1, true, 1);
                        }
                        Game.instance.EnableLettersForOnBoarding();
                    };
                    nextAction = delegate() {
                        CryptoPlayerPrefs.SetInt("onBoardStep", (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_6);
                        CryptoPlayerPrefs.Save();
                        Close();
                    };
                    finalAction = delegate() {
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Soup Bowl"), 0, "Default", -1000, 1);
                        GameObject.Find("Noodle").GetComponent<Noodle>().RenderFade();
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Answer Canvas"), 0, "Default", -1000, 1);
                        onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_6;
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_6:
                    continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE;
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_NONE;
                    plateTouchedAction = delegate() { DOTween.TweensById("HINT_BUTTON_BLINK")[0].Restart(); };
                    allowPassThroughInteraction = true;
                    animateText = false;
                    text1 = "Use a Hint to reveal a letter!";
                    setupAction = delegate() {
                        text1CustomY = 8.75f;
                        text1CustomSize = 77;
                        _hintBlinkingArrow.SetActive(true);
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Soup Bowl"), 8, "UI Elements", 1000, 1, true);
                        GameObject.Find("Noodle").GetComponent<Noodle>().RenderOpaque();
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Hint Button Canvas"), 8, "UI Elements", 1000, 1, false);
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Answer Canvas"), 8, "UI Elements", 1000, 1, false);
                        foreach (AnswerBox answerBox in Game.instance.AnswerBoxesForWord("AT")) {
                            MoveObjectToLayerWithSortingLayer(answerBox.gameObject, 8, "UI Elements", 1000, 1, true, 1);
                        }
                        Game.instance.DisableLettersForOnBoarding();
                    };
                    nextAction = delegate() {
                        FadeOutMessages();
                        onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_7;
                        CandyBase.GameWait(0.5f, gameObject, new Action(
                            delegate() { 
                                setupAction(); 
                                ShowMessages();
                            }
                        ));
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_7:
                    continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE;
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_NONE;
                    allowPassThroughInteraction = true;
                    text1 = "A-ha! Now form the word 'AT'";
                    setupAction = delegate() {
                        text1CustomY = 8.75f;
                        text1CustomSize = 77;
                        Game.instance.EnableLettersForOnBoarding();
                        Game.instance.SinkLetterForOnBoarding("C");
                        CandyBase.UnblockInteraction();
                    };
                    nextAction = delegate() {
                        CryptoPlayerPrefs.SetInt("onBoardStep", (int)A7_ONBOARDING_STEPS.A7_ONBOARDING_EMPTY);
                        CryptoPlayerPrefs.Save();
                        Game.instance.PopLetterForOnBoarding("C");
                        Game.instance.SaveGame();
                        Close();
                    };
                    finalAction = delegate() {
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Soup Bowl"), 0, "Default", -1000, 1);
                        GameObject.Find("Noodle").GetComponent<Noodle>().RenderFade();
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Answer Canvas"), 0, "Default", -1000, 1, false);
                        foreach (AnswerBox answerBox in Game.instance.AnswerBoxesForWord("AT")) {
                            MoveObjectToLayerWithSortingLayer(answerBox.gameObject, 0, "Default", -1000, 1, true, 1);
                        }
                        CandyBase.GameWait(0.5f, gameObject, new Action(
                            delegate() {
                                onBoardStep = A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_8;
                                Show();
                            }
                        ));
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_8:
                    continueExit = A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_AFTER_JP;
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_CHEF;
                    animateJPEntry = true;
                    animateText = true;
                    text1 = "It’s time for me to get back to the kitchen. Finish this bowl on your own!\n\nBon Appetit!";
                    setupAction = delegate() { 
                        text1CustomY = 6.5f;
                        ShowMessages();
                        skipShowMessagesOnJpTrigger = true;
                        CandyBase.GameWait(1.5f, gameObject, new Action(
                            delegate() {
                                _jpTweenOut.Restart();
                            }
                        ));
                        CandyBase.GameWait(0.4f, gameObject, new Action(
                            delegate() {
                                _continueTextObject.SetActive(true);
                                _continueTween.Restart();
                            }
                        ));
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_9:
                    text1 = null;
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_10:
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_WORLD;
                    animateJPEntry = true;
                    text1 = "You're on a world\ntour of 30 delicious cafés!";
                    text2 = "Each bowl of soup\nwill boost your experience on your\nway to unlocking the next café!";
                    setupAction = delegate() {
                        text1CustomY = 8f;
                        text2CustomY = 1.5f;
                    };
                    nextAction = delegate() {
                        CryptoPlayerPrefs.SetInt("worldTourOnBoardShown", 1);
                        CryptoPlayerPrefs.Save();
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_11:
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_COVER;
                    animateJPEntry = true;
                    text1 = "Solve special words marked with stars to earn a hint bonus!";
                    setupAction = delegate() {
                        text1CustomY = 8f;
                        text1CustomSize = 77;
                        MoveObjectToLayerWithSortingLayer(GameObject.Find("Answer Canvas"), 8, "UI Elements", 1000, 1, false);
                        foreach (AnswerBox answerBox in Game.instance.AnswerBoxesForWord("CAFE")) {
                            MoveObjectToLayerWithSortingLayer(answerBox.gameObject, 8, "UI Elements", 1000, 1, true, 1);
                        }
                        nextAction = delegate() {
                            CryptoPlayerPrefs.SetInt("starsOnBoardShown", 1);
                            CryptoPlayerPrefs.Save();
                        };
                        finalAction = delegate() {
                            MoveObjectToLayerWithSortingLayer(GameObject.Find("Answer Canvas"), 0, "Default", -1000, 1, false);
                            foreach (AnswerBox answerBox in Game.instance.AnswerBoxesForWord("CAFE")) {
                                MoveObjectToLayerWithSortingLayer(answerBox.gameObject, 0, "Default", -1000, 1, true, 1);
                            }
                        };
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_12:
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_COVER;
                    animateJPEntry = true;
                    text1 = "Pardonez-moi!";
                    text2 = "Did you know you can tap on any completed word to see its definition?";
                    setupAction = delegate() {
                        text1CustomY = 8f;
                        text2CustomY = 3.5f;
                    };
                    nextAction = delegate() {
                        CryptoPlayerPrefs.SetInt("dictionaryOnBoardShown", 1);
                        CryptoPlayerPrefs.Save();
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_13:
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_COVER;
                    animateJPEntry = true;
                    text1 = "I see you are far too clever for 2-letter words!";
                    text2 = "From now on, find words that are 3 or more letters in\nlength!";
                    setupAction = delegate() {
                        text1CustomY = 8f;
                        text2CustomY = 1.5f;
                    };
                    nextAction = delegate() {
                        CryptoPlayerPrefs.SetInt("tooCleverOnBoardShown", 1);
                        CryptoPlayerPrefs.Save();
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_TERMINAL:
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_GIFT;
                    animateJPEntry = true;
                    text1 = "Quelle surprise! The end of one journey is but the beginning of another!";
                    text2 = "C'est la vie!";
                    nextAction = delegate() {
                        CryptoPlayerPrefs.SetInt("terminalOnBoardShown", 1);
                        CryptoPlayerPrefs.Save();
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_VOODOO:
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_WORLD;
                    animateJPEntry = true;
                    text1 = "Now that you've traversed the world of cuisine, it's time to traverse the cuisine of another world...";
                    text2 = "Beware of mumbo jumbo in your gumbo!";
                    nextAction = delegate() {
                        CryptoPlayerPrefs.SetInt("voodooOnBoardShown", 1);
                        CryptoPlayerPrefs.Save();
                    };
                    break;
                case A7_ONBOARDING_STEPS.A7_ONBOARDING_VOODOO_COMPLETE:
                    jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_COVER;
                    animateJPEntry = true;
                    text1 = "Zut alors! You've survived the soup sorcery of the Voodoo Café...";
                    nextAction = delegate() {
                        CryptoPlayerPrefs.SetInt("voodooCompleteOnBoardShown", 1);
                        CryptoPlayerPrefs.Save();
                        Game.instance.PackComplete();
                    };
                    break;
                default:
                    break;
            }
        }
    }

    public bool showLogo {
        set {
            _letterSoupLogoObject.SetActive(value);
        }
    }

    //*******************************************************************************************
    // functions
    //*******************************************************************************************

    // Make sure anything set up in this function won't be clobbered by Resources.UnloadUnusedAssets
    void Start() {
        JpMessage.instance = this;
        _letterSoupLogoObject = GameObject.Find("JP Message Logo");
        _letterSoupLogoObject.SetActive(false);
        _continueButton = this.GetComponent<Button>();
        _jamaicaHeartsObject = GameObject.Find("JP Message Jamaica Hearts");
        _jamaicaHeartsObject.SetActive(false);
        // Get blinking arrows
        _stirBlinkingArrow = GameObject.Find("JP Message Stir Arrow");
        _stirBlinkingArrow.SetActive(false);
        _hintBlinkingArrow = GameObject.Find("JP Message Hint Arrow");
        _hintBlinkingArrow.SetActive(false);
        // Get guide hand
        guideHandObject = GameObject.Find("JP Message Hand");
        // Get JP object and its tweens
        _jpEyelidsObject = GameObject.Find("JP Message Eyelids");
        _jpObject = GameObject.Find("JP Message Dude");
        _jpImage = _jpObject.GetComponent<Image>();
        _jpOutfit = A7_JP_OUTFITS.A7_JP_OUTFIT_COVER;
        foreach (DOTweenAnimation tween in _jpObject.GetComponents<DOTweenAnimation>()) {
            if (tween.tween.id.Equals("JP_MESSAGE_ENTRY")) {
                _jpTweenIn = tween.tween;
            } else if (tween.tween.id.Equals("JP_MESSAGE_EXIT")) {
                _jpTweenOut = tween.tween;
            }
        }
        // Get continue text object and its tweens
        _continueTextObject = GameObject.Find("JP Message Continue Text");
        _text1Object = GameObject.Find("JP Message Text TOP");
        _text2Object = GameObject.Find("JP Message Text CENTER");
        _text3Object = GameObject.Find("JP Message Text BOTTOM");
        foreach (DOTweenAnimation tween in _continueTextObject.GetComponents<DOTweenAnimation>()) {
            if (tween.tween.id.Equals("TAP_CONTINUE_FADE_IN")) {
                _continueTween = tween.tween;
            }
        }
        // Set up default gradients
        _orangeYellowOrangeGradientColorKeys = new GradientColorKey[4];
        _orangeYellowOrangeGradientColorKeys[0].color = new Color(1f, 0.5411765f, 0);
        _orangeYellowOrangeGradientColorKeys[0].time = 1f;
        _orangeYellowOrangeGradientColorKeys[1].color = Color.yellow;
        _orangeYellowOrangeGradientColorKeys[1].time = 0.4f;
        _orangeYellowOrangeGradientColorKeys[2].color = Color.yellow;
        _orangeYellowOrangeGradientColorKeys[2].time = 0.6f;
        _orangeYellowOrangeGradientColorKeys[3].color = new Color(1f, 0.5411765f, 0);
        _orangeYellowOrangeGradientColorKeys[3].time = 0f;
        _orangeYellowGradientColorKeys = new GradientColorKey[2];
        _orangeYellowGradientColorKeys[0].color = new Color(1f, 0.5411765f, 0);
        _orangeYellowGradientColorKeys[0].time = 1f;
        _orangeYellowGradientColorKeys[1].color = Color.yellow;
        _orangeYellowGradientColorKeys[1].time = 0.1f;
        _yellowOrangeGradientColorKeys = new GradientColorKey[2];
        _yellowOrangeGradientColorKeys[0].color = Color.yellow;
        _yellowOrangeGradientColorKeys[0].time = 0.9f;
        _yellowOrangeGradientColorKeys[1].color = new Color(1f, 0.5411765f, 0);
        _yellowOrangeGradientColorKeys[1].time = 0f;
        _yellowYellowGradientColorKeys = new GradientColorKey[2];
        _yellowYellowGradientColorKeys[0].color = Color.yellow;
        _yellowYellowGradientColorKeys[0].time = 1f;
        _yellowYellowGradientColorKeys[1].color = Color.yellow;
        _yellowYellowGradientColorKeys[1].time = 0f;
        _twoAlphaKeys = new GradientAlphaKey[2];
        _twoAlphaKeys[0].alpha = 1f;
        _twoAlphaKeys[0].time = 0f;
        _twoAlphaKeys[1].alpha = 1f;
        _twoAlphaKeys[1].time = 1f;
        _started = true;
    }

    void Update() {
        if (_started) {
            _started = false;
            StartAfterStart();
        } else {
            // only useable when there is a plate touched action
            if (plateTouchedAction != null) {
                Vector3 position = Vector3.zero;
                bool touched = false;
                foreach (Touch touch in Input.touches) {
                    if (touch.phase == TouchPhase.Began) {
                        position = touch.position;
                        touched = true;
                        break;
                    }
                }
                if (touched) {
                    if (onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_4 || onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_6) {
                        RaycastHit2D hitUp = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.up);
                        RaycastHit2D hitRight = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.right);
                        RaycastHit2D hitDown = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.down);
                        RaycastHit2D hitLeft = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.left);
                        if (hitUp.collider != null && hitRight.collider != null && hitDown.collider != null && hitLeft.collider != null) {

                            if (onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_4 && hitUp.collider.CompareTag("OnBoard_Stir") && hitRight.collider.CompareTag("OnBoard_Stir") && hitDown.collider.CompareTag("OnBoard_Stir") && hitLeft.collider.CompareTag("OnBoard_Stir")) { 
                                if (GameObject.Find("Stir Button Canvas").GetComponent<Canvas>().sortingOrder >= 1000) {
                                    _stirBlinkingArrow.SetActive(false);
                                    MoveObjectToLayerWithSortingLayer(GameObject.Find("Stir Button Canvas"), 5, "UI Elements", -1000, 1, false);
                                    Game.instance.Stir();
                                }
                            }
                            else if (onBoardStep == A7_ONBOARDING_STEPS.A7_ONBOARDING_STEP_6 && hitUp.collider.CompareTag("OnBoard_Hint") && hitRight.collider.CompareTag("OnBoard_Hint") && hitDown.collider.CompareTag("OnBoard_Hint") && hitLeft.collider.CompareTag("OnBoard_Hint")) {
                                if (GameObject.Find("Hint Button Canvas").GetComponent<Canvas>().sortingOrder >= 1000) {
                                    _hintBlinkingArrow.SetActive(false);
                                    MoveObjectToLayerWithSortingLayer(GameObject.Find("Hint Button Canvas"), 5, "UI Elements", -1000, 1, false);
                                    CandyBase.UnblockInteraction();
                                    Game.instance.Hint();
                                    CandyBase.BlockInteraction();
                                }
                            }
                            else {
                                plateTouchedAction();
                            }
                        }   else {
                            plateTouchedAction();
                        }
                    }
                    else if (Camera.main.ScreenToWorldPoint(position).y < 0) {
                        plateTouchedAction();
                    }
                }
            }
        }
    }

    // Show popup on screen - called from CandyPopupManager
    public override void Show() {
        base.Show();
       // prevent banners from being shown
        CandyBase.instance.tempDisableBanners = true;
        Main.MainInstance().HideBanner();
        // reset all UI elements of the jp message
        ResetElements();
        // show popup
        this.gameObject.SetActive(true);
        // allow for a setup function that sets animateJPEntry & skipShowMessagesOnJpTrigger
        if (setupAction != null) {
            setupAction();
        }
        // start the message window opacity
        foreach (Tween tween in DOTween.TweensById("MESSAGE_WINDOW_FADE_IN")) {
            GameObject window = (GameObject)(tween.target);
            if (window.activeSelf && window.layer == 8 &&
                !window.Equals(_continueTextObject) && 
                !window.Equals(_text1Object) && 
                !window.Equals(_text2Object) && 
                !window.Equals(_text3Object) &&
                !window.Equals(_continueTextObject)
                ) {
                tween.Restart();
            }
        }
        // if an outfit is set, lift it up from below the camera
        if (_jpOutfit != A7_JP_OUTFITS.A7_JP_OUTFIT_NONE) {
            // dude has not entered field of view
            if (animateJPEntry) {
                AnimateJpIn();
            }
            else {
                // prepare jp for on screen 
                if (_jpObject.transform.localPosition.x < -5) {
                    _jpObject.transform.localPosition = new Vector3(_jpObject.transform.localPosition.x + 15f, _jpObject.transform.localPosition.y, _jpObject.transform.localPosition.z);
                }
                ShowMessages();
            }
        }   else {
            ShowMessages();
        }
    }

    // Close popup with fade out effect - called from CandyPopupManager | TelvaNex
    public override void Close() {
        base.Close();
        foreach (Tween tween in DOTween.TweensById("MESSAGE_WINDOW_FADE_OUT")) {
            GameObject window = (GameObject)(tween.target);
            if (window.activeSelf && window.layer == 8) {
                tween.Restart();
            }
        }
        // allow banners to be shown again
        CandyBase.instance.tempDisableBanners = false;
        Main.MainInstance().ShowBanner();
    }

    private void StartAfterStart() {
        // load sprites
        Sprite[] a7_jp1Sprites = Resources.LoadAll<Sprite>("Sprites/jp1");
        for (int i = 0; i < a7_jp1Sprites.Length; i++) {
            string spriteName = a7_jp1Sprites[i].name;
            if (spriteName.Equals("a7_jpChef")) {
                _jpChefSprite = a7_jp1Sprites[i];
            } else if (spriteName.Equals("a7_jpCover")) {
                _jpCoverSprite = a7_jp1Sprites[i];
            }
        }
        Sprite[] a7_jp2Sprites = Resources.LoadAll<Sprite>("Sprites/jp2");
        for (int i = 0; i < a7_jp2Sprites.Length; i++) {
            string spriteName = a7_jp2Sprites[i].name;
            if (spriteName.Equals("a7_jpGift")) {
                _jpGiftSprite = a7_jp2Sprites[i];
            } else if (spriteName.Equals("a7_jpWorld")) {
                _jpWorldSprite = a7_jp2Sprites[i];
            }
        }
    }

    private void AnimateJpIn() {
        if (_jpObject.transform.localPosition.x > -5) {
            _jpObject.transform.localPosition = new Vector3(_jpObject.transform.localPosition.x - 15f, _jpObject.transform.localPosition.y, _jpObject.transform.localPosition.z);
        }
        ((Tweener)_jpTweenIn).ChangeValues(_jpObject.transform.localPosition, new Vector3(_jpObject.transform.localPosition.x + 15f, _jpObject.transform.localPosition.y, _jpObject.transform.localPosition.z));
        _jpTweenIn.Restart();
    }

    // increaseSortLayerOrder should be left to 0 if nothing is known about the target object's sorting layer
    public void MoveObjectToLayerWithSortingLayer(GameObject movedObject, int layerID, string sortingLayerName, int increaseSortLayerOrder, int iteration, bool alsoMoveChildren = true, int maxDepth = 2) {
        movedObject.layer = layerID;
        if (movedObject.GetComponent<SpriteRenderer>() != null) {
            movedObject.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
            movedObject.GetComponent<SpriteRenderer>().sortingOrder += increaseSortLayerOrder;
        }
        else if (movedObject.GetComponent<Canvas>() != null) {
            movedObject.GetComponent<Canvas>().sortingLayerName = sortingLayerName;
            movedObject.GetComponent<Canvas>().sortingOrder += increaseSortLayerOrder;
        }
        if (alsoMoveChildren) {
            foreach (Transform transform in movedObject.transform) {
                transform.gameObject.layer = layerID;
                if (transform.gameObject.GetComponent<SpriteRenderer>() != null) {
                    transform.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
                    if (iteration == maxDepth) {
                        transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder += increaseSortLayerOrder;
                    }
                }
                else if (transform.gameObject.GetComponent<Canvas>() != null) {
                    transform.gameObject.GetComponent<Canvas>().sortingLayerName = sortingLayerName;
                    if (iteration == maxDepth) {
                        transform.gameObject.GetComponent<Canvas>().sortingOrder += increaseSortLayerOrder;
                    }
                }
                if (iteration < maxDepth) {
                    MoveObjectToLayerWithSortingLayer(transform.gameObject, layerID, sortingLayerName, increaseSortLayerOrder, iteration + 1, alsoMoveChildren, maxDepth);
                }
            }
        }
    }

    // Reset UI elements of the popup
    private void ResetElements() {
        // disable continue button
        _continueButton.interactable = false;
        // reset text to invisible
        ResetText();
        _jpEyelidsObject.GetComponent<SpriteRenderer>().sprite = null;
    }

    private void ResetText() {
        _continueTextObject.GetComponent<Text>().color = new Color(1f, 1f, 1f, 0f);
        _continueTextObject.GetComponent<Shadow>().enabled = false;
        _text1Object.GetComponent<Text>().color = new Color(1f, 1f, 1f, 0f);
        _text1Object.GetComponent<Shadow>().enabled = false;
        _text2Object.GetComponent<Text>().color = new Color(1f, 1f, 1f, 0f);
        _text2Object.GetComponent<Shadow>().enabled = false;
        _text3Object.GetComponent<Text>().color = new Color(1f, 1f, 1f, 0f);
        _text3Object.GetComponent<Shadow>().enabled = false;
    }

    public void ShowMessages() {
        // allow custom implementation of showing messages and animating jp tween entrance
        if (skipShowMessagesOnJpTrigger) {
            return;
        }
        ResetText();
        if (text1 == null) {
            // empty jp, allow trigger to fade in
        } else if (text2 == null) {
            // 1 line of text
            _text1Object.GetComponent<Text>().text = text1;
            if (text1GradientColorKeys == null) {
                _text1Object.GetComponent<Gradient>().EffectGradient.SetKeys(_orangeYellowGradientColorKeys, _twoAlphaKeys);
            } else {
                _text1Object.GetComponent<Gradient>().EffectGradient.SetKeys(text1GradientColorKeys, _twoAlphaKeys);
            }
            if (text1CustomY == 9999) {
                _text1Object.transform.localPosition = new Vector3(0, 3.5f, 0);
            } else {
                _text1Object.transform.localPosition = new Vector3(0, text1CustomY, 0);
            }
            if (text1CustomSize == -1) {
                _text1Object.GetComponent<Text>().fontSize = 100;
            } else {
                _text1Object.GetComponent<Text>().fontSize = text1CustomSize;
            }
            _text1Object.SetActive(true);
            _text2Object.SetActive(false);
            _text3Object.SetActive(false);
            if (animateText) {
                _text1Object.GetComponent<Text>().DOFade(1f, 0.5f).SetDelay(0.1f).OnComplete(
                    delegate() { 
                        _text1Object.GetComponent<Shadow>().enabled = true;
                        if (skipShowMessagesOnJpTrigger == false) {
                            if (continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE || continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_AFTER_JP) {
                                _continueTextObject.SetActive(false);
                            } else {
                                _continueTextObject.SetActive(true);
                                _continueTween.Restart();
                            }
                        }
                    }
                );
            } else {
                _text1Object.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                _text1Object.GetComponent<Shadow>().enabled = true;
                if (skipShowMessagesOnJpTrigger == false) {
                    if (continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE || continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_AFTER_JP) {
                        _continueTextObject.SetActive(false);
                    } else {
                        _continueTextObject.SetActive(true);
                        _continueTextObject.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                        _continueTextObject.GetComponent<Shadow>().enabled = true;
                        _continueButton.interactable = true;
                    }
                }
            }
        } else if (text3 == null) {
            // 2 lines of text
            _text1Object.GetComponent<Text>().text = text1;
            if (text1GradientColorKeys == null) {
                _text1Object.GetComponent<Gradient>().EffectGradient.SetKeys(_orangeYellowGradientColorKeys, _twoAlphaKeys);
            } else {
                _text1Object.GetComponent<Gradient>().EffectGradient.SetKeys(text1GradientColorKeys, _twoAlphaKeys);
            }
            _text2Object.GetComponent<Text>().text = text2;
            if (text2GradientColorKeys == null) {
                _text2Object.GetComponent<Gradient>().EffectGradient.SetKeys(_yellowOrangeGradientColorKeys, _twoAlphaKeys);
            } else {
                _text2Object.GetComponent<Gradient>().EffectGradient.SetKeys(text2GradientColorKeys, _twoAlphaKeys);
            }
            if (text1CustomY == 9999) {
                _text1Object.transform.localPosition = new Vector3(0, 7f, 0);
            } else {
                _text1Object.transform.localPosition = new Vector3(0, text1CustomY, 0);
            }
            if (text1CustomSize == -1) {
                _text1Object.GetComponent<Text>().fontSize = 100;
            } else {
                _text1Object.GetComponent<Text>().fontSize = text1CustomSize;
            }
            if (text2CustomY == 9999) {
                _text2Object.transform.localPosition = new Vector3(0, 3.5f, 0);
            } else {
                _text2Object.transform.localPosition = new Vector3(0, text2CustomY, 0);
            }
            if (text2CustomSize == -1) {
                _text2Object.GetComponent<Text>().fontSize = 100;
            } else {
                _text2Object.GetComponent<Text>().fontSize = text2CustomSize;
            }
            _text1Object.SetActive(true);
            _text2Object.SetActive(true);
            _text3Object.SetActive(false);
            if (animateText) {
                _text1Object.GetComponent<Text>().DOFade(1f, 0.5f).SetDelay(0.1f).OnComplete(
                    delegate() {
                        _text1Object.GetComponent<Shadow>().enabled = true;
                        _text2Object.GetComponent<Text>().DOFade(1f, 0.5f).SetDelay(1f).OnComplete(
                            delegate() { 
                                _text2Object.GetComponent<Shadow>().enabled = true;
                                if (skipShowMessagesOnJpTrigger == false) {
                                    if (continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE || continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_AFTER_JP) {
                                        _continueTextObject.SetActive(false);
                                    } else {
                                        _continueTextObject.SetActive(true);
                                        _continueTween.Restart();
                                    }
                                }
                            }
                        );
                    }
                );
            } else {
                _text1Object.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                _text1Object.GetComponent<Shadow>().enabled = true;
                _text2Object.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                _text2Object.GetComponent<Shadow>().enabled = true;
                if (skipShowMessagesOnJpTrigger == false) {
                    if (continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE || continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_AFTER_JP) {
                        _continueTextObject.SetActive(false);
                    } else {
                        _continueTextObject.SetActive(true);
                        _continueTextObject.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                        _continueTextObject.GetComponent<Shadow>().enabled = true;
                        _continueButton.interactable = true;
                    }
                }
            }
        } else {
            // 3 line of text
            _text1Object.GetComponent<Text>().text = text1;
            if (text1GradientColorKeys == null) {
                _text1Object.GetComponent<Gradient>().EffectGradient.SetKeys(_orangeYellowGradientColorKeys, _twoAlphaKeys);
            } else {
                _text1Object.GetComponent<Gradient>().EffectGradient.SetKeys(text1GradientColorKeys, _twoAlphaKeys);
            }
            _text2Object.GetComponent<Text>().text = text2;
            if (text2GradientColorKeys == null) {
                _text2Object.GetComponent<Gradient>().EffectGradient.SetKeys(_yellowYellowGradientColorKeys, _twoAlphaKeys);
            } else {
                _text2Object.GetComponent<Gradient>().EffectGradient.SetKeys(text2GradientColorKeys, _twoAlphaKeys);
            }
            _text3Object.GetComponent<Text>().text = text3;
            if (text3GradientColorKeys == null) {
                _text3Object.GetComponent<Gradient>().EffectGradient.SetKeys(_yellowOrangeGradientColorKeys, _twoAlphaKeys);
            } else {
                _text3Object.GetComponent<Gradient>().EffectGradient.SetKeys(text3GradientColorKeys, _twoAlphaKeys);
            }
            if (text1CustomY == 9999) {
                _text1Object.transform.localPosition = new Vector3(0, 7f, 0);
            } else {
                _text1Object.transform.localPosition = new Vector3(0, text1CustomY, 0);
            }
            if (text1CustomSize == -1) {
                _text1Object.GetComponent<Text>().fontSize = 100;
            } else {
                _text1Object.GetComponent<Text>().fontSize = text1CustomSize;
            }
            if (text2CustomY == 9999) {
                _text2Object.transform.localPosition = new Vector3(0, 3.5f, 0);
            } else {
                _text2Object.transform.localPosition = new Vector3(0, text2CustomY, 0);
            }
            if (text2CustomSize == -1) {
                _text2Object.GetComponent<Text>().fontSize = 100;
            } else {
                _text2Object.GetComponent<Text>().fontSize = text2CustomSize;
            }
            if (text3CustomY == 9999) {
                _text3Object.transform.localPosition = new Vector3(0, 0.5f, 0);
            } else {
                _text3Object.transform.localPosition = new Vector3(0, text3CustomY, 0);
            }
            if (text3CustomSize == -1) {
                _text3Object.GetComponent<Text>().fontSize = 100;
            } else {
                _text3Object.GetComponent<Text>().fontSize = text3CustomSize;
            }
            _text1Object.SetActive(true);
            _text2Object.SetActive(true);
            _text3Object.SetActive(true);
            if (animateText) {
                _text1Object.GetComponent<Text>().DOFade(1f, 0.5f).SetDelay(0.1f).OnComplete(
                    delegate() {
                        _text1Object.GetComponent<Shadow>().enabled = true;
                        _text2Object.GetComponent<Text>().DOFade(1f, 0.5f).SetDelay(1f).OnComplete(
                            delegate() { 
                                _text2Object.GetComponent<Shadow>().enabled = true;
                                _text3Object.GetComponent<Text>().DOFade(1f, 0.5f).SetDelay(0.75f).OnComplete(
                                    delegate() { 
                                        _text3Object.GetComponent<Shadow>().enabled = true;
                                        if (skipShowMessagesOnJpTrigger == false) {
                                            if (continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE || continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_AFTER_JP) {
                                                _continueTextObject.SetActive(false);
                                            } else {
                                                _continueTextObject.SetActive(true);
                                                _continueTween.Restart();
                                            }
                                        }
                                     }
                                );
                            }
                        );
                    }
                );
            } else {
                _text1Object.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                _text1Object.GetComponent<Shadow>().enabled = true;
                _text2Object.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                _text2Object.GetComponent<Shadow>().enabled = true;
                _text3Object.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                _text3Object.GetComponent<Shadow>().enabled = true;
                if (skipShowMessagesOnJpTrigger == false) {
                    if (continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE || continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_AFTER_JP) {
                        _continueTextObject.SetActive(false);
                    } else {
                        _continueTextObject.SetActive(true);
                        _continueTextObject.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                        _continueTextObject.GetComponent<Shadow>().enabled = true;
                        _continueButton.interactable = true;
                    }
                }
            }
        }
    }

    public void ContinuePressed() {
        if (_continueButton.IsInteractable()) {
            _continueButton.interactable = false;
            if (continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_JP) {
                FadeOutMessages();
                _jpTweenOut.Restart();
            } else if (continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_FADE_TEXT_AND_SHOW_NEXT) {
                FadeOutMessages();
                CandyBase.GameWait(0.5f, this.gameObject, new Action(
                    delegate() { NextAction(); }
                ));
            } else if (continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_AFTER_JP || continueExit == A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_ALL) {
                NextAction();
            }
        }
    }

    private void FadeOutMessages() {
        foreach (Tween tween in DOTween.TweensById("MESSAGE_FADE_OUT")) {
            GameObject window = (GameObject)(tween.target);
            if (window.activeSelf && window.layer == 8) {
                tween.Restart();
            }
        }
    }

    public void NextAction() {
        A7_CONTINUE_EXITS _continueExit = this.continueExit;
        if (nextAction != null) {
            nextAction();
        }
        if (skipShowMessagesOnJpTrigger) {
            skipShowMessagesOnJpTrigger = false;
        }
        else {
            if (_continueExit != A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_FADE_TEXT_AND_SHOW_NEXT && _continueExit != A7_CONTINUE_EXITS.A7_CONTINUE_EXIT_NONE) {
                Close();
            }
        }
    }

    public void FinalAction() {
        if (finalAction != null) {
            finalAction();
        }
    }
}

}
#endif

// The game's scene as Unity would load it: every object the code finds by name with the components
// it takes from it, the inspector values, the prefabs and placeholder art and sounds that
// Resources.Load names, and the wiring of buttons, toggles, the input field and tween completions.
using System;
using System.Linq;
using DG.Tweening;
using Telvanex.A7;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Gradient = UnityEngine.UI.Gradient;

namespace Telvanex.Host
{
    /// <summary>
    /// Build is the only public entry point. It registers the assets, builds the objects, and keeps
    /// Main inactive until every field and listener that needs a built component is set.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// This layer index is given to the message window and the three message texts, and to
        /// nothing else.
        /// </summary>
        const int MessageLayer = 8;

        // ---------------------------------------------------------------- building blocks
        static GameObject Go(string name, GameObject parent, float x = 0, float y = 0, float w = 1, float h = 1)
        {
            // Every object gets a RectTransform from the start, which Grow's casts rely on.
            // Parenting with worldPositionStays false makes x and y local to the parent, and w and
            // h become sizeDelta in world units.
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            return go;
        }

        /// <summary>
        /// Text boxes default to 8 by 1, font size 60, white; callers pass a width only where rows
        /// sit side by side.
        /// </summary>
        static Text Txt(string name, GameObject parent, string text, float x = 0, float y = 0, float w = 8, float h = 1)
        {
            Text t = Go(name, parent, x, y, w, h).AddComponent<Text>();
            t.text = text;
            t.fontSize = 60;
            t.color = Color.white;
            return t;
        }

        /// <summary>
        /// The size is scaled by 100 before it is handed to Sprite.Create, so an 11.25 by 20
        /// background becomes 1125 by 2000.
        /// </summary>
        static Sprite Art(string name, float w = 1, float h = 1)
        {
            return Sprite.Create(name, w * 100, h * 100);
        }

        /// <summary>
        /// Only the sprite gets w and h; the object's own rect stays at Go's default of 1 by 1.
        /// </summary>
        static SpriteRenderer Spr(string name, GameObject parent, float x = 0, float y = 0, float w = 1, float h = 1)
        {
            SpriteRenderer r = Go(name, parent, x, y).AddComponent<SpriteRenderer>();
            r.sprite = Art(name, w, h);
            return r;
        }

        /// <summary>
        /// Unlike Spr, both the rect and the sprite get w and h.
        /// </summary>
        static Image Img(string name, GameObject parent, float x = 0, float y = 0, float w = 1, float h = 1)
        {
            Image i = Go(name, parent, x, y, w, h).AddComponent<Image>();
            i.sprite = Art(name, w, h);
            return i;
        }

        /// <summary>
        /// Puts an element built in world units into canvas units (1/100 of a unit), as the boards, lists and
        /// overlays are: the code sizes and places their insides in canvas units.
        /// </summary>
        static T Hundredths<T>(T c) where T : Component
        {
            // Shrinking the element a hundredfold while Grow enlarges sizes and child positions a
            // hundredfold leaves it looking the same. An 11 by 17 board becomes 1100 by 1700 at
            // scale 0.01, and a child at y 8 moves to 800. Children added after this call stay in
            // world units, so callers run it last.
            c.transform.localScale = c.transform.localScale * 0.01f;
            Grow((RectTransform)c.transform);
            return c;
        }

        /// <summary>
        /// Grow is recursive: every descendant's sizeDelta and localPosition are multiplied by 100,
        /// but scales are left alone, so the subtree keeps its shape in the new units. The cast
        /// needs every descendant to have a RectTransform, which holds for anything made by Go.
        /// </summary>
        static void Grow(RectTransform t)
        {
            t.sizeDelta = t.sizeDelta * 100;
            foreach (Transform child in t)
            {
                child.localPosition = child.localPosition * 100;
                Grow((RectTransform)child);
            }
        }

        /// <summary>
        /// A button is an Img at the default 1 by 1 plus a Button. A null onClick leaves the
        /// listener to be added once its target component exists. Any non-null label, even an empty
        /// one, adds a child Text named after the button.
        /// </summary>
        static Button Btn(string name, GameObject parent, UnityAction onClick, string label = null, float x = 0, float y = 0)
        {
            Button b = Img(name, parent, x, y).gameObject.AddComponent<Button>();
            if (onClick != null) b.onClick.AddListener(onClick);
            if (label != null) Txt(name + " Text", b.gameObject, label);
            return b;
        }

        /// <summary>
        /// autoPlay is off, so these tweens run only when played; endValueFloat copies end.x, which
        /// is how Fade passes its alpha.
        /// </summary>
        static DOTweenAnimation Tw(GameObject go, string id, DOTweenAnimationType type, Vector3 end, float duration = 0.3f, bool relative = false, float delay = 0f)
        {
            DOTweenAnimation t = go.AddComponent<DOTweenAnimation>();
            t.id = id;
            t.animationType = type;
            t.endValueV3 = end;
            t.endValueFloat = end.x;
            t.duration = duration;
            t.delay = delay;
            t.isRelative = relative;
            t.autoPlay = false;
            // The call is skipped on an inactive object, such as a prefab or anything under Main
            // before Build ends, because its component has not woken yet.
            if (go.activeInHierarchy) t.CreateTween();   // it woke before its fields were set
            return t;
        }

        /// <summary>
        /// The alpha rides in the vector's x: Fade(go, id, 0.8f) gives an end of (0.8, 0, 0) and an
        /// endValueFloat of 0.8.
        /// </summary>
        static DOTweenAnimation Fade(GameObject go, string id, float alpha, float duration = 0.3f)
        {
            return Tw(go, id, DOTweenAnimationType.Fade, new Vector3(alpha, 0, 0), duration);
        }

        /// <summary>A button animation that keeps the button where it is (the art's motion is not needed here).</summary>
        static DOTweenAnimation Pulse(GameObject go, string id)
        {
            // This is a scale tween whose end is the current localScale, so playing it leaves the
            // size unchanged.
            return Tw(go, id, DOTweenAnimationType.Scale, go.transform.localScale);
        }

        /// <summary>
        /// Main's layout sets a side button's x just past the board's edge, which is the screen's; its
        /// art reaches inward from there (pivot 0 on the left, 1 on the right).
        /// </summary>
        static void Inward(GameObject button, float pivotX)
        {
            ((RectTransform)button.transform).pivot = new Vector2(pivotX, 0.5f);
        }

        static AudioClip Clip(string name)
        {
            return AudioClip.Create(name);
        }

        static GameObject Prefab(string name)
        {
            // Prefabs have no parent and start inactive, so the components added to them and their
            // children don't wake while they are set up.
            GameObject go = Go(name, null);
            go.SetActive(false);
            return go;
        }

        /// <summary>Adds an asset; a prefab, built inactive so nothing in it woke, is active as an asset.</summary>
        static void Asset(string path, UnityEngine.Object asset)
        {
            // Sprites, clips and fonts are only registered; a GameObject is also switched on once
            // it is stored.
            Resources.Add(path, asset);
            if (asset is GameObject prefab) prefab.SetActive(true);
        }

        // ---------------------------------------------------------------- the scene
        public static void Build()
        {
            // Assets runs first so that every Resources path exists before Main is activated at
            // the end and its components wake.
            Assets();

            GameObject camera = Go("Main Camera", null, 0, 0);
            camera.transform.position = new Vector3(0, 0, -10);
            camera.tag = "MainCamera";
            // All three cameras use orthographic size 10, which is 20 units tall and matches the
            // 20-unit background. The BlurOptimized sits on the blur camera and is what Main
            // receives as mainCameraBlur.
            Camera mainCamera = camera.AddComponent<Camera>();
            mainCamera.orthographicSize = 10;
            Camera overlayCamera = Go("Overlay Camera", null).AddComponent<Camera>();
            overlayCamera.orthographicSize = 10;
            Camera blurCamera = Go("Blur Camera", null).AddComponent<Camera>();
            blurCamera.orthographicSize = 10;
            BlurOptimized blur = blurCamera.gameObject.AddComponent<BlurOptimized>();
            Go("EventSystem", null).AddComponent<EventSystem>();

            // The background sits outside Main and is active at once, so its two fades create
            // their tweens right away.
            GameObject background = Spr("Background", null, 0, 0, 11.25f, 20f).gameObject;
            background.AddComponent<AudioSource>();
            Fade(background, "BG_Fade_OUT", 0f);
            Fade(background, "BG_Fade_IN", 1f);

            // Main's object holds every scene and popup; its Main component is added last.
            GameObject main = Go("Main", null);
            // Main stays inactive so that no component below it wakes before Build's last line.
            main.SetActive(false);

            // This object is outside Main, so its component is active as soon as it is added.
            GameObject deeplinks = Go("UnityDeeplinks", null);
            deeplinks.AddComponent<UnityDeeplinks>();

            Game game = BuildGame(main);
            Home home = BuildHome(main);
            PackSelect packSelect = BuildPackSelect(main);
            LevelSelect levelSelect = BuildLevelSelect(main);
            BuildInstructions(main);
            BuildDictionary(main);
            BuildPopups(main, game);
            BuildJpMessage(main);

            // The Back Button waits above the screen (the game starts in a level); it comes in to the
            // menu button's place, where Main's layout puts it, in Pack Select and Level Select only.
            GameObject backButton = Btn("Back Button", main, null, null, -6f, 12f).gameObject;
            backButton.AddComponent<AudioSource>().clip = Clip("a7_sndBack");
            Inward(backButton, 0f);
            // Both moves are absolute: Back_IN takes the button from y 12 down 3.5 units to 8.5,
            // and Back_OUT returns it to y 12.
            Tw(backButton, "Back_OUT", DOTweenAnimationType.LocalMove, new Vector3(-6f, 12f, 0));
            Tw(backButton, "Back_IN", DOTweenAnimationType.LocalMove, new Vector3(-6f, 8.5f, 0));

            // Every field below is set while Main is still inactive.
            Main m = main.AddComponent<Main>();
            m.mainCamera = mainCamera;
            m.overlayCamera = overlayCamera;
            m.blurCamera = blurCamera;
            m.mainCameraBlur = blur;
            m.productName = "Letter Soup";
            m.versionString = "1.0";
            m.marketplaceUrl = "market://details?id=com.telvanex.apollo7";
            m.FYBER_ID = "fyber-app";
            m.FYBER_TOKEN = "fyber-token";
            m.ADMOB_BANNER_ID = "admob-banner";
            m.levelTitles = new[] { "American Café", "Italian Café", "Mexican Café", "Chinese Café", "Voodoo Café", "Terminal Café" };
            m.startPack = 1;
            m.startLevel = 1;
            m.startHints = 3;
            m.hintsRewardedForPackCompletion = 3;
            m.hintsRewardedForKeyword = 1;
            m.hintsRewardedForDeepNotification = 2;
            m.maxTotalHintsFromDeepNotification = 10;
            m.kSuperlativesWordLengthMinimum = 4;
            m.kSuperlativesIncorrectGuessesMinimum = 3;
            m.kSuperlativesSecondsWithoutTouch = 30;
            m.packForReviewRope = 3;
            m.playtimeMinutesBeforeAds = 10;
            m.packBeforeAds = 3;
            m.packBeforeBanners = 3;
            m.popupOpenSound = Clip("a7_sndPanelOpen");
            m.popupCloseSound = Clip("a7_sndPanelCloseButton");
            m.sceneReturnSound = Clip("a7_sndSceneReturn");
            m.storePurchaseSound = Clip("a7_sndStorePurchase");
            main.AddComponent<AudioSource>();
            // The listener is added here because the button was built with a null onClick, before
            // Main existed.
            backButton.GetComponent<Button>().onClick.AddListener(m.Back);
            // Activating Main wakes the whole hierarchy at once, with every field and listener
            // above already in place.
            main.SetActive(true);
        }

        /// <summary>
        /// Builds the level view under a Game root: the board with its answer canvas, the hud
        /// buttons, the bowl and the hand. The Game component and every listener that targets it
        /// come last.
        /// </summary>
        static Game BuildGame(GameObject main)
        {
            GameObject root = Go("Game", main);
            root.AddComponent<AudioSource>();

            // The board is centred at y 5.5 with a 10 by 7 sprite; its title sits 3 above that
            // centre, at y 8.5 in Game's space.
            GameObject board = Spr("Game Blackboard", root, 0, 5.5f, 10f, 7f).gameObject;
            Txt("Game Level Title", board, "", 0, 3f);
            GameObject answers = Go("Answer Canvas", board, 0, -0.5f, 9f, 5f);
            answers.AddComponent<Canvas>();
            // The hud sits at y -9, so its children's y values count from there: the free hint at
            // 2 lands at -7.
            GameObject hud = Go("Game Buttons", root, 0, -9f);

            // Each side button gets a 2 by 2 canvas at x ±4.5 inside the hud, and the button's
            // pivot makes its art reach inward from that edge.
            GameObject hintCanvas = Go("Hint Button Canvas", hud, -4.5f, 0, 2, 2);
            hintCanvas.AddComponent<Canvas>();
            // The button is built without a listener because Game doesn't exist yet; g.Hint is
            // attached after Game is added.
            GameObject hint = Btn("Hint Button", hintCanvas, null).gameObject;
            // The count label is 1 by 1, half a unit up and to the right of the button's origin.
            Txt("Current Hint Count", hint, "", 0.5f, 0.5f, 1, 1);
            Inward(hint, 0f);
            Pulse(hint, "Hint_OUT");
            Pulse(hint, "HINT_BUTTON_BLINK");
            // The tag and collider go on the canvas, not the button, and the 2 by 2 collider
            // matches the canvas size.
            OnBoardTarget(hintCanvas, "OnBoard_Hint");

            GameObject stirCanvas = Go("Stir Button Canvas", hud, 4.5f, 0, 2, 2);
            stirCanvas.AddComponent<Canvas>();
            GameObject stir = Btn("Stir Button", stirCanvas, null).gameObject;
            // The stir button mirrors the hint button: x 4.5 and pivot 1, so its art reaches left.
            Inward(stir, 1f);
            Pulse(stir, "Stir_OUT");
            Pulse(stir, "STIR_BUTTON_BLINK");
            OnBoardTarget(stirCanvas, "OnBoard_Stir");

            GameObject freeHint = Btn("Free Hint Button", hud, null, "Free Hint", -4.5f, 2f).gameObject;
            Inward(freeHint, 0f);
            Pulse(freeHint, "Free_Hint_IN");
            // Its end scale is Vector3.one, and when it finishes, Game.FreeHintPlayRewardedVideo
            // runs.
            DOTweenAnimation freeHintOut = Tw(freeHint, "Free_Hint_OUT", DOTweenAnimationType.Scale, Vector3.one);
            // The lambda reads MenuPanelPopup.instance at click time, so the popup, built later in
            // BuildPopups, only has to exist by then.
            GameObject menuButton = Btn("Menu Button", root, () => MenuPanelPopup.instance.Show(), null, -4.5f, 8.5f).gameObject;
            Inward(menuButton, 0f);
            Pulse(menuButton, "Menu_OUT");
            GameObject storeButton = Btn("Store Button", root, () => StorePanelPopup.instance.Show(), null, 4.5f, 8.5f).gameObject;
            Inward(storeButton, 1f);
            Pulse(storeButton, "Store_OUT");
            GameObject dev = Btn("Dev Advance Button", hud, null, null, 0, 1.5f).gameObject;

            // Soup_IN is absolute and ends at the bowl's built place, (0, -3). Soup_OUT is
            // relative, so from y -3 it ends at -19, below the 20-unit view.
            GameObject bowl = Spr("Soup Bowl", root, 0, -3f, 8f, 8f).gameObject;
            DOTweenAnimation soupIn = Tw(bowl, "Soup_IN", DOTweenAnimationType.LocalMove, new Vector3(0, -3f, 0), 0.5f);
            Tw(bowl, "Soup_OUT", DOTweenAnimationType.LocalMove, new Vector3(0, -16f, 0), 0.5f, true);
            GameObject noodleCanvas = Go("Noodle Canvas", bowl, 0, 0, 6f, 6f);
            noodleCanvas.AddComponent<Canvas>();
            Go("Noodle", bowl).AddComponent<SpriteRenderer>().gameObject.AddComponent<Noodle>();

            // It starts at scale zero, so nothing of it shows until something scales it up.
            SpriteRenderer kSuperlative = Spr("kSuperlative", root, 0, 1f, 4f, 2f);
            kSuperlative.transform.localScale = Vector3.zero;
            GameObject hand = Spr("JP's Hand", root, 0, -14f, 3f, 3f).gameObject;
            // JP_IN ends at (0, -14), the hand's built place, and its completion starts
            // Game.NextLevel.
            DOTweenAnimation handIn = Tw(hand, "JP_IN", DOTweenAnimationType.LocalMove, new Vector3(0, -14f, 0), 0.5f);

            Game g = root.AddComponent<Game>();
            g.answerBoxOutlineNormalColor = new Color(1f, 1f, 1f, 0.4f);
            g.answerBoxTextNormalColor = Color.white;
            g.answerBoxKeywordColor = new Color(1f, 0.84f, 0f, 1f);
            g.answerBoxHintColor = new Color(0.6f, 0.9f, 1f, 1f);
            g.answerBoxDuplicateColor = new Color(1f, 0.6f, 0.2f, 1f);
            g.answerBoxTextDuplicateColor = new Color(1f, 0.6f, 0.2f, 1f);
            g.answerBoxTappedColor = new Color(0.3f, 1f, 0.3f, 1f);
            g.answerBoxTextTappedColor = new Color(0.3f, 1f, 0.3f, 1f);
            g.bezierNormalColor = new Color(1f, 1f, 1f, 0.8f);
            g.bezierNeutralColor = new Color(0.8f, 0.8f, 0.8f, 0.8f);
            g.bezierIncorrectColor = new Color(1f, 0.2f, 0.2f, 0.8f);
            g.bezierSolutionColor = new Color(0.2f, 1f, 0.2f, 1f);
            g.bezierNormalWidth = 0.3f;
            g.bezierNeutralMinWidth = 0f;
            g.bezierIncorrectMaxWidth = 0.6f;
            g.bezierClearAnimationDuration = 0.3f;
            // Range(1, 4) yields 1 through 4, which gives the clips a7_sndSink1 to a7_sndSink4.
            g.sinkLetterSounds = Enumerable.Range(1, 4).Select(i => Clip("a7_sndSink" + i)).ToArray();
            g.neutralSound = Clip("a7_sndNeutral");
            g.incorrectSound = Clip("a7_sndIncorrect");
            g.solutionSound = Clip("a7_sndSolution");
            g.keywordSound = Clip("a7_sndKeyword");
            g.hintSound = Clip("a7_sndHint");
            g.stirSound = Clip("a7_sndStir");

            // The listeners bind to g now that it exists; the buttons above were built with none.
            hint.GetComponent<Button>().onClick.AddListener(g.Hint);
            stir.GetComponent<Button>().onClick.AddListener(g.Stir);
            freeHint.GetComponent<Button>().onClick.AddListener(g.FreeHint);
            dev.GetComponent<Button>().onClick.AddListener(g.DevAdvance);
            freeHintOut.onComplete.AddListener(g.FreeHintPlayRewardedVideo);
            handIn.onComplete.AddListener(g.NextLevel);
            // When Soup_IN completes, the interstitial call runs first and then
            // Game.PendingPlusOne, in the order they are added.
            soupIn.onComplete.AddListener(() => Main.MainInstance().ShowInterstitial());
            soupIn.onComplete.AddListener(g.PendingPlusOne);
            return g;
        }

        /// <summary>The collider the tutorial's raycasts look for around the stir and hint buttons.</summary>
        static void OnBoardTarget(GameObject canvas, string tag)
        {
            canvas.tag = tag;
            canvas.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        }

        static Home BuildHome(GameObject main)
        {
            GameObject root = Go("Home", main);
            // The board is converted at once, before anything is added under it; the texts and
            // buttons below are siblings under Home's root and stay in world units.
            Hundredths(Img("Home Blackboard", root, 0, 0, 11f, 19f));
            Txt("Home Title", root, "Letter Soup", 0, 7f);
            // Home must exist before the buttons below, because home.Play and the others are
            // method groups bound to it when Btn is called.
            Home home = root.AddComponent<Home>();
            home.sophisticationText = Txt("Home Experience", root, "", 0, 4f);
            home.positionText = Txt("Home Position", root, "", 0, 3f);
            home.progressPercentText = Txt("Home Progress", root, "", 0, 2f);
            home.totalHintsText = Txt("Home Hints", root, "", 0, 1f);
            home.progressIndicator = Img("Home Progress Indicator", root, 0, 2f).gameObject;
            Btn("Home Play Button", root, home.Play, "Play", 0, -2f);
            Btn("Home Store Button", root, home.Store, "Store", -3f, -5f);
            Btn("Home Instructions Button", root, home.ShowInstructions, "How to Play", 3f, -5f).gameObject.AddComponent<AudioSource>();
            // Settings opens through the popup's static instance, which is read at click time.
            Btn("Home Settings Button", root, () => SettingsPanelPopup.instance.Show(), "Settings", -4f, 8.5f);
            Txt("Home Version and Copyright", root, "", 0, -9f);
            return home;
        }

        static PackSelect BuildPackSelect(GameObject main)
        {
            GameObject root = Go("Pack Select", main);
            // The 11 by 17 board sits 1 unit below centre. Its list is built inside it and only
            // then converted by Hundredths, so the scroll view's y of 8 and size of 11 by 16
            // become 800 and 1100 by 1600.
            RectTransform board = (RectTransform)Img("Pack Blackboard", root, 0, -1f, 11f, 17f).transform;
            Btn("Pack Logo Button", root, () => Main.MainInstance().LogoButton(), "Cafés", 0, 8.5f);
            List("Pack Scroll View", "Pack Scroll Content", board.gameObject);
            Hundredths(board);
            // PackSelect is added last, after its board and list exist.
            return root.AddComponent<PackSelect>();
        }

        static LevelSelect BuildLevelSelect(GameObject main)
        {
            GameObject root = Go("Level Select", main);
            RectTransform board = (RectTransform)Img("Level Blackboard", root, 0, -1f, 11f, 17f).transform;
            // This uses the same layout as Pack Select, with its own names.
            Btn("Level Logo Button", root, () => Main.MainInstance().LogoButton(), "Levels", 0, 8.5f);
            List("Level Scroll View", "Level Scroll Content", board.gameObject);
            Hundredths(board);
            return root.AddComponent<LevelSelect>();
        }

        static ScrollRect ScrollView(string name, string contentName, GameObject parent, float w = 11f, float h = 16f)
        {
            GameObject view = Go(name, parent, 0, 0, w, h);
            // The view gets a CandyScrollRect, returned as its ScrollRect base; its content is a
            // same-sized child of the view.
            ScrollRect scroll = view.AddComponent<CandyScrollRect>();
            scroll.content = (RectTransform)Go(contentName, view, 0, 0, w, h).transform;
            return scroll;
        }

        /// <summary>A list that fills down from the top of the board: the code places cells below the content's top.</summary>
        static void List(string name, string contentName, GameObject board)
        {
            // With the board 17 tall and centred on 0, its top is at 8.5. The list's top pivot at
            // y 8 leaves half a unit above it, and its 16 units reach down to -8.
            ScrollRect list = ScrollView(name, contentName, board);
            list.transform.localPosition = new Vector3(0, 8f, 0);
            ((RectTransform)list.transform).pivot = new Vector2(0.5f, 1f);
            list.content.pivot = new Vector2(0.5f, 1f);
        }

        static void BuildInstructions(GameObject main)
        {
            GameObject root = Go("Instructions", main);
            GameObject bg = Img("Instructions BG Image", root, 0, 0, 11f, 20f).gameObject;
            Img("Instructions Frame", bg, 0, 0, 10.5f, 19.5f);
            CandyScrollRect scroll = (CandyScrollRect)ScrollView("Instructions Scroll View", "Instructions Content", bg, 10f, 16f);
            // The cards scroll sideways only.
            scroll.vertical = false;
            scroll.content.pivot = new Vector2(0f, 0.5f);   // the code places the cards from the content's left edge
            string[] cards = { "Welcome", "Swipe", "Find", "Dictionary", "Easy" };
            string[] texts = {
                "Welcome to the soup kitchen!",
                "Swipe across the letters in the bowl to spell words.",
                "Find every word of the level to serve the next bowl.",
                "Tap a found word to see its definition.",
                "Stuck? Stir the soup or use a hint."
            };
            // The loop runs over cards and indexes texts by the same i, so both arrays must stay
            // the same length.
            for (int i = 0; i < cards.Length; i++)
            {
                // All five cards start at the content's origin, each 10 by 16.
                GameObject card = Go("Instructions " + cards[i] + " Card", scroll.content.gameObject, 0, 0, 10f, 16f);
                Txt("Instructions " + cards[i] + " Text", card, texts[i], 0, 2f);
                Img("Instructions " + cards[i] + " Image", card, 0, -3f, 4f, 4f);
            }
            // Instructions is added before its close button so that instructions.Close can bind.
            Instructions instructions = root.AddComponent<Instructions>();
            Btn("Instructions Close Button", bg, instructions.Close, "Close", 4.5f, 9f);
            // bg is converted last, after the close button, which moves from (4.5, 9) to (450,
            // 900).
            Hundredths(bg.transform);
        }

        static void BuildDictionary(GameObject main)
        {
            GameObject root = Go("Dictionary", main);
            GameObject bg = Img("Dictionary BG Image", root, 0, 0, 11f, 20f).gameObject;
            Img("Dictionary Frame", bg, 0, 0, 10.5f, 19.5f);
            Txt("Dictionary Word", bg, "", 0, 8f);
            Txt("Dictionary From", bg, "", 0, 7f);
            // At 10 by 12.8, the definition scroll leaves room for the word lines above it and the
            // credit lines below.
            ScrollView("Dictionary Definition Scroll", "Dictionary Content", bg, 10f, 12.8f);
            Txt("Dictionary Powered By", bg, "", 0, -8.5f);
            Txt("Dictionary Merriam-Webster", bg, "", 0, -9f);
            Txt("Dictionary Missing Definition", bg, "Sorry, this word is not in the dictionary.", 0, 0);
            // DictionaryView is added before the close button that binds view.Close.
            DictionaryView view = root.AddComponent<DictionaryView>();
            Btn("Dictionary Close Button", bg, view.Close, "Close", 4.5f, 9f);
            Hundredths(bg.transform);
        }

        /// <summary>
        /// Each popup panel is 10 by 14, with an 11 by 20 overlay whose fade id comes from the
        /// overlay name: "Store Overlay" gives STORE_OVERLAY_IN, which ends at alpha 0.8.
        /// </summary>
        static GameObject Panel(GameObject main, string name, string overlay)
        {
            GameObject root = Go(name, main, 0, 0, 10f, 14f);
            Fade(Img(overlay, root, 0, 0, 11f, 20f).gameObject, overlay.ToUpper().Replace(' ', '_') + "_IN", 0.8f);
            return root;
        }

        static void BuildPopups(GameObject main, Game game)
        {
            // settings
            GameObject settings = Panel(main, "Settings Panel", "Settings Overlay");
            Txt("Settings Title", settings, "Settings", 0, 6f);
            // The popup component is added right after the title so the switch, toggle and button
            // handlers below can bind to it.
            SettingsPanelPopup settingsPopup = settings.AddComponent<SettingsPanelPopup>();
            string[] switches = { "Sound Effects Switch", "Music Switch", "Voice Switch" };
            for (int i = 0; i < switches.Length; i++)
            {
                // The label drops the suffix, so "Sound Effects Switch" shows "Sound Effects";
                // rows fall 1.5 per switch, to y 4, 2.5 and 1.
                Txt(switches[i] + " Label", settings, switches[i].Replace(" Switch", ""), -2f, 4f - i * 1.5f, 5f);
                // The empty label still makes Btn add a child Text, which GetComponentInChildren
                // then returns as the switch's stateText.
                Button b = Btn(switches[i], settings, null, "", 3f, 4f - i * 1.5f);
                SwitchButton s = b.gameObject.AddComponent<SwitchButton>();
                s.stateText = b.GetComponentInChildren<Text>();
                b.onClick.AddListener(s.Pressed);
            }
            ToggleGroup group = settings.AddComponent<ToggleGroup>();
            string[] dialects = { "US", "GB", "CA", "AU" };
            // The handlers line up with dialects by index; reordering one array without the other
            // hands a toggle another dialect's handler.
            UnityAction<bool>[] handlers = { settingsPopup.EnglishUSToggled, settingsPopup.EnglishGBToggled, settingsPopup.EnglishCAToggled, settingsPopup.EnglishAUToggled };
            for (int i = 0; i < dialects.Length; i++)
            {
                // The toggles sit 2 apart, at x -3, -1, 1 and 3.
                Toggle t = Img("Settings English " + dialects[i] + " Toggle", settings, -3f + i * 2f, -1f).gameObject.AddComponent<Toggle>();
                Txt("Settings English " + dialects[i] + " Label", t.gameObject, "English (" + dialects[i] + ")");
                // Only US starts on, and it is set before the group and listener are attached, so
                // no handler runs for the initial state.
                t.isOn = i == 0;
                t.group = group;
                t.onValueChanged.AddListener(handlers[i]);
            }
            Btn("Settings Feedback Button", settings, settingsPopup.SendFeedback, "Send Feedback", 0, -3f);
            Btn("Settings Close Button", settings, settingsPopup.Close, "Close", 4f, 6f);

            // store
            GameObject store = Panel(main, "Store Panel", "Store Overlay");
            Txt("Store Title", store, "Hint Store", 0, 6f);
            StorePanelPopup storePopup = store.AddComponent<StorePanelPopup>();
            // hints and buys line up by index, and priceTexts is sized from hints, with five
            // slots.
            int[] hints = { 10, 45, 125, 200, 550 };
            UnityAction[] buys = { storePopup.BuyIAP1, storePopup.BuyIAP2, storePopup.BuyIAP3, storePopup.BuyIAP4, storePopup.BuyIAP5 };
            storePopup.priceTexts = new Text[hints.Length];
            for (int i = 0; i < hints.Length; i++)
            {
                Txt("Store Product " + (i + 1) + " Title", store, hints[i] + " Hints", -2f, 4f - i * 1.5f, 5f);
                // Each price slot is the empty label Text of its buy button; product 1 shows "10
                // Hints" at y 4, and rows fall 1.5 each, down to -2.
                storePopup.priceTexts[i] = Btn("Store Product " + (i + 1) + " Button", store, buys[i], "", 3f, 4f - i * 1.5f).GetComponentInChildren<Text>();
            }
            Btn("Store Close Button", store, storePopup.Close, "Close", 4f, 6f);

            // free hints
            GameObject free = Panel(main, "Free Hints Panel", "Free Hints Overlay");
            // As with every popup here, the component is added before any button that binds its
            // methods.
            FreeHintsPanelPopup freePopup = free.AddComponent<FreeHintsPanelPopup>();
            Txt("Free Hints Title", free, "Watch a video for a free hint!", 0, 3f);
            Btn("Free Hints Watch Button", free, freePopup.FreeHint, "Watch", 0, 0);
            Btn("Free Hints Close Button", free, freePopup.Close, "Close", 4f, 6f);

            // dictionary lookup
            GameObject lookup = Panel(main, "Dictionary Lookup Panel", "Dictionary Lookup Overlay");
            DictionaryLookupPanelPopup lookupPopup = lookup.AddComponent<DictionaryLookupPanelPopup>();
            Txt("Dictionary Lookup Title", lookup, "Look up a word", 0, 4f);
            // The input field passes its text through onEndEdit to SetLookupWord; the separate
            // Look Up button calls Lookup.
            InputField input = Img("Dictionary Lookup Input", lookup, 0, 2f, 6f, 1f).gameObject.AddComponent<InputField>();
            input.onEndEdit.AddListener(lookupPopup.SetLookupWord);
            Btn("Dictionary Lookup Button", lookup, lookupPopup.Lookup, "Look Up", 0, 0);
            Btn("Dictionary Lookup Close Button", lookup, lookupPopup.Close, "Close", 4f, 6f);

            // menu
            GameObject menu = Panel(main, "Menu Panel", "Menu Overlay");
            MenuPanelPopup menuPopup = menu.AddComponent<MenuPanelPopup>();
            // The menu rows fall 1.5 each, from y 4 to -2.
            Btn("Menu Home Button", menu, menuPopup.GoHome, "Home", 0, 4f);
            Btn("Menu Settings Button", menu, menuPopup.ShowSettings, "Settings", 0, 2.5f);
            Btn("Menu Instructions Button", menu, menuPopup.ShowInstructions, "How to Play", 0, 1f);
            Btn("Menu Dictionary Button", menu, menuPopup.ShowDictionaryLookup, "Dictionary", 0, -0.5f);
            Btn("Menu Store Button", menu, menuPopup.ShowStore, "Store", 0, -2f);
            Btn("Menu Close Button", menu, menuPopup.Close, "Close", 4f, 6f);

            // daily gift
            GameObject gift = Panel(main, "Daily Gift Panel", "Daily Gift Overlay");
            DailyGiftPanelPopup giftPopup = gift.AddComponent<DailyGiftPanelPopup>();
            Text thanks = Txt("Daily Gift Thanks Text", gift, "Thanks for coming back!", 0, 5f);
            // When the thanks text has faded out, GiftOpen runs.
            Fade(thanks.gameObject, "DAILY_GIFT_HIDE_THANKS", 0f).onComplete.AddListener(giftPopup.GiftOpen);
            Txt("Daily Gift Gift Text", gift, "Here's a gift for you", 0, 4f);
            // This text shares y 5 with the thanks text, and the time-left text below shares y 4
            // with the gift text; Txt starts them empty.
            Text hintsText = Txt("Daily Gift Hints Text", gift, "", 0, 5f);
            // The claim holds the interaction block until the reward has shown; then "Play Now!" may close.
            Fade(hintsText.gameObject, "DAILY_GIFT_SHOW_REWARD", 1f).onComplete.AddListener(() => Main.MainInstance().UnblockInteraction());
            Txt("Daily Gift Time Left Text", gift, "", 0, 4f);
            Txt("Daily Gift Collect Text", gift, "to collect your next gift!", 0, 3f);
            GameObject closed = Spr("JP Daily Gift Closed", gift, 0, -1f, 3f, 3f).gameObject;
            // Both tweens end at scale one, and both restart the shake when they finish.
            Tw(closed, "CLOSED_GIFT_UP", DOTweenAnimationType.Scale, Vector3.one, 0.5f).onComplete.AddListener(giftPopup.GiftShakeRestart);
            Tw(closed, "CLOSED_GIFT_SHAKE_OPEN_L", DOTweenAnimationType.Scale, Vector3.one, 0.5f).onComplete.AddListener(giftPopup.GiftShakeRestart);
            Spr("JP Daily Gift Opened Back", gift, 0, -1f, 3f, 3f);
            Spr("JP Daily Gift Shadow", gift, 0, -2.5f, 3f, 1f);
            Spr("JP Daily Gift Eyelids", gift, 0, 2f).gameObject.AddComponent<Animator>();
            // The button is built without a label and gets its text below under the same name Btn
            // would give a label.
            Button open = Btn("Open Gift Button", gift, giftPopup.ButtonAction, null, 0, -5f);
            Txt("Open Gift Button Text", open.gameObject, "Open Gift!");

            // review
            GameObject review = Go("JP Review", main);
            JpReview reviewPopup = review.AddComponent<JpReview>();
            Fade(Img("JP Review Overlay", review, 0, 0, 11f, 20f).gameObject, "JP_REVIEW_OVERLAY_IN", 0.8f);
            GameObject reviewBoard = Img("JP Review Board", review, 0, 0, 10f, 6f).gameObject;
            Txt("JP Review Question", reviewBoard, "Do you like " + "the soup so far?", 0, 2f);
            Fade(Txt("Tap a Star", reviewBoard, "Tap a star to rate it", 0, -2f).gameObject, "TAP_A_STAR_FADE_IN", 1f);
            // The stars sit 2 apart, at x -4, -2, 0, 2 and 4.
            for (int i = 1; i <= 5; i++)
            {
                // The copy gives each lambda its own value; capturing i itself would share one
                // variable, and every star would pass 6 once the loop ends.
                int rating = i;
                Button star = Btn("Star " + i, reviewBoard, () => reviewPopup.StarPressed(rating), null, -4f + 2f * (i - 1), 0);
                Pulse(star.gameObject, "STAR_" + i + "_IN");
            }
            // This runs after all five stars exist, so star 5 moves from x 4 to 400.
            Hundredths(reviewBoard.transform);
        }

        static void BuildJpMessage(GameObject main)
        {
            // The 11 by 20 root carries a Button of its own, so a tap anywhere on it counts as
            // continue. JpMessage is added after the Button and before the listener that binds to
            // it.
            GameObject root = Go("JP Message", main, 0, 0, 11f, 20f);
            Button continueButton = root.AddComponent<Button>();
            JpMessage message = root.AddComponent<JpMessage>();
            continueButton.onClick.AddListener(message.ContinuePressed);

            GameObject window = Img("JP Message Window", root, 0, 0, 11f, 20f).gameObject;
            window.layer = MessageLayer;
            // The window starts fully transparent and fades in to 0.7.
            window.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            Fade(window, "MESSAGE_WINDOW_FADE_IN", 0.7f);
            DOTweenAnimation windowOut = Fade(window, "MESSAGE_WINDOW_FADE_OUT", 0f);
            // On fade-out, FinalAction runs first and then the root deactivates, in the order the
            // listeners were added.
            windowOut.onComplete.AddListener(message.FinalAction);
            windowOut.onComplete.AddListener(() => root.SetActive(false));

            Txt("JP Message Logo", root, "Letter Soup", 0, 8.5f);
            Spr("JP Message Jamaica Hearts", root, 0, 6f);
            Spr("JP Message Stir Arrow", root, 4.5f, -7f);
            Spr("JP Message Hint Arrow", root, -4.5f, -7f);
            Spr("JP Message Hand", root, 0, -10f).gameObject.AddComponent<OnBoardHand>();

            // JP_MESSAGE_ENTRY ends at the dude's built place, (-1.8, -6.137), and then shows the
            // messages. The exit moves 15 down relative to that, to about y -21.137, and then runs
            // NextAction.
            GameObject dude = Img("JP Message Dude", root, -1.8f, -6.137f, 8.9f, 10.28f).gameObject;
            Spr("JP Message Eyelids", dude, 0, 0);
            Tw(dude, "JP_MESSAGE_ENTRY", DOTweenAnimationType.LocalMove, dude.transform.localPosition, 0.5f).onComplete.AddListener(message.ShowMessages);
            Tw(dude, "JP_MESSAGE_EXIT", DOTweenAnimationType.LocalMove, new Vector3(0, -15f, 0), 0.5f, true).onComplete.AddListener(message.NextAction);

            Text continueText = Txt("JP Message Continue Text", root, "tap anywhere to continue", 0, -8.5f);
            continueText.gameObject.AddComponent<Shadow>();
            // The continue button turns interactable only once this fade-in completes.
            Fade(continueText.gameObject, "TAP_CONTINUE_FADE_IN", 1f).onComplete.AddListener(() => continueButton.interactable = true);

            // There are three texts, all at the root's centre and 10 by 3, each with its own tween
            // under the same MESSAGE_FADE_OUT id.
            foreach (string place in new[] { "TOP", "CENTER", "BOTTOM" })
            {
                Text text = Txt("JP Message Text " + place, root, "", 0, 0, 10f, 3f);
                text.gameObject.layer = MessageLayer;
                text.gameObject.AddComponent<Shadow>();
                text.gameObject.AddComponent<Gradient>();
                Fade(text.gameObject, "MESSAGE_FADE_OUT", 0f);
            }
        }

        // ---------------------------------------------------------------- prefabs and assets
        static void Assets()
        {
            // Completion icons for packs 1 to 16 go under cafeIcons_1 and for 17 to 32 under
            // cafeIcons_2, so pack 17 gets Sprites/cafeIcons_2/a7_icon_completion_pack17. The
            // plain icons all go under cafeIcons_1.
            for (int pack = 1; pack <= 32; pack++)
            {
                Asset("Sprites/Packgrounds/a7_bg" + pack, Art("a7_bg" + pack, 11.25f, 20f));
                Asset("Sprites/cafeIcons_" + (pack <= 16 ? 1 : 2) + "/a7_icon_completion_pack" + pack, Art("a7_icon_completion_pack" + pack));
                Asset("Sprites/cafeIcons_1/a7_icon_pack" + pack, Art("a7_icon_pack" + pack));
            }
            // Fourteen music clips are registered, a7_msc0 through a7_msc13.
            for (int i = 0; i <= 13; i++) Asset("Music/a7_msc" + i, Clip("a7_msc" + i));
            for (int i = 1; i <= 4; i++)
            {
                Asset("Sprites/SoupBowls/a7_soup_plate" + i, Art("a7_soup_plate" + i, 8f, 8f));
                // The fonts are registered as Font objects under Fonts/, four of each kind.
                Asset("Fonts/noodle_" + i + "_209", new Font("noodle_" + i + "_209"));
                Asset("Fonts/rim_" + i + "_120", new Font("rim_" + i + "_120"));
            }
            for (int i = 1; i <= 7; i++)
            {
                // Seven of each kind are registered, numbered 1 to 7.
                Asset("Sprites/kSuperlatives/a7_kSuperlative" + i, Art("a7_kSuperlative" + i, 4f, 2f));
                Asset("Sprites/superlatives/a7_superlative" + i, Art("a7_superlative" + i, 15f, 5f));
                Asset("Sounds/a7_sndKSuperlative" + i, Clip("a7_sndKSuperlative" + i));
                Asset("Sounds/a7_sndPlus" + i, Clip("a7_sndPlus" + i));
                Asset("Sprites/jpDaily/a7_loginReward_lightbulb_" + i, Art("a7_loginReward_lightbulb_" + i));
            }
            for (int i = 1; i <= 5; i++) Asset("Sprites/UI_elements/a7_packLevelCellHorizontalDivider" + i, Art("a7_packLevelCellHorizontalDivider" + i, 10f, 0.1f));
            Asset("Sprites/jpDaily/a7_loginReward_lightbulb_OFF", Art("a7_loginReward_lightbulb_OFF"));
            Asset("Sprites/kSuperlatives/a7_hand_voodoo", Art("a7_hand_voodoo", 3f, 3f));
            Asset("Sprites/superlatives/a7_superlative_promotion", Art("a7_superlative_promotion", 15f, 5f));
            Asset("Sprites/UI_elements/a7_hand", Art("a7_hand", 3f, 3f));
            Asset("Sprites/UI_elements/a7_icon_play", Art("a7_icon_play"));
            Asset("Sprites/UI_elements/a7_icon_lock", Art("a7_icon_lock"));
            // Substring(4) drops the four-character folder prefix, so jp1/a7_jpChef gives the
            // sprite name a7_jpChef.
            foreach (string jp in new[] { "jp1/a7_jpChef", "jp1/a7_jpCover", "jp2/a7_jpGift", "jp2/a7_jpWorld" })
            {
                Asset("Sprites/" + jp, Art(jp.Substring(4), 9f, 10f));
            }
            Asset("Sounds/a7_sndPanelOpen", Clip("a7_sndPanelOpen"));
            Asset("Sounds/a7_sndPanelCloseButton", Clip("a7_sndPanelCloseButton"));

            // The noodle prefab is a 1 by 1 rect with a size-209 Text, a matching 1 by 1 collider
            // and SoupNoodle, all added while it is inactive.
            GameObject noodle = Prefab("SoupNoodle");
            ((RectTransform)noodle.transform).sizeDelta = new Vector2(1f, 1f);
            noodle.AddComponent<Text>().fontSize = 209;
            noodle.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            noodle.AddComponent<SoupNoodle>();
            Asset("Prefabs/SoupNoodle", noodle);

            GameObject rim = Prefab("RimLetter");
            rim.AddComponent<Text>().fontSize = 120;
            rim.AddComponent<RimLetter>();
            Asset("Prefabs/RimLetter", rim);

            // The answer box holds a Letter Box sprite and a Letter text as children, under a 1 by
            // 1 collider.
            GameObject box = Prefab("AnswerBox");
            box.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            Spr("Letter Box", box);
            Txt("Letter", box, "", 0, 0, 1, 1);
            box.AddComponent<AnswerBox>();
            Asset("Prefabs/AnswerBox", box);

            // This builds two prefabs, SuperlativePoints and SuperlativeNoPoints; only the first
            // gets the four text rows.
            foreach (bool points in new[] { true, false })
            {
                GameObject board = Prefab("Superlative" + (points ? "" : "No") + "Points");
                Image superlative = Img("Superlative", board, 0, 2f, 15f, 5f);
                // autoPlay is turned on after Tw returns; the prefab is inactive, so Tw has
                // created no tween yet.
                Fade(superlative.gameObject, "superlativeFade_IN", 1f).autoPlay = true;
                if (points)
                {
                    Txt("Title Label", board, "Title:", -2f, -0.5f);
                    Txt("Title Name", board, "", 2f, -0.5f);
                    Txt("Experience Points", board, "", 0, -1.5f);
                    Txt("Announcement Label", board, "", 0, -2.5f);
                }
                // After a 2.5 second delay, the whole board scales to zero over 0.3 seconds, and
                // this tween also autoplays.
                DOTweenAnimation next = Tw(board, "superlativeFade_OUT_NEXT", DOTweenAnimationType.Scale, Vector3.zero, 0.3f, false, 2.5f);
                next.autoPlay = true;
                Asset("Prefabs/Superlative" + (points ? "" : "No") + "Points", board);
            }

            // The two prefabs share one layout; kind picks the names, the texts, the clip
            // a7_sndPackComplete or a7_sndPackIntro, and the button label.
            foreach (string kind in new[] { "PackComplete", "PackIntro" })
            {
                bool complete = kind == "PackComplete";
                GameObject board = Prefab(kind);
                board.AddComponent<AudioSource>().clip = Clip("a7_snd" + kind);
                Spr(complete ? "Complete Blackboard" : "Intro Blackboard", board, 0, 0, 11.25f, 20f);
                Spr(complete ? "Cafe Complete Icon" : "Cafe Intro Icon", board, 0, 3f, 3f, 3f);
                if (complete)
                {
                    Txt("Completed", board, "Café Complete!", 0, 7f);
                    Txt("Completed Title", board, "", 0, 6f);
                    Txt("Completed Bonus", board, "Bonus: +3 Hints", 0, -1f);
                    Go("Completed Canvas", board).AddComponent<AudioSource>().clip = Clip("a7_sndCafeComplete");
                }
                else
                {
                    Txt("Welcome", board, "Welcome to", 0, 7f);
                    Txt("Language Welcome", board, "", 0, 6f);
                    Txt("Intro Cafe Title", board, "", 0, 5f);
                    Go("PackIntro Canvas", board).AddComponent<AudioSource>().clip = Clip("a7_sndCafeIntro");
                }
                // The continue button is built without a listener.
                Btn(kind + " Continue Button", board, null, complete ? "Continue" : "Let's Eat!", 0, -6f);
                Asset("Prefabs/" + kind, board);
            }

            GameObject plus = Prefab("Plus One");
            Txt("Plus One Text", plus, "+1", 0, 0, 1, 1);
            PlusOne plusOne = plus.AddComponent<PlusOne>();
            // This is a relative move 60 up over 0.6 seconds; autoPlay and the EndPlusOne listener
            // are set before the prefab is stored and activated.
            DOTweenAnimation rise = Tw(plus, "PLUS_ONE_RISE", DOTweenAnimationType.LocalMove, new Vector3(0, 60f, 0), 0.6f, true);
            rise.autoPlay = true;
            rise.onComplete.AddListener(plusOne.EndPlusOne);
            Asset("Prefabs/Plus One", plus);

            GameObject bulb = Prefab("Daily Gift Light Bulb");
            bulb.AddComponent<SpriteRenderer>().sprite = Art("a7_loginReward_lightbulb_OFF");
            LightBulb lightBulb = bulb.AddComponent<LightBulb>();
            // This is a relative rise of 2 over one second that ends in EndLightBulb, set up the
            // same way as Plus One.
            DOTweenAnimation bulbRise = Tw(bulb, "LIGHT_BULB_RISE", DOTweenAnimationType.LocalMove, new Vector3(0, 2f, 0), 1f, true);
            bulbRise.autoPlay = true;
            bulbRise.onComplete.AddListener(lightBulb.EndLightBulb);
            Asset("Prefabs/Daily Gift Light Bulb", bulb);

            GameObject packCell = Prefab("Pack Cell");
            ((RectTransform)packCell.transform).sizeDelta = new Vector2(11f, 2f);
            packCell.AddComponent<Image>().sprite = Art("a7_packCell", 11f, 2f);
            packCell.AddComponent<Button>();
            packCell.AddComponent<AudioSource>();
            Img("Pack Icon Flag", packCell, -4.5f, 0);
            Txt("Pack Title", packCell, "", -1f, 0.5f, 6f);
            Txt("Pack Max Letters", packCell, "", -1f, -0.2f, 6f);
            Txt("Pack Experience", packCell, "", -1f, -0.7f, 6f);
            Img("Pack Action Icon", packCell, 4.5f, 0);
            Img("Pack Horizontal Divider", packCell, 0, -1f, 10f, 0.1f);
            // Grow runs without Hundredths here. The cell keeps scale 1 while its size and
            // children become canvas units: 1100 by 200, with the flag at x -450 and the divider
            // at y -100, the cell's bottom edge.
            Grow((RectTransform)packCell.transform);
            packCell.AddComponent<PackCell>();
            Asset("Prefabs/Pack Cell", packCell);

            GameObject levelCell = Prefab("Level Cell");
            ((RectTransform)levelCell.transform).sizeDelta = new Vector2(11f, 1.5f);
            levelCell.AddComponent<Image>().sprite = Art("a7_levelCell", 11f, 1.5f);
            levelCell.AddComponent<Button>();
            levelCell.AddComponent<AudioSource>();
            Img("Level Icon Flag", levelCell, -4.5f, 0);
            Txt("Level Title", levelCell, "", -1f, 0.3f, 6f);
            Txt("Level Total Words", levelCell, "", -1f, -0.3f, 6f);
            Txt("Level Solved", levelCell, "", 2.5f, 0, 3f);
            Img("Level Action Icon", levelCell, 4.5f, 0);
            Img("Level Horizontal Divider", levelCell, 0, -0.75f, 10f, 0.1f);
            // The same conversion gives 1100 by 150, with the divider at y -75, again the bottom
            // edge.
            Grow((RectTransform)levelCell.transform);
            levelCell.AddComponent<LevelCell>();
            Asset("Prefabs/Level Cell", levelCell);

            // The dictionary text prefabs are plain Text objects, size 70 for forms and 55 for
            // definitions.
            GameObject form = Prefab("Dictionary Form");
            form.AddComponent<Text>().fontSize = 70;
            Asset("Prefabs/Dictionary Form", form);
            GameObject definition = Prefab("Dictionary Definition");
            definition.AddComponent<Text>().fontSize = 55;
            Asset("Prefabs/Dictionary Definition", definition);
        }
    }
}

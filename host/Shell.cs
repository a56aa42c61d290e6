// The player's side of the host: builds the chosen scene, turns each typed command into touches,
// button presses and device events, lets the frames run, and prints the screen on `show`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NR_Busy;
using Telvanex.A7;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Telvanex.Host
{
    /// <summary>
    /// Keeps one session's state: where output goes, whether `quit` was typed, and how many played
    /// sounds have already been printed. Start must run once before any Run, because it builds the
    /// scene that every command acts on.
    /// </summary>
    public class Shell
    {
        /// <summary>Simulated time that passes after each action, as a player takes between moves.</summary>
        public const float Settle = 1f;

        readonly TextWriter _out;
        bool _quit;
        /// <summary>
        /// Index into AudioSource.played of the first sound not yet printed. Start sets it back to
        /// 0.
        /// </summary>
        int _heard;

        public Shell(TextWriter output)
        {
            _out = output;
        }

        /// <summary>
        /// Becomes true after a `quit` command or once the game itself asks the application to
        /// quit. Main stops reading input when this is true.
        /// </summary>
        public bool Quit { get { return _quit || Application.quitRequested; } }

        /// <summary>
        /// Sets the prefs file and a 1080x1920, 420 dpi screen before building, so the scene is
        /// built with them. It then lets one Settle of frames pass so the first command finds a
        /// running scene.
        /// </summary>
        public void Start(string scene, string prefsFile)
        {
            HostLoop.Reset();
            _heard = 0;
            PlayerPrefs.filePath = prefsFile;
            Screen.width = 1080;
            Screen.height = 1920;
            Screen.dpi = 420;
            // Any scene name other than "busy" builds the game scene.
            if (scene == "busy") BusyScene.Build(); else GameScene.Build();
            HostLoop.Run(Settle);
        }

        public void Run(string line)
        {
            // Splits the line into words, keeping a quoted part as one word without its quotes.
            // For example, `type Field "two words"` gives type, Field and two words. A pair of
            // empty quotes gives an empty word.
            List<string> a = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
            // Blank lines, lines starting with '#' and anything after quitting are skipped without
            // being echoed.
            if (a.Count == 0 || a[0].StartsWith("#") || Quit) return;
            _out.WriteLine("> " + line.Trim());
            string arg = a.Count > 1 ? a[1] : null;
            // While a dialog is open, only the pointer commands are refused. key, answer, wait and
            // show still work.
            if (AndroidPopUpBase.Open.Count > 0 && new[] { "click", "drag", "tap", "touch" }.Contains(a[0]))
            {
                _out.WriteLine("a dialog is open");
                return;
            }
            switch (a[0])
            {
                case "click":
                    // Looks first for an active object with this name. If there is none, it looks
                    // for a button by the text it shows. An object found by name that has no
                    // Button gives null and is reported as "cannot press".
                    Button button = Active(arg) == null ? Showing(arg) : Active(arg).GetComponent<Button>();
                    if (button == null || !button.IsInteractable() || !OnScreen(button)) _out.WriteLine("cannot press " + arg);
                    else button.OnPointerClick(null);
                    break;
                case "drag":
                case "tap":
                    // a[1] names the root, and every later word is a text to pass through.
                    Drag(arg, a.Skip(2).ToList());
                    break;
                case "touch":
                    // Screen pixel coordinates. The finger goes down and lifts at the same point,
                    // with one frame for each phase.
                    Vector2 p = new Vector2(Number(a[1]), Number(a[2]));
                    Touch(p, TouchPhase.Began);
                    Touch(p, TouchPhase.Ended);
                    break;
                case "key":
                    // Only Escape is sent, whatever follows `key`. One frame runs here, and the
                    // Settle below runs after it.
                    Input.SetKeyUp(KeyCode.Escape);
                    HostLoop.Frame();
                    break;
                case "type":
                    InputField field = Active(arg).GetComponent<InputField>();
                    // The text is set first and end-of-edit is raised afterwards, as when a player
                    // finishes typing. This needs a third word.
                    field.text = a[2];
                    field.onEndEdit.Invoke(a[2]);
                    break;
                case "toggle":
                    // Any word other than "on" switches the toggle off.
                    Active(arg).GetComponent<Toggle>().isOn = a[2] == "on";
                    break;
                case "answer":
                    // "yes" answers YES, and any other word, or none, answers NO.
                    if (!AndroidPopUpBase.Answer(arg == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO)) _out.WriteLine("no dialog is open");
                    break;
                case "wait":
                    // Runs the given number of seconds in place of Settle. The return skips the
                    // Settle below.
                    HostLoop.Run(Number(arg));
                    Heard();
                    return;
                case "deeplink":
                    GameObject.Find("UnityDeeplinks").GetComponent<UnityDeeplinks>().onDeeplink(arg);
                    break;
                case "pause":
                case "resume":
                    HostLoop.SendApplicationPause(a[0] == "pause");
                    break;
                case "show":
                    // Returns before running any frames, so `show` only reads the screen and
                    // changes nothing.
                    Show(arg);
                    return;
                case "quit":
                    _quit = true;
                    return;
                default:
                    _out.WriteLine("unknown command: " + a[0]);
                    return;
            }
            // Commands that end in break, including a refused click, let Settle (one second) pass
            // and then print the sounds. Unknown commands return before this.
            HostLoop.Run(Settle);
            Heard();
        }

        /// <summary>Prints each sound played since the last command, as a player hears it.</summary>
        void Heard()
        {
            // _heard moves past every sound, so each one is considered only once. A sound at
            // volume 0 is counted but never printed.
            for (; _heard < AudioSource.played.Count; _heard++)
            {
                AudioSource.Played sound = AudioSource.played[_heard];
                if (sound.volume > 0) _out.WriteLine("[sound] " + sound.clip + (sound.loop ? " (loop)" : ""));
            }
        }

        /// <summary>A finger that carries a scroll view's content from the first text's place through the others' and lifts.</summary>
        static void Swipe(ScrollRect scroll, List<Vector2> points)
        {
            // One event object is carried through the whole swipe. delta is worked out before
            // position moves: from (100,500) to (100,300) gives (0,-200).
            PointerEventData e = new PointerEventData(EventSystem.current) { position = points[0], pressPosition = points[0] };
            scroll.OnBeginDrag(e);
            foreach (Vector2 p in points.Skip(1))
            {
                e.delta = p - e.position;
                e.position = p;
                scroll.OnDrag(e);
                // One frame per move. No frame runs after the begin or the end.
                HostLoop.Frame();
            }
            scroll.OnEndDrag(e);
        }

        /// <summary>A text in a scroll view shows only while its centre is inside the view.</summary>
        static bool InView(Text text)
        {
            ScrollRect scroll = text.GetComponentInParent<ScrollRect>();
            // A text outside any scroll view always counts as showing.
            if (scroll == null) return true;
            RectTransform view = (RectTransform)scroll.transform;
            // Brings the text's world position into the view's local space, then tests it against
            // the view's rect.
            Vector3 p = view.InverseTransformPoint(text.transform.position);
            return view.rect.Contains(new Vector2(p.x, p.y));
        }

        /// <summary>
        /// Some of the button is on the screen, where a finger can reach it (the hint and stir buttons,
        /// which Main's layout sets at the screen's edges, are half on it).
        /// </summary>
        static bool OnScreen(Button button)
        {
            RectTransform t = (RectTransform)button.transform;
            // Maps two opposite corners of the button's rect to screen pixels. Any overlap with
            // 0..width and 0..height passes: a button spanning x from -100 to 100 counts, because
            // its right edge 100 is greater than 0.
            Vector3 a = Camera.main.WorldToScreenPoint(t.TransformPoint(new Vector3(t.rect.xMin, t.rect.yMin, 0)));
            Vector3 b = Camera.main.WorldToScreenPoint(t.TransformPoint(new Vector3(t.rect.xMax, t.rect.yMax, 0)));
            return Math.Max(a.x, b.x) > 0 && Math.Min(a.x, b.x) < Screen.width && Math.Max(a.y, b.y) > 0 && Math.Min(a.y, b.y) < Screen.height;
        }

        static float Number(string s)
        {
            // Invariant culture, so "0.5" reads the same on any machine.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static GameObject Active(string name)
        {
            // GameObject.Find finds only active objects, so a hidden object counts as missing.
            return name == null ? null : GameObject.Find(name);
        }

        /// <summary>The active button whose own texts include this one, as a player picks a list cell by what it says.</summary>
        static Button Showing(string text)
        {
            // Takes the first match in HostLoop.Objects order. The texts checked include any Text
            // on the button itself.
            return HostLoop.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Button>())
                .FirstOrDefault(b => b != null && b.GetComponentsInChildren<Text>().Any(t => t.text == text));
        }

        static void Touch(Vector2 position, TouchPhase phase)
        {
            // Each phase gets its own frame, so the game sees Began, Moved and Ended separately.
            Input.SetTouches(new Touch { position = position, phase = phase });
            HostLoop.Frame();
        }

        /// <summary>
        /// Touches down on the active object under root that shows the first text, moves through the
        /// others and lifts. A letter that shows twice is taken once per drag.
        /// </summary>
        void Drag(string root, List<string> texts)
        {
            GameObject rootObject = Active(root);
            if (rootObject == null)
            {
                _out.WriteLine("no active " + root);
                return;
            }
            // Texts already taken are skipped, so a repeated letter lands on a different Text.
            // Among equal texts, child order decides which comes first.
            List<Text> used = new List<Text>();
            List<Vector2> points = new List<Vector2>();
            foreach (string text in texts)
            {
                Text target = rootObject.GetComponentsInChildren<Text>().FirstOrDefault(t => t.text == text && !used.Contains(t));
                if (target == null)
                {
                    _out.WriteLine("no text " + text + " under " + root);
                    return;
                }
                used.Add(target);
                Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
                points.Add(new Vector2(screen.x, screen.y));
            }
            // A root that scrolls gets a swipe through its drag handlers instead of touches.
            ScrollRect scroll = rootObject.GetComponent<ScrollRect>();
            if (scroll != null)
            {
                Swipe(scroll, points);
                return;
            }
            for (int i = 0; i < points.Count; i++)
            {
                // The first point goes down and every later point moves, each with a frame. No
                // lift happens yet.
                Touch(points[i], i == 0 ? TouchPhase.Began : TouchPhase.Moved);
            }
            // What the finger has drawn before it lifts: the rim reads left to right, the line runs through the letters.
            Noodle line = GameObject.Find("Noodle")?.GetComponent<Noodle>();
            // Reported only while a line has been drawn, before the finger lifts and the drawing
            // is checked.
            if (line != null && line.points.Count > 0)
            {
                // Rim letters are sorted by local x, so the printed order matches what is seen,
                // not the child order.
                _out.WriteLine("rim: " + string.Join(" ", rootObject.GetComponentsInChildren<RimLetter>().OrderBy(r => r.transform.localPosition.x).Select(r => r.GetComponent<Text>().text)));
                _out.WriteLine("line: " + line.points.Count + " points");
            }
            // Lifts at the last point.
            Touch(points[points.Count - 1], TouchPhase.Ended);
        }

        void Show(string name)
        {
            // Scene and popup are printed only when a CandyBase instance exists.
            if (CandyBase.instance != null)
            {
                _out.WriteLine("scene: " + (CandyBase.instance.currentScene == null ? "-" : CandyBase.instance.currentScene.name));
                _out.WriteLine("popup: " + (CandyBase.instance.currentPopup == null ? "-" : CandyBase.instance.currentPopup.name));
            }
            foreach (AndroidPopUpBase popUp in AndroidPopUpBase.Open)
            {
                _out.WriteLine("dialog: " + popUp.title + ": " + Flat(popUp.message));
            }
            // With no name, every root object is shown. With a name, only that active object is
            // shown. A name that finds nothing gives null, which the filter below drops.
            IEnumerable<GameObject> roots = name == null ? HostLoop.Objects.Where(o => o.transform.parent == null) : new[] { Active(name) };
            foreach (GameObject root in roots.Where(r => r != null && r.activeInHierarchy))
            {
                foreach (busyController busy in root.GetComponentsInChildren<busyController>())
                {
                    SpriteRenderer[] parts = busy.GetComponentsInChildren<SpriteRenderer>();
                    // Prints, for example, "Busy: 3 parts 1.00 0.50 0.25", giving each part's
                    // alpha to two decimals.
                    _out.WriteLine(busy.name + ": " + parts.Length + " parts" + string.Concat(parts.Select(s => " " + s.color.a.ToString("0.00", CultureInfo.InvariantCulture))));
                }
                foreach (Image board in root.GetComponentsInChildren<Image>().Where(i => i.name == "Superlative"))
                {
                    _out.WriteLine("Superlative: " + board.sprite.name);
                }
                foreach (Toggle toggle in root.GetComponentsInChildren<Toggle>())
                {
                    _out.WriteLine(toggle.name + ": " + (toggle.isOn ? "on" : "off"));
                }
                foreach (Text text in root.GetComponentsInChildren<Text>())
                {
                    Vector3 scale = text.transform.lossyScale;
                    // Prints only texts a player could read. Near-zero alpha, zero scale (as with
                    // an AnswerBox letter not yet revealed), empty text and texts scrolled out of
                    // view are all left out.
                    if (text.color.a > 0.001f && scale.x != 0 && scale.y != 0 && !string.IsNullOrEmpty(text.text) && InView(text))
                    {
                        _out.WriteLine(text.name + ": " + Flat(text.text));
                    }
                }
            }
        }

        static string Flat(string s)
        {
            // Keeps each entry on one output line: "A\r\nB" becomes "A / B".
            return s.Replace("\r", "").Replace("\n", " / ");
        }
    }
}

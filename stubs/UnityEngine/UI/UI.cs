// Stands in for Unity's UI package (UnityEngine.UI): Graphic, Text (estimated layout), Image, Selectable, Button,
// Toggle/ToggleGroup, InputField, ScrollRect (drag and inertia), Shadow and the Gradient text effect.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] float m_LineSpacing = 1;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }

        /// <summary>Estimate: a glyph is half the font size wide, a line 1.15 × size × spacing high; words wrap at the rect width.</summary>
        public float preferredHeight => Lines(rectTransform != null ? rectTransform.rect.width : 0) * fontSize * 1.15f * lineSpacing;
        public float preferredWidth
        {
            // The widest line is taken at half the font size per character, with no wrapping and
            // no look at the font; Unity measures the glyphs of the assigned font through its text
            // generator.
            get { float w = 0; foreach (var l in m_Text.Split('\n')) w = Math.Max(w, l.Length * fontSize * 0.5f); return w; }
        }

        int Lines(float width)
        {
            int perLine = width > 0 ? Math.Max(1, (int)(width / (fontSize * 0.5f))) : int.MaxValue;
            int lines = 0;
            foreach (var para in m_Text.Split('\n'))
            {
                lines++;
                int used = 0;
                foreach (var word in para.Split(' '))
                {
                    int len = word.Length;
                    if (used > 0 && used + 1 + len > perLine) { lines++; used = 0; }
                    used += (used > 0 ? 1 : 0) + len;
                    while (used > perLine) { lines++; used -= perLine; }
                }
            }
            return lines;
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1, 1, 1, 1), highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1),
            pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1), disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f),
            colorMultiplier = 1, fadeDuration = 0.1f
        };
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        /// <summary>
        /// Nothing in this stub tints targetGraphic; in Unity the default colour-tint transition
        /// cross-fades it to the ColorBlock colour of the current state.
        /// </summary>
        public Graphic targetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        /// <summary>
        /// Only the own flag counts here; Unity's IsInteractable also returns false when an
        /// enclosing CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
        /// <summary>The tint the target graphic shows now: normal or disabled colour of the block.</summary>
        public Color currentTint => IsInteractable() ? m_Colors.normalColor : m_Colors.disabledColor;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        /// <summary>A press as the event system delivers it: fires onClick when the button is active, enabled and
        /// interactable; a listener's exception is logged (and kept in HostLoop.Errors), not thrown.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored, so any pointer button clicks; Unity's Button reacts only
            // to the left button.
            if (IsActive() && IsInteractable()) HostLoop.Guard(m_OnClick.Invoke);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        readonly List<Toggle> toggles = new List<Toggle>();
        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void Unregister(Toggle t) => toggles.Remove(t);
        public bool AnyTogglesOn() => toggles.Exists(t => t.isOn);
        /// <summary>Turns every other toggle of the group off (each fires its own onValueChanged).</summary>
        public void NotifyToggleOn(Toggle toggle) { foreach (var t in toggles.ToArray()) if (t != toggle) t.isOn = false; }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;

        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.Unregister(this); m_Group = value; if (value != null) { value.Register(this); if (m_IsOn && IsActive()) value.NotifyToggleOn(this); } }
        }
        void Awake() { m_Group?.Register(this); }

        /// <summary>Setting a new value fires onValueChanged; in a group, turning on turns the others off first.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.IsActive() && IsActive())
                {
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)) { m_IsOn = true; m_Group.NotifyToggleOn(this); }
                }
                // The check graphic is shown or hidden by enabling it; Unity's Toggle keeps it
                // enabled and cross-fades its alpha to 1 or 0 instead.
                if (graphic != null) graphic.enabled = m_IsOn;
                onValueChanged.Invoke(m_IsOn);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, the event data is ignored here, while Unity's Toggle only switches
            // on a left-button click.
            if (IsActive() && IsInteractable()) HostLoop.Guard(() => isOn = !isOn);
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public Text textComponent;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        /// <summary>Shows the text in textComponent; a change fires onValueChanged (ending the edit is onEndEdit's).</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (textComponent != null) textComponent.text = value;
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Content moved by drags (in the content parent's units, through Camera.main) and by inertia:
    /// after a drag the velocity decays by decelerationRate per second. Clamped/Elastic keep the content covering the view.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true, inertia = true;
        public MovementType movementType = MovementType.Elastic;
        public float decelerationRate = 0.135f;
        Vector2 _velocity, pointerStart, contentStart, prevPosition;
        bool dragging;

        public Vector2 velocity { get => _velocity; set => _velocity = value; }
        public void StopMovement() => _velocity = Vector2.zero;

        RectTransform ViewRect => viewport != null ? viewport : transform as RectTransform;
        Transform Space => content.parent != null ? content.parent : transform;

        void Bounds(out Vector2 vMin, out Vector2 vMax, out Vector2 cMin, out Vector2 cMax)
        {
            var view = ViewRect;
            var r = view.rect;
            Vector2 a = Space.InverseTransformPoint(view.TransformPoint(new Vector3(r.xMin, r.yMin, 0)));
            Vector2 b = Space.InverseTransformPoint(view.TransformPoint(new Vector3(r.xMax, r.yMax, 0)));
            vMin = new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y)); vMax = new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
            Rect c = content.rect;
            float sx = Math.Abs(content.localScale.x), sy = Math.Abs(content.localScale.y);
            Vector2 p = content.localPosition;
            cMin = p + new Vector2(c.xMin * sx, c.yMin * sy); cMax = p + new Vector2(c.xMax * sx, c.yMax * sy);
            // A content smaller than the view counts as the view's size, grown about its pivot.
            Vector2 excess = (vMax - vMin) - (cMax - cMin);
            if (excess.x > 0) { cMin.x -= excess.x * content.pivot.x; cMax.x += excess.x * (1 - content.pivot.x); }
            if (excess.y > 0) { cMin.y -= excess.y * content.pivot.y; cMax.y += excess.y * (1 - content.pivot.y); }
        }

        float Normalized(int axis)
        {
            Bounds(out var vMin, out var vMax, out var cMin, out var cMax);
            float span = (axis == 0 ? (cMax.x - cMin.x) - (vMax.x - vMin.x) : (cMax.y - cMin.y) - (vMax.y - vMin.y));
            float off = axis == 0 ? vMin.x - cMin.x : vMin.y - cMin.y;
            if (Math.Abs(span) < 1e-4f) return off > 1e-4f ? 1 : 0;
            return off / span;
        }
        void SetNormalized(int axis, float value)
        {
            Bounds(out var vMin, out var vMax, out var cMin, out var cMax);
            var p = content.localPosition;
            if (axis == 0) p.x += (vMin.x - value * ((cMax.x - cMin.x) - (vMax.x - vMin.x))) - cMin.x;
            else p.y += (vMin.y - value * ((cMax.y - cMin.y) - (vMax.y - vMin.y))) - cMin.y;
            content.localPosition = p;
        }
        /// <summary>0 = content's left/bottom edge at the view's, 1 = right/top edge at the view's.</summary>
        public float horizontalNormalizedPosition { get => Normalized(0); set => SetNormalized(0, value); }
        public float verticalNormalizedPosition { get => Normalized(1); set => SetNormalized(1, value); }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(0, value.x); SetNormalized(1, value.y); }
        }

        Vector2 PointerLocal(PointerEventData e)
        {
            // The pointer goes through Camera.main; Unity's ScrollRect converts it with the
            // event's press camera into the viewport's local space.
            var cam = Camera.main;
            Vector3 w = cam != null ? cam.ScreenToWorldPoint(e.position) : (Vector3)e.position;
            return Space.InverseTransformPoint(new Vector3(w.x, w.y, Space.position.z));
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            dragging = true;
            _velocity = Vector2.zero;
            pointerStart = PointerLocal(eventData);
            contentStart = content.localPosition;
            prevPosition = contentStart;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive()) return;
            var pos = contentStart + (PointerLocal(eventData) - pointerStart);
            if (!horizontal) pos.x = contentStart.x;
            if (!vertical) pos.y = contentStart.y;
            Move(pos, false);
        }
        public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;

        void Move(Vector2 pos, bool stopAtEdge)
        {
            var old = content.localPosition;
            content.localPosition = new Vector3(pos.x, pos.y, old.z);
            // Elastic is handled exactly like Clamped, with the content pushed straight back
            // inside the view; in Unity, Elastic lets the content overshoot the edges and springs
            // it back over time by its elasticity.
            if (movementType == MovementType.Unrestricted) return;
            Bounds(out var vMin, out var vMax, out var cMin, out var cMax);
            var p = content.localPosition;
            float dx = Clamp(cMin.x, cMax.x, vMin.x, vMax.x), dy = Clamp(cMin.y, cMax.y, vMin.y, vMax.y);
            content.localPosition = new Vector3(p.x + dx, p.y + dy, p.z);
            if (stopAtEdge) { if (dx != 0) _velocity.x = 0; if (dy != 0) _velocity.y = 0; }
        }
        static float Clamp(float cMin, float cMax, float vMin, float vMax)
        {
            if (cMin > vMin) return vMin - cMin;
            if (cMax < vMax) return vMax - cMax;
            return 0;
        }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            // Scaled game time drives the inertia here, so a time scale of 0 freezes the scroll;
            // Unity's ScrollRect uses unscaled delta time.
            float dt = Time.deltaTime;
            Vector2 pos = content.localPosition;
            if (dragging) { if (inertia) _velocity = Vector2.Lerp(_velocity, (pos - prevPosition) / dt, dt * 10); }
            else if (_velocity != Vector2.zero)
            {
                if (!inertia) _velocity = Vector2.zero;
                else
                {
                    _velocity *= (float)Math.Pow(decelerationRate, dt);
                    if (Math.Abs(_velocity.x) < 1) _velocity.x = 0;
                    if (Math.Abs(_velocity.y) < 1) _velocity.y = 0;
                    if (!horizontal) _velocity.x = 0;
                    if (!vertical) _velocity.y = 0;
                    Move(pos + _velocity * dt, true);
                }
            }
            prevPosition = content.localPosition;
        }
    }

    /// <summary>
    /// Only the colour and offset are stored; Unity's Shadow is a mesh effect that adds an offset,
    /// tinted copy of the graphic's vertices, and this stub draws nothing.
    /// </summary>
    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
    }

    /// <summary>The text effect that colours a Text's glyphs along EffectGradient.</summary>
    public class Gradient : UIBehaviour
    {
        public UnityEngine.Gradient EffectGradient = new UnityEngine.Gradient();
    }
}

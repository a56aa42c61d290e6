// Stand-in for DOTween's DOTweenAnimation component (DG.Tweening): the scene configures it through its
// public fields; it builds its tween on its own GameObject when it wakes. Its tween is not killed on
// completion, so it can be restarted (also by id through DOTween.Restart).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, Scale, Fade }

    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public DOTweenAnimationType animationType = DOTweenAnimationType.Move;
        public Vector3 endValueV3;           // the position (Move, LocalMove), Euler angles (Rotate) or scale (Scale)
        public float endValueFloat;          // the alpha of a Fade
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public bool isFrom;
        public bool isRelative;
        public bool autoPlay = true;
        public bool autoKill;
        public UnityEvent onComplete = new UnityEvent();

        [NonSerialized] public Tween tween;

        void Awake() => CreateTween();

        /// <summary>(Re)builds the tween from the fields; the scene calls it again after changing them.</summary>
        public void CreateTween()
        {
            if (tween != null && ReferenceEquals(tween.target, gameObject)) tween.Kill();   // not a copied clone's
            Transform tr = transform;
            Tweener t;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    t = TweenManager.Vector(gameObject, () => tr.position, v => tr.position = v, endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove:
                    t = TweenManager.Vector(gameObject, () => tr.localPosition, v => tr.localPosition = v, endValueV3, duration); break;
                case DOTweenAnimationType.Rotate:   // local Euler angles, each axis the short way round
                    t = TweenManager.Vector(gameObject, () => Near(tr.localEulerAngles, endValueV3), v => tr.localEulerAngles = v, endValueV3, duration); break;
                case DOTweenAnimationType.Scale:
                    t = TweenManager.Vector(gameObject, () => tr.localScale, v => tr.localScale = v, endValueV3, duration); break;
                case DOTweenAnimationType.Fade:
                    Graphic g = GetComponent<Graphic>();
                    SpriteRenderer r = GetComponent<SpriteRenderer>();
                    if (g != null) t = TweenManager.Alpha(gameObject, () => g.color, c => g.color = c, endValueFloat, duration);
                    else if (r != null) t = TweenManager.Alpha(gameObject, () => r.color, c => r.color = c, endValueFloat, duration);
                    else t = TweenManager.Float(gameObject, () => 0f, a => { }, endValueFloat, duration);
                    break;
                default:
                    t = TweenManager.Float(gameObject, () => 0f, a => { }, 0f, duration); break;
            }
            t.id = id;
            t.relative = isRelative;
            t.autoKill = autoKill;
            t.playing = autoPlay;
            t.SetDelay(delay).SetEase(easeType).OnComplete(() => onComplete?.Invoke());
            if (isFrom) t.From(isRelative);
            tween = t;
        }

        static Vector3 Near(Vector3 a, Vector3 to) => new Vector3(Near(a.x, to.x), Near(a.y, to.y), Near(a.z, to.z));
        static float Near(float a, float to)
        {
            while (a - to > 180f) a -= 360f;
            while (to - a > 180f) a += 360f;
            return a;
        }
    }
}

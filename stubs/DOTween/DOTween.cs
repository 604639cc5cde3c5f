// Replacement for DOTween (DG.Tweening): own code written from the game's calls; tweens run over game time.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only Linear and OutBounce exist here; DOTween offers many more eases.
    /// </summary>
    public enum Ease { Linear, OutBounce }
    public enum ScrambleMode { None, Numerals }

    public abstract class Tween
    {
        internal float delay, dur, time;
        internal bool begun, done, nested;
        /// <summary>
        /// A tween without SetEase gets Linear here, the first enum value, while DOTween's default
        /// ease is OutQuad.
        /// </summary>
        internal Ease ease;
        internal TweenCallback onComplete;
        internal float Length { get { return delay + dur; } }

        // t: time since this tween's slot opened (its delay included)
        internal void Goto(float t)
        {
            if (done || t < delay) return;
            if (!begun) { begun = true; Begin(); }
            float lt = t - delay, p = dur > 0 ? lt / dur : 1;
            if (p >= 1) { lt = dur; done = true; }
            Set(lt, done ? 1 : ease == Ease.OutBounce ? Bounce(p) : p);
            if (done && onComplete != null) onComplete();
        }

        internal abstract void Begin();
        internal abstract void Set(float lt, float e);

        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + .75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + .9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + .984375f;
        }
    }

    public class Tweener : Tween
    {
        System.Func<System.Action<float>> make;
        System.Action<float> set;
        internal Tweener(float d, System.Func<System.Action<float>> m) { dur = d; make = m; }
        internal override void Begin() { set = make(); }
        internal override void Set(float lt, float e) { set(e); }
    }

    public class Sequence : Tween
    {
        List<Tween> items = new List<Tween>();
        List<float> at = new List<float>();
        float last;

        Sequence Put(int i, Tween t, float pos)
        {
            t.nested = true;
            items.Insert(i, t); at.Insert(i, pos);
            dur = Mathf.Max(dur, pos + t.Length);
            return this;
        }
        public Sequence Append(Tween t) { last = dur; return Put(items.Count, t, dur); }
        public Sequence Join(Tween t) { return Put(items.Count, t, last); }
        public Sequence Prepend(Tween t)
        {
            for (int i = 0; i < at.Count; i++) at[i] += t.Length;
            dur += t.Length; last = 0;
            return Put(0, t, 0);
        }
        internal override void Begin() { }
        internal override void Set(float lt, float e)
        {
            for (int i = 0; i < items.Count; i++) items[i].Goto(e >= 1 ? float.MaxValue : lt - at[i]);
        }
    }

    class DOTweenRunner : MonoBehaviour
    {
        void Update() { DOTween.Step(Time.deltaTime); }
    }

    public static class DOTween
    {
        static List<Tween> all = new List<Tween>();
        static DOTweenRunner runner;

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static Tweener To(float d, System.Func<System.Action<float>> m) { return Add(new Tweener(d, m)); }

        static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
            {
                all.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            all.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            int n = all.Count;
            for (int i = 0; i < n; i++)
            {
                Tween t = all[i];
                if (!t.nested) { t.time += dt; t.Goto(t.time + 1e-4f); } // tolerance for summed frame times
            }
            all.RemoveAll(t => t.done || t.nested);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 L(Vector3 a, Vector3 b, float e) { return e >= 1 ? b : a + (b - a) * e; }
        static float L(float a, float b, float e) { return e >= 1 ? b : a + (b - a) * e; }

        public static Tweener DOScale(this Transform t, float v, float d) { return t.DOScale(new Vector3(v, v, v), d); }
        public static Tweener DOScale(this Transform t, Vector3 v, float d)
        {
            return DOTween.To(d, () => { Vector3 a = t.localScale; return e => t.localScale = L(a, v, e); });
        }
        public static Tweener DOMoveX(this Transform t, float v, float d)
        {
            return DOTween.To(d, () =>
            {
                float a = t.position.x;
                return e => { Vector3 p = t.position; p.x = L(a, v, e); t.position = p; };
            });
        }
        public static Tweener DOFade(this CanvasGroup g, float v, float d)
        {
            return DOTween.To(d, () => { float a = g.alpha; return e => g.alpha = L(a, v, e); });
        }
        // reveals v from its start; the rest is the old text (None) or random characters of the scramble set
        public static Tweener DOText(this Text x, string v, float d, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            return DOTween.To(d, () =>
            {
                string a = x.text ?? "", s = scrambleMode == ScrambleMode.None ? null : scrambleChars ?? "0123456789";
                return e =>
                {
                    int n = e >= 1 ? v.Length : (int)(v.Length * e);
                    StringBuilder b = new StringBuilder(v, 0, n, v.Length);
                    if (s == null) { if (a.Length > n) b.Append(a, n, a.Length - n); }
                    else for (int i = n; i < v.Length; i++) b.Append(s[Random.Range(0, s.Length)]);
                    x.text = b.ToString();
                };
            });
        }
    }
}

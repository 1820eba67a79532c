// Stand-in for DOTween (DG.Tweening): the DOTween entry point (To, ToAlpha, Sequence, KillAll),
// the getter/setter delegates, and the hidden component that advances every top-level tween by
// the scaled Time.deltaTime once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<T>();

    public delegate void DOSetter<T>(T pNewValue);

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _driver;

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(getter, setter, endValue, duration,
                (a, b, p) => (int)Math.Round(a + (b - a) * (double)p, MidpointRounding.AwayFromZero));
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, Color.LerpUnclamped);
        }

        // Tweens only the alpha; the other channels are read fresh each frame.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                float start = getter().a;
                return p =>
                {
                    Color c = getter();
                    c.a = p == 1f ? endValue : start + (endValue - start) * p;
                    setter(c);
                };
            });
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static void KillAll()
        {
            _tweens.ForEach(t => t.isKilled = true);
            _tweens.Clear();
        }

        // The end value is fixed now; the start value is read when the tween starts.
        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            return new Tweener(duration, () =>
            {
                T start = getter();
                return p => setter(p == 1f ? endValue : lerp(start, endValue, p));
            });
        }

        internal static void Add(Tween tween)
        {
            if (_driver == null)
            {
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                _driver = go.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        // Tweens made or killed by callbacks during this pass are seen from the next frame on.
        internal static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.isKilled && !t.isNested && !t.isComplete)
                {
                    t.elapsed += dt;
                    try
                    {
                        t.GotoTime(t.elapsed);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("DOTween: a tween callback threw: " + e);
                    }
                }
                if (t.isKilled || t.isNested || t.isComplete)
                {
                    _tweens.Remove(t);
                }
            }
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick();
        }
    }
}

// Stand-in for DOTween (DG.Tweening): the extension methods the game calls - tween settings
// (SetEase, SetLoops, OnComplete), control (Play, Kill), sequence building (Append, Join,
// AppendInterval) and the Transform/Material shortcuts (DOScale, DOLocalMove, DOColor, ...).
// All of them accept a null tween and then do nothing.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        // -1 loops forever; each loop restarts from the start values.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops < 0 ? -1 : System.Math.Max(1, loops);
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && t != null)
            {
                s.Insert(s.Duration, t);
            }
            return s;
        }

        // Starts with the tween added just before it, or at 0.
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && t != null)
            {
                s.Insert(s.LastStart, t);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null)
            {
                s.AddInterval(interval);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Tweens play by themselves from the next update, so this only hands the tween back.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        // Stops the tween for good without OnComplete; complete = true first jumps to the end,
        // firing OnComplete. A null or already killed tween is ignored.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.isKilled)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.isKilled = true;
            DOTween.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.localScale, x => target.localScale = x, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.localPosition, x => target.localPosition = x, endValue, duration, Vector3.LerpUnclamped);
        }

        // Only x moves; y and z keep whatever they are each frame.
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration);
        }

        // The Euler angles are tweened as a plain vector.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Make(() => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration);
        }
    }
}

// Stand-in for DOTween (DG.Tweening): the tween classes. A Tweener drives one value through
// its setter; a Sequence runs child tweens on its own timeline. Both move only forward through
// GotoTime, which handles start-up, Restart loops, the exact end value and OnComplete.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal Ease ease;
        internal int loops = 1;
        internal TweenCallback onComplete;
        internal bool isKilled;
        internal bool isNested;
        internal bool isStarted;
        internal bool isComplete;
        // Time played so far; used only for a top-level tween.
        internal float elapsed;
        private int _loop_index;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
            DOTween.Add(this);
        }

        // Length of one loop.
        internal abstract float Duration { get; }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : Duration * loops; }
        }

        // Reads the start values; runs once, when the tween first starts.
        internal abstract void Startup();

        // Shows the tween at a time within one loop (0..Duration).
        internal abstract void Apply(float time);

        // Takes the content back to the start of a loop, keeping the start values.
        internal abstract void RewindContent();

        // Back to before the first loop, for the next loop of a parent sequence.
        internal void Rewind()
        {
            if (isKilled)
            {
                return;
            }
            isComplete = false;
            _loop_index = 0;
            if (isStarted)
            {
                RewindContent();
            }
        }

        // Plays the tween up to a time counted from its start.
        internal void GotoTime(float time)
        {
            if (isKilled || isComplete)
            {
                return;
            }
            if (!isStarted)
            {
                isStarted = true;
                Startup();
            }
            float d = Duration;
            while (!isKilled && d > 0f && (loops < 0 || _loop_index < loops - 1) && time >= (_loop_index + 1) * d)
            {
                Apply(d);
                RewindContent();
                _loop_index++;
            }
            if (isKilled)
            {
                return;
            }
            bool done = loops >= 0 && (d <= 0f || time >= d * loops);
            Apply(done ? d : Math.Max(0f, Math.Min(d, time - _loop_index * d)));
            if (done && !isKilled)
            {
                isComplete = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        // Jumps to the end of the last loop (an endless tween ends with its current loop).
        internal void Complete()
        {
            if (loops < 0)
            {
                loops = _loop_index + 1;
            }
            GotoTime(FullDuration);
        }
    }

    public class Tweener : Tween
    {
        private readonly float _duration;
        // Reads the start value and returns the function that applies an eased progress
        // (exactly 1 applies the exact end value).
        private readonly Func<Action<float>> _begin;
        private Action<float> _apply;

        internal Tweener(float duration, Func<Action<float>> begin) : base(Ease.OutQuad)
        {
            _duration = Math.Max(0f, duration);
            _begin = begin;
        }

        internal override float Duration
        {
            get { return _duration; }
        }

        internal override void Startup()
        {
            try
            {
                _apply = _begin();
            }
            catch (Exception)
            {
                isKilled = true;
            }
        }

        internal override void Apply(float time)
        {
            float progress = time >= _duration ? 1f : EaseCurve.Evaluate(ease, time / _duration);
            try
            {
                _apply(progress);
            }
            catch (Exception)
            {
                // The target is gone: the tween is dropped quietly.
                isKilled = true;
            }
        }

        internal override void RewindContent()
        {
            Apply(0f);
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> _items = new List<Tween>();
        private readonly List<float> _starts = new List<float>();
        private readonly List<float> _ends = new List<float>();
        private float _duration;
        private float _last_start;

        internal Sequence() : base(Ease.Linear)
        {
        }

        internal override float Duration
        {
            get { return _duration; }
        }

        internal float LastStart
        {
            get { return _last_start; }
        }

        // Puts a tween on this timeline; from now on it plays only as part of the sequence.
        internal void Insert(float start, Tween tween)
        {
            DOTween.Remove(tween);
            tween.isNested = true;
            // An endless child would make the sequence endless; it plays its loop once instead.
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            float end = start + tween.FullDuration;
            _items.Add(tween);
            _starts.Add(start);
            _ends.Add(end);
            _last_start = start;
            _duration = Math.Max(_duration, end);
        }

        internal void AddInterval(float interval)
        {
            _duration += Math.Max(0f, interval);
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float time)
        {
            if (ease != Ease.Linear && time < _duration)
            {
                time = _duration * EaseCurve.Evaluate(ease, time / _duration);
            }
            for (int i = 0; i < _items.Count; i++)
            {
                // A child whose end is passed is sent to its own end, so it gets its exact end value.
                if (time >= _ends[i])
                {
                    _items[i].GotoTime(_items[i].FullDuration);
                }
                else if (time >= _starts[i])
                {
                    _items[i].GotoTime(time - _starts[i]);
                }
            }
        }

        internal override void RewindContent()
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                _items[i].Rewind();
            }
        }
    }
}

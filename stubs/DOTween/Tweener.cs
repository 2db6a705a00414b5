// Replacement for DOTween (DG.Tweening): one tween, moving a value from its start to its end value through a setter.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal readonly object target;
        internal bool killed;
        internal bool unscaled;
        readonly float duration;
        readonly Action begin;          // reads the start value
        readonly Action<float> apply;   // sets the value at an eased position (0 start, 1 end)
        readonly Action reverse;        // From(): the end value becomes the start and is set at once
        Action onComplete;
        Ease ease = Ease.OutQuad;
        int loops = 1;
        LoopType loopType;
        float delay, position;
        int completedLoops;
        bool started;

        internal Tweener(object target, float duration, Action begin, Action<float> apply, Action reverse)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            this.reverse = reverse;
        }

        public Tweener SetEase(Ease ease) { this.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return this; }
        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart) { this.loops = loops == 0 ? 1 : loops; this.loopType = loopType; return this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tweener OnComplete(Action action) { onComplete = action; return this; }

        public Tweener From()
        {
            if (reverse != null && !started)
            {
                started = true;
                reverse();
            }
            return this;
        }

        internal void Update(float deltaTime)
        {
            if (delay > 0)
            {
                delay -= deltaTime;
                if (delay > 0) return;
                deltaTime = -delay;
                delay = 0;
            }
            Start();
            position += deltaTime;
            while (duration <= 0 || position >= duration)
            {
                completedLoops++;
                if (duration <= 0 || (loops > 0 && completedLoops >= loops))
                {
                    Complete();
                    return;
                }
                position -= duration;
            }
            float t = position / duration;
            apply(Evaluate(loopType == LoopType.Yoyo && completedLoops % 2 == 1 ? 1 - t : t));
        }

        internal void Complete()
        {
            Start();
            killed = true;
            apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            onComplete?.Invoke();
        }

        void Start()
        {
            if (started) return;
            started = true;
            begin?.Invoke();
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.OutBack: { float s = 1.70158f, u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                case Ease.OutElastic: return t <= 0 ? 0 : Mathf.Pow(2, -10 * t) * Mathf.Sin((t - 0.075f) * (2 * Mathf.PI) / 0.3f) + 1;
                // Eases not listed here fall back to linear, unlike DOTween, which has a curve for
                // each ease.
                default: return t;
            }
        }
    }
}

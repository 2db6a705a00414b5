// Replacement for DOTween (DG.Tweening): keeps the running tweens and moves them once a frame (Engine.FrameUpdated).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        // A tween of a value read by getter and written by setter, from its value when the tween starts to endValue
        internal static Tweener To<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T), end = endValue;
            return Add(new Tweener(target, duration,
                () => start = getter(),
                t => setter(lerp(start, end, t)),
                () => { end = getter(); start = endValue; setter(endValue); }));
        }

        internal static Tweener Add(Tweener tween)
        {
            Engine.FrameUpdated -= Update;
            Engine.FrameUpdated += Update;
            tweens.Add(tween);
            return tween;
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(setter, () => startValue, x => setter(x), endValue, duration, ShortcutExtensions.Lerp);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tweener tween in tweens.ToArray())
            {
                // Only the target is matched here; DOTween's Kill also matches tweens whose id
                // equals the argument.
                if (tween.killed || tween.target != targetOrId) continue;
                count++;
                if (complete) tween.Complete();
                else tween.killed = true;
            }
            return count;
        }

        static void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tween.killed) continue;
                if (tween.target is UnityEngine.Object o && o == null) tween.killed = true;
                else tween.Update(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}

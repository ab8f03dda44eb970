// Replacement for DOTween (DG.Tweening), which no registry here serves: only the members this game
// calls, written from those calls. Tweens run linear on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear
    }

    public enum LoopType
    {
        Yoyo
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float delay;
        internal TweenCallback onComplete;
        internal bool killed, complete;
        private float elapsed;

        public bool IsPlaying()
        {
            return !killed && !complete;
        }

        public void Kill()
        {
            killed = true;
        }

        // Advances the tween by dt; true once it has ended or died.
        internal bool Step(float dt)
        {
            if (IsPlaying())
            {
                elapsed += dt;
                if (elapsed >= delay && Run(elapsed - delay) && !killed)
                {
                    complete = true;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }
            }
            return !IsPlaying();
        }

        // Plays the tween at t seconds past its delay; true at its end.
        internal abstract bool Run(float t);
    }

    public class Tweener : Tween
    {
        internal int loops = 1;
        private readonly Object target;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> set;

        // begin takes the start value when the tween starts and gives the setter of its progress.
        internal Tweener(Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override bool Run(float t)
        {
            if (target == null)
            {
                killed = true;
                return true;
            }
            if (set == null)
            {
                set = begin();
            }
            // Yoyo is the only loop type: every second loop runs back.
            int loop = Math.Min((int)(t / duration), loops - 1);
            float p = Math.Min(t / duration - loop, 1f);
            set(loop % 2 == 1 ? 1f - p : p);
            return t >= duration * loops;
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> tweens = new List<Tween>();
        private float last;

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.updater.tweens.Remove(t);
            t.delay += atPosition;
            tweens.Add(t);
            return this;
        }

        internal override bool Run(float t)
        {
            bool done = true;
            foreach (Tween tween in tweens)
            {
                done &= tween.Step(t - last);
            }
            last = t;
            return done;
        }
    }

    public static class DOTween
    {
        internal static DOTweenUpdater updater;

        public static Sequence Sequence()
        {
            return Play(new Sequence());
        }

        internal static T Play<T>(T tween) where T : Tween
        {
            if (updater == null)
            {
                updater = new GameObject("[DOTween]").AddComponent<DOTweenUpdater>();
                Object.DontDestroyOnLoad(updater);
            }
            updater.tweens.Add(tween);
            return tween;
        }

        internal static float Lerp(float from, float to, float p)
        {
            return from + (to - from) * p;
        }
    }

    // The hidden object, kept across scene loads, whose frames run the tweens.
    internal class DOTweenUpdater : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.Step(Time.deltaTime))
                {
                    tweens.Remove(t);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = new Vector3(DOTween.Lerp(from.x, endValue.x, p), DOTween.Lerp(from.y, endValue.y, p), DOTween.Lerp(from.z, endValue.z, p));
            }));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return p => target.color = new Color(DOTween.Lerp(from.r, endValue.r, p), DOTween.Lerp(from.g, endValue.g, p), DOTween.Lerp(from.b, endValue.b, p), DOTween.Lerp(from.a, endValue.a, p));
            }));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return p => target.color.a = DOTween.Lerp(from, endValue, p);
            }));
        }
    }

    public static class TweenSettingsExtensions
    {
        // Linear is the only ease the game uses, and tweens here run linear.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // The ease is ignored and every tween here runs linear, whereas DOTween applies the
            // chosen ease and defaults to OutQuad.
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static Tweener SetLoops(this Tweener t, int loops, LoopType loopType)
        {
            // The loop type is ignored and looped tweens always run yoyo. A loop count of -1 ends
            // at once here, whereas DOTween treats it as infinite loops.
            t.loops = loops;
            return t;
        }
    }
}

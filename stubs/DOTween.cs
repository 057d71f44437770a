// Stand-in for DOTween (DG.Tweening): a small working replacement written from the game's calls, not the library.
// Live tweens are stepped each frame by a hidden runner object named "[DOTween]".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal float delay;
        internal float waited;
        internal bool started;
        internal bool dead;
        internal bool inSequence;
        internal bool hasTarget;
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;

        public void Kill()
        {
            dead = true;
        }

        // Uses up dt; returns true once the tween is over (finished, killed or its target gone).
        internal bool Step(ref float dt)
        {
            if (dead) return true;
            if (hasTarget && target == null) { dead = true; return true; }
            if (waited < delay)
            {
                float need = delay - waited;
                if (dt < need) { waited += dt; dt = 0f; return false; }
                waited = delay;
                dt -= need;
            }
            if (!started) { started = true; Begin(); }
            bool finished = Advance(ref dt);
            if (dead) return true;
            if (!finished) return false;
            dead = true;
            if (onComplete != null) onComplete();
            return true;
        }

        protected virtual void Begin() { }

        protected virtual bool Advance(ref float dt)
        {
            return true;
        }
    }

    internal class ColorTween : Tween
    {
        private readonly Func<Color> getter;
        private readonly Action<Color> setter;
        private readonly Color to;
        private readonly float duration;
        private Color from;
        private float elapsed;

        public ColorTween(UnityEngine.Object target, Func<Color> getter, Action<Color> setter, Color to, float duration)
        {
            this.target = target;
            hasTarget = true;
            this.getter = getter;
            this.setter = setter;
            this.to = to;
            this.duration = duration;
        }

        protected override void Begin()
        {
            from = getter();
        }

        protected override bool Advance(ref float dt)
        {
            elapsed += dt;
            if (elapsed >= duration)
            {
                dt = elapsed - duration;
                elapsed = duration;
                setter(to);
                return true;
            }
            dt = 0f;
            // The color moves linearly. DOTween eases tweens with Ease.OutQuad by default, but
            // this stub applies no ease, so a color tween that is half done sits exactly midway.
            setter(Color.Lerp(from, to, elapsed / duration));
            return false;
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private int index;

        public Sequence Append(Tween t)
        {
            if (t == null) return this;
            t.inSequence = true;
            items.Add(t);
            return this;
        }

        protected override bool Advance(ref float dt)
        {
            while (index < items.Count)
            {
                if (!items[index].Step(ref dt)) return false;
                index++;
            }
            return true;
        }
    }

    internal class DOTweenRunner : MonoBehaviour
    {
        private static DOTweenRunner current;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static DOTweenRunner Get()
        {
            if (current == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                current = go.AddComponent<DOTweenRunner>();
            }
            return current;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            Get().tweens.Add(t);
            return t;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            Tween[] now = tweens.ToArray();
            foreach (Tween t in now)
            {
                if (t.inSequence || t.dead) continue;
                float left = dt;
                t.Step(ref left);
            }
            tweens.RemoveAll(t => t.inSequence || t.dead);
        }
    }

    public static class DOTween
    {
        public static void Init()
        {
            DOTweenRunner.Get();
        }

        public static DG.Tweening.Sequence Sequence()
        {
            return DOTweenRunner.Add(new DG.Tweening.Sequence());
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            // DOTween's DelayedCall ignores Time.timeScale by default. This one counts the scaled
            // Time.deltaTime that the runner passes to every tween, so with a timeScale of 0 it
            // never fires.
            Tween t = new Tween();
            t.delay = delay;
            t.onComplete = callback;
            return DOTweenRunner.Add(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOColor(this Material target, Color to, string property, float duration)
        {
            return DOTweenRunner.Add(new ColorTween(target, () => target.GetColor(property), c => target.SetColor(property, c), to, duration));
        }

        public static Tween DOColor(this SpriteRenderer target, Color to, float duration)
        {
            return DOTweenRunner.Add(new ColorTween(target, () => target.color, c => target.color = c, to, duration));
        }
    }
}

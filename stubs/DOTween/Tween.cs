// Plain stand-in for the DOTween tween library (DG.Tweening), not the real library: one-loop
// tweens without delay, advanced by the engine's frame step through TweenRunner.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutBack
    }

    /// <summary>
    /// One loop, no delay. When complete it calls its OnComplete callback once and is killed
    /// (auto-kill).
    /// </summary>
    public abstract class Tween
    {
        private const float BackOvershoot = 1.70158f;

        private readonly float _duration;
        private int _completedLoops;

        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;

        protected Tween(float duration)
        {
            _duration = duration;
            active = true;
            TweenRunner.Add(this);
        }

        /// <summary>False once the tween is killed, which happens when it completes.</summary>
        public bool active { get; private set; }

        /// <summary>True once it started playing: at its first update, since there is no delay.</summary>
        public bool playedOnce { get; private set; }

        /// <summary>Elapsed time within the current loop.</summary>
        public float position { get; private set; }

        public bool IsComplete()
        {
            return _completedLoops >= 1;
        }

        public int CompletedLoops()
        {
            return _completedLoops;
        }

        public void Kill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            TweenRunner.Remove(this);
        }

        internal void Update(float deltaTime)
        {
            // A destroyed target kills the tween quietly, without its callback.
            if (IsTargetDestroyed())
            {
                Kill();
                return;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                Startup();
            }

            position = Mathf.Min(position + deltaTime, _duration);
            bool done = position >= _duration;
            Apply(Evaluate(done ? 1f : position / _duration));

            if (done)
            {
                _completedLoops = 1;
                if (onComplete != null)
                {
                    onComplete();
                }
                Kill();
            }
        }

        protected abstract bool IsTargetDestroyed();

        /// <summary>Called at the first update, to read the start value.</summary>
        protected abstract void Startup();

        /// <summary>Sets the target to the eased progress (0 at the start, 1 at the end).</summary>
        protected abstract void Apply(float easedProgress);

        private float Evaluate(float t)
        {
            if (ease == Ease.InOutBack)
            {
                // Back ease in and out: overshoots below 0 near the start and above 1 near the end.
                float s = BackOvershoot * 1.525f;
                t *= 2f;
                if (t < 1f)
                {
                    return 0.5f * (t * t * ((s + 1f) * t - s));
                }
                t -= 2f;
                return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
            }
            return t;
        }
    }

    /// <summary>Tweens a Vector3 value of a target object from its value at the start to an end value.</summary>
    public class Tweener : Tween
    {
        private readonly Object _target;
        private readonly System.Func<Vector3> _getter;
        private readonly System.Action<Vector3> _setter;
        private readonly Vector3 _endValue;
        private readonly bool _snapping;
        private Vector3 _startValue;

        internal Tweener(Object target, System.Func<Vector3> getter, System.Action<Vector3> setter,
            Vector3 endValue, float duration, bool snapping) : base(duration)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _snapping = snapping;
        }

        protected override bool IsTargetDestroyed()
        {
            return _target == null;
        }

        protected override void Startup()
        {
            _startValue = _getter();
        }

        protected override void Apply(float easedProgress)
        {
            float x = _startValue.x + (_endValue.x - _startValue.x) * easedProgress;
            float y = _startValue.y + (_endValue.y - _startValue.y) * easedProgress;
            float z = _startValue.z + (_endValue.z - _startValue.z) * easedProgress;
            if (_snapping)
            {
                x = Mathf.Round(x);
                y = Mathf.Round(y);
                z = Mathf.Round(z);
            }
            _setter(new Vector3(x, y, z));
        }
    }

    public static class TweenExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v,
                endValue, duration, snapping);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

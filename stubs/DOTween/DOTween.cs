// Stand-in for DOTween (DG.Tweening): tweens, sequences and the transform shortcuts, run on the player's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two ease types exist in this stub. DOTween's Ease has many more, such as InQuad and
    /// InOutSine, and OutQuad is its default for tweens, as it is here.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
    }

    /// <summary>
    /// DOTween's LoopType also has Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd and LocalAxisAdd. Only these two modes exist in
    /// this stub.
    /// </summary>
    public enum RotateMode
    {
        // Shortest way to the end angles.
        Fast,
        // Straight to the end angles as given, turning more than 360 degrees if they say so.
        FastBeyond360,
    }

    /// <summary>
    /// DOTween's static class also has Init, Kill, Pause and other controls that this stub lacks.
    /// Here a tween stops only when it reaches its end or its target is destroyed.
    /// </summary>
    public static class DOTween
    {
        // Float steps add up with a little error: a tween this close to its end counts as ended.
        internal const float Epsilon = 0.0001f;

        static readonly List<Tween> s_tweens = new List<Tween>();
        static DOTweenComponent s_driver;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        internal static void Add(Tween t)
        {
            if (s_driver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_driver = go.AddComponent<DOTweenComponent>();
            }
            s_tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            s_tweens.Remove(t);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            // Callbacks may create or end tweens while this runs.
            foreach (Tween t in s_tweens.ToArray())
            {
                if (!s_tweens.Contains(t)) continue;
                t.Advance(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        // The driver goes only when the whole player is reset: its tweens go with it.
        internal static void Clear(DOTweenComponent driver)
        {
            if (!ReferenceEquals(driver, s_driver)) return;
            s_tweens.Clear();
            s_driver = null;
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        void OnDestroy()
        {
            DOTween.Clear(this);
        }
    }

    public abstract class Tween
    {
        internal Ease ease;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;
        internal float elapsed;

        internal abstract float Duration { get; }

        // Puts the tween at a position (0 .. Duration) of one loop, easing already applied.
        internal abstract void Goto(float position);

        // A tween whose target has been destroyed stops.
        internal virtual bool TargetDestroyed { get { return false; } }

        internal float FullDuration { get { return loops < 0 ? Duration : Duration * loops; } }

        internal void Advance(float deltaTime)
        {
            if (TargetDestroyed)
            {
                DOTween.Remove(this);
                return;
            }
            elapsed += deltaTime;
            float duration = Duration;
            if (duration <= 0f || (loops >= 0 && elapsed >= duration * Math.Max(loops, 1) - DOTween.Epsilon))
            {
                bool backAtStart = loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0;
                Goto(backAtStart ? 0f : duration);
                DOTween.Remove(this);
                if (onComplete != null) onComplete();
                return;
            }
            int loop = (int)(elapsed / duration);
            float position = elapsed - loop * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) position = duration - position;
            GotoEased(position);
        }

        internal void GotoEased(float position)
        {
            float duration = Duration;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(position / duration);
            if (ease == Ease.OutQuad) t = -t * (t - 2f);
            Goto(t * duration);
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
            ease = Ease.OutQuad;
        }
    }

    // Tweens one value of a target between the value it has when the tween starts and an end value.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly UnityEngine.Object _target;
        readonly Func<T> _getter;
        readonly Action<T> _setter;
        readonly Func<T, T, float, T> _lerp;
        readonly Func<T, T, T> _endFromStart;
        readonly T _endValue;
        readonly float _duration;
        bool _started;
        T _from;
        T _to;

        internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> endFromStart = null)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _duration = duration;
            _lerp = lerp;
            _endFromStart = endFromStart;
        }

        internal override float Duration { get { return _duration; } }

        internal override bool TargetDestroyed { get { return _target == null; } }

        internal override void Goto(float position)
        {
            if (_target == null) return;
            if (!_started)
            {
                _started = true;
                _from = _getter();
                _to = _endFromStart != null ? _endFromStart(_from, _endValue) : _endValue;
            }
            if (position >= _duration - DOTween.Epsilon) _setter(_to);
            else _setter(_lerp(_from, _to, position / _duration));
        }
    }

    /// <summary>
    /// Sequences in this stub take only Append, AppendInterval and PrependInterval. DOTween's
    /// sequences also have Join, Insert, Prepend and AppendCallback.
    /// </summary>
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float at;
            public Tween tween;
        }

        readonly List<Item> _items = new List<Item>();
        float _duration;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float Duration { get { return _duration; } }

        internal void AppendTween(Tween t)
        {
            // A tween in a sequence is played by the sequence only.
            DOTween.Remove(t);
            _items.Add(new Item { at = _duration, tween = t });
            _duration += t.FullDuration;
        }

        internal void AppendDelay(float interval)
        {
            _duration += interval;
        }

        internal void PrependDelay(float interval)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                Item item = _items[i];
                item.at += interval;
                _items[i] = item;
            }
            _duration += interval;
        }

        internal override void Goto(float position)
        {
            foreach (Item item in _items)
            {
                if (position < item.at) continue;
                Tween t = item.tween;
                float local = position - item.at;
                if (local >= t.FullDuration - DOTween.Epsilon) local = t.FullDuration;
                bool wasRunning = t.elapsed < t.FullDuration - DOTween.Epsilon;
                t.elapsed = local;
                if (t.TargetDestroyed) continue;
                float length = t.Duration;
                if (length <= 0f)
                {
                    t.Goto(0f);
                }
                else
                {
                    int loop = Math.Min((int)(local / length), Math.Max(t.loops, 1) - 1);
                    float p = local - loop * length;
                    if (t.loopType == LoopType.Yoyo && loop % 2 == 1) p = length - p;
                    t.GotoEased(p);
                }
                if (wasRunning && local >= t.FullDuration - DOTween.Epsilon && t.onComplete != null) t.onComplete();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // loops -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // true: runs on unscaled time.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AppendTween(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AppendDelay(interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s.PrependDelay(interval);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Start(new ValueTweener<Vector3>(target, () => target.position, v => target.position = v,
                endValue, duration, LerpVector));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Start(new ValueTweener<float>(target, () => target.position.x,
                x => target.position = new Vector3(x, target.position.y, target.position.z),
                endValue, duration, LerpFloat));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Start(new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = v,
                endValue, duration, LerpVector));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Start(new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                endValue, duration, LerpVector));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Start(new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v,
                endValue, duration, LerpVector, mode == RotateMode.Fast ? ShortestEnd : null));
        }

        /// <summary>
        /// Unlike DOTween's DOLocalRotate, this takes no RotateMode argument. It always turns the
        /// short way, as RotateMode.Fast would.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Start(new ValueTweener<Vector3>(target, () => target.localEulerAngles, v => target.localEulerAngles = v,
                endValue, duration, LerpVector, ShortestEnd));
        }

        static Tweener Start(Tweener t)
        {
            DOTween.Add(t);
            return t;
        }

        static float LerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        static Vector3 LerpVector(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        // The end angles reached from the start angles the short way round, axis by axis.
        static Vector3 ShortestEnd(Vector3 from, Vector3 to)
        {
            return new Vector3(from.x + AngleDelta(from.x, to.x), from.y + AngleDelta(from.y, to.y), from.z + AngleDelta(from.z, to.z));
        }

        static float AngleDelta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}

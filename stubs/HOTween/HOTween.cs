// Stand-in for HOTween (Holoville.HOTween): property tweens by name and sequences, run on the player's frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// HOTween's EaseType has many more values than these two. EaseOutQuad is also its default, as
    /// TweenParms sets here.
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseOutQuad,
    }

    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }

    public interface IHOTweenComponent
    {
    }

    /// <summary>
    /// HOTween's static class also has Init, From, Kill, Pause and other controls that this stub
    /// lacks.
    /// </summary>
    public static class HOTween
    {
        // Float steps add up with a little error: a tween this close to its end counts as ended.
        internal const float Epsilon = 0.0001f;

        static readonly List<ABSTweenComponent> s_running = new List<ABSTweenComponent>();
        static HOTweenComponent s_driver;

        // Starts at once: tweens the properties named in p_parms from the values they have on the first step.
        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            Tweener t = new Tweener(p_target, p_duration, p_parms);
            Add(t);
            t.isPaused = false;
            return t;
        }

        internal static void Add(ABSTweenComponent t)
        {
            if (s_driver == null)
            {
                GameObject go = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_driver = go.AddComponent<HOTweenComponent>();
            }
            s_running.Add(t);
        }

        internal static void Remove(ABSTweenComponent t)
        {
            s_running.Remove(t);
        }

        internal static void Update(float deltaTime)
        {
            // Callbacks may create or end tweens while this runs.
            foreach (ABSTweenComponent t in s_running.ToArray())
            {
                if (!s_running.Contains(t) || t.isPaused) continue;
                t.elapsed += deltaTime;
                bool done = t.elapsed >= t.Duration - Epsilon;
                t.Goto(done ? t.Duration : t.elapsed);
                if (done || t.TargetDestroyed) s_running.Remove(t);
            }
        }

        // The driver goes only when the whole player is reset: its tweens go with it.
        internal static void Clear(HOTweenComponent driver)
        {
            if (!ReferenceEquals(driver, s_driver)) return;
            s_running.Clear();
            s_driver = null;
        }
    }

    internal sealed class HOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            HOTween.Update(Time.deltaTime);
        }

        void OnDestroy()
        {
            HOTween.Clear(this);
        }
    }

    public sealed class SequenceParms
    {
    }

    /// <summary>
    /// This stub's TweenParms carries only properties, ease and OnComplete. HOTween's also sets
    /// loops, delay, update type and further callbacks.
    /// </summary>
    public sealed class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType easeType = EaseType.EaseOutQuad;
        internal TweenDelegate.TweenCallback onComplete;

        public TweenParms Prop(string p_propName, object p_endValObj)
        {
            props.Add(new KeyValuePair<string, object>(p_propName, p_endValObj));
            return this;
        }

        public TweenParms Ease(EaseType p_easeType)
        {
            easeType = p_easeType;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
        {
            onComplete = p_function;
            return this;
        }
    }

    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal bool isPaused = true;
        internal float elapsed;
        internal TweenDelegate.TweenCallback onComplete;
        bool _completed;

        internal abstract float Duration { get; }

        internal virtual bool TargetDestroyed { get { return false; } }

        // Puts the tween at a time (0 .. Duration); reaching the end the first time completes it.
        internal void Goto(float time)
        {
            if (TargetDestroyed) return;
            Apply(time);
            if (!_completed && time >= Duration - HOTween.Epsilon)
            {
                _completed = true;
                if (onComplete != null) onComplete();
            }
        }

        internal abstract void Apply(float time);

        public void Play()
        {
            isPaused = false;
        }
    }

    public class Tweener : ABSTweenComponent
    {
        sealed class Property
        {
            public MemberInfo member;
            public object endValue;
            public object startValue;
        }

        readonly object _target;
        readonly float _duration;
        readonly EaseType _easeType;
        readonly List<Property> _properties = new List<Property>();
        bool _started;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            _target = target;
            _duration = duration;
            _easeType = parms.easeType;
            onComplete = parms.onComplete;
            Type type = target.GetType();
            foreach (KeyValuePair<string, object> prop in parms.props)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                MemberInfo member = (MemberInfo)type.GetProperty(prop.Key, flags) ?? type.GetField(prop.Key, flags);
                if (member == null)
                {
                    throw new ArgumentException("HOTween: " + type.Name + " has no property or field named " + prop.Key);
                }
                _properties.Add(new Property { member = member, endValue = prop.Value });
            }
        }

        internal override float Duration { get { return _duration; } }

        internal override bool TargetDestroyed
        {
            get { return _target is UnityEngine.Object o && o == null; }
        }

        internal override void Apply(float time)
        {
            if (!_started)
            {
                _started = true;
                foreach (Property p in _properties) p.startValue = GetValue(p.member);
            }
            float t = time >= _duration - HOTween.Epsilon ? 1f : Mathf.Clamp01(time / _duration);
            if (_easeType == EaseType.EaseOutQuad) t = -t * (t - 2f);
            foreach (Property p in _properties)
            {
                SetValue(p.member, Lerp(p.startValue, p.endValue, t));
            }
        }

        /// <summary>
        /// Only Vector3 and values that Convert.ToSingle accepts are interpolated here, and the
        /// result is always a Vector3 or a boxed float. HOTween uses a plug-in per value type, such
        /// as colours and quaternions.
        /// </summary>
        static object Lerp(object from, object to, float t)
        {
            if (from is Vector3 a)
            {
                Vector3 b = (Vector3)to;
                return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            }
            float x = Convert.ToSingle(from);
            float y = Convert.ToSingle(to);
            return x + (y - x) * t;
        }

        object GetValue(MemberInfo member)
        {
            PropertyInfo property = member as PropertyInfo;
            return property != null ? property.GetValue(_target) : ((FieldInfo)member).GetValue(_target);
        }

        void SetValue(MemberInfo member, object value)
        {
            PropertyInfo property = member as PropertyInfo;
            if (property != null) property.SetValue(_target, value);
            else ((FieldInfo)member).SetValue(_target, value);
        }
    }

    // Plays its tweens one after another; waits for Play().
    public class Sequence : ABSTweenComponent
    {
        readonly List<KeyValuePair<float, ABSTweenComponent>> _items = new List<KeyValuePair<float, ABSTweenComponent>>();
        float _duration;

        public Sequence(SequenceParms p_parms)
        {
            HOTween.Add(this);
        }

        internal override float Duration { get { return _duration; } }

        // Returns the sequence's new length.
        public float Append(IHOTweenComponent p_twMember)
        {
            ABSTweenComponent member = (ABSTweenComponent)p_twMember;
            // A tween in a sequence is played by the sequence only.
            HOTween.Remove(member);
            _items.Add(new KeyValuePair<float, ABSTweenComponent>(_duration, member));
            _duration += member.Duration;
            return _duration;
        }

        internal override void Apply(float time)
        {
            foreach (KeyValuePair<float, ABSTweenComponent> item in _items)
            {
                if (time < item.Key) continue;
                item.Value.Goto(Math.Min(time - item.Key, item.Value.Duration));
            }
        }
    }
}

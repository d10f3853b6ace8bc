// Stand-in for the Unity engine (UnityEngine core): coroutines, yield instructions and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;

        public bool isDone { get { return m_isDone; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, Routine, Operation, Custom }

        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal Wait m_wait;
        internal int m_yieldFrame;
        internal double m_until;
        internal object m_waitOn;

        internal Coroutine()
        {
        }
    }

    internal static class Scheduler
    {
        sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public bool cancelled;
        }

        const double Epsilon = 1e-6;

        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.ComputeActive())
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_owner = owner;
            co.m_routine = routine;
            co.m_methodName = methodName;
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine until it waits for something or ends.
        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_done) return;
                if (!more)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                    {
                        Finish(co);
                        ResumeWaiters(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                co.m_yieldFrame = Player.s_frame;
                co.m_waitOn = y;
                if (y is CustomYieldInstruction)
                {
                    co.m_wait = Coroutine.Wait.Custom;
                    return;
                }
                if (y is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                {
                    co.m_wait = Coroutine.Wait.Seconds;
                    co.m_until = Player.s_now + w.m_Seconds;
                    return;
                }
                if (y is Coroutine other)
                {
                    co.m_wait = Coroutine.Wait.Routine;
                    return;
                }
                if (y is AsyncOperation)
                {
                    co.m_wait = Coroutine.Wait.Operation;
                    return;
                }
                // WaitForEndOfFrame lands here along with null and any other value, so it resumes
                // on the next frame, while Unity resumes it at the end of the same frame.
                co.m_wait = Coroutine.Wait.NextFrame;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_wait)
            {
                case Coroutine.Wait.NextFrame:
                    return Player.s_frame > co.m_yieldFrame;
                case Coroutine.Wait.Seconds:
                    return Player.s_frame > co.m_yieldFrame && Player.s_now >= co.m_until - Epsilon;
                case Coroutine.Wait.Routine:
                    return ((Coroutine)co.m_waitOn).m_done;
                case Coroutine.Wait.Operation:
                    return ((AsyncOperation)co.m_waitOn).isDone;
                case Coroutine.Wait.Custom:
                    return Player.s_frame > co.m_yieldFrame && !((CustomYieldInstruction)co.m_waitOn).keepWaiting;
                default:
                    return false;
            }
        }

        // Coroutines that yielded the one that just ended go on at once.
        static void ResumeWaiters(Coroutine ended)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co.m_done && co.m_wait == Coroutine.Wait.Routine && ReferenceEquals(co.m_waitOn, ended)) Advance(co);
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            co.m_waitOn = null;
            Lifecycle.RemoveRef(s_coroutines, co);
        }

        // The frame's coroutine and Invoke step: resumes what is due, in start order.
        internal static void Step()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (Ready(co)) Advance(co);
            }
            foreach (PendingInvoke inv in s_invokes.ToArray())
            {
                if (inv.cancelled || Player.s_now < inv.due - Epsilon) continue;
                inv.cancelled = true;
                s_invokes.Remove(inv);
                if (!Object.IsAlive(inv.owner)) continue;
                MethodInfo m = Lifecycle.FindMethod(inv.owner.GetType(), inv.methodName, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.methodName + " couldn't be called.");
                    continue;
                }
                Lifecycle.Call(inv.owner, m);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (ReferenceEquals(co.m_owner, owner) && co.m_routine == routine) Finish(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (ReferenceEquals(co.m_owner, owner) && co.m_methodName != null && co.m_methodName == methodName) Finish(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (ReferenceEquals(co.m_owner, owner)) Finish(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            PendingInvoke inv = new PendingInvoke();
            inv.owner = owner;
            inv.methodName = methodName;
            inv.due = Player.s_now + time;
            s_invokes.Add(inv);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (PendingInvoke inv in s_invokes.ToArray())
            {
                if (ReferenceEquals(inv.owner, owner) && (methodName == null || inv.methodName == methodName))
                {
                    inv.cancelled = true;
                    s_invokes.Remove(inv);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine co in s_coroutines) co.m_done = true;
            s_coroutines.Clear();
            s_invokes.Clear();
        }
    }
}

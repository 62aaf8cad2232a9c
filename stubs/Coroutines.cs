// Stand-in for the game engine: coroutines and their yield instructions. Not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    // The instructions hold no timing state: the coroutine keeps the clock of its wait.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        object wait;
        float resumeAt;
        int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            stack.Push(root);
        }

        // Runs the routine to its next yield.
        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Object.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(true); return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                wait = current;
                yieldFrame = EngineHost.FrameCount;
                Requeue();
                if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (current is Coroutine c) { if (c.done) wait = null; else c.waiters.Add(this); }
                return;
            }
        }

        // A finished routine resumes the routines that yielded it; a stopped one does not.
        internal void Stop(bool finished = false)
        {
            if (done) return;
            done = true;
            all.Remove(this);
            owner.coroutines.Remove(this);
            if (finished) foreach (var w in waiters) if (!w.done) w.Step();
        }

        // Behind every routine that yielded or was passed over before it.
        void Requeue()
        {
            all.Remove(this);
            all.Add(this);
        }

        int Phase => wait is WaitForFixedUpdate ? 1 : wait is WaitForEndOfFrame ? 2 : 0;

        bool Ready()
        {
            if (yieldFrame >= EngineHost.FrameCount) return false;
            if (wait == null) return true;
            if (wait is WaitForSeconds) return Time.time >= resumeAt;
            if (wait is WaitUntil u)
            {
                try { return u.predicate(); }
                catch (Exception e) { Object.LogException(e); Stop(); return false; }
            }
            return !(wait is Coroutine);
        }

        // phase 0: after Update; 1: after each fixed step; 2: end of frame. Routines resume in the
        // order in which they last yielded; one still waiting goes back in line.
        internal static void Resume(int phase)
        {
            foreach (var co in all.ToArray())
            {
                if (co.done || co.Phase != phase) continue;
                if (phase != 0 || co.Ready()) co.Step();
                else if (!co.done) co.Requeue();
            }
        }
    }
}

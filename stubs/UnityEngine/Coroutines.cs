// Stand-in for the game engine's coroutines and yield instructions. Written for this project; not
// the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Other }
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal bool done;
        internal Wait wait;
        internal float resumeAt;
        internal long stamp;
        internal Coroutine other;
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> all = new List<Coroutine>();
        internal static long fixedSteps;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            all.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in owner.coroutines) co.done = true;
            owner.coroutines.Clear();
        }

        internal static void Clear()
        {
            foreach (var co in all) co.done = true;
            all.Clear();
        }

        // Runs the coroutine until its next yield.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    World.Exception(ex, co.owner, "coroutine");
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine c && c.done) continue;
                co.stamp = y is WaitForFixedUpdate ? fixedSteps : Time.frameCount;
                switch (y)
                {
                    case WaitForSeconds w: co.wait = Coroutine.Wait.Seconds; co.resumeAt = Time.time + w.seconds; break;
                    case WaitForFixedUpdate _: co.wait = Coroutine.Wait.Fixed; break;
                    case WaitForEndOfFrame _: co.wait = Coroutine.Wait.EndOfFrame; break;
                    case Coroutine c2: co.wait = Coroutine.Wait.Other; co.other = c2; break;
                    default: co.wait = Coroutine.Wait.Frame; break;
                }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var co in all.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (due(co)) Advance(co);
            }
            all.RemoveAll(c => c.done);
        }

        internal static void AfterFixedStep()
        {
            long step = fixedSteps;
            Resume(co => co.wait == Coroutine.Wait.Fixed && co.stamp <= step);
        }

        internal static void AfterUpdate()
        {
            int frame = Time.frameCount;
            Resume(co => co.stamp < frame && (co.wait == Coroutine.Wait.Frame
                || co.wait == Coroutine.Wait.Seconds && Time.time >= co.resumeAt - 1e-6f
                || co.wait == Coroutine.Wait.Other && co.other.done));
        }

        /// <summary>
        /// Host.Frame runs this before the OnGUI broadcast, whereas the engine resumes
        /// WaitForEndOfFrame after OnGUI.
        /// </summary>
        internal static void EndOfFrame()
        {
            var waiting = all.Where(c => c.wait == Coroutine.Wait.EndOfFrame && !c.done).ToHashSet();
            Resume(co => waiting.Contains(co));
        }
    }
}

// Stand-in for Unity's coroutines, Invoke and time: simulated time with a fixed frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitingFor;
        internal float resumeAt;
        internal int readyFrame;
        internal bool finished;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * timeScale;
            time += deltaTime;
            realtimeSinceStartup += step;
        }
    }

    internal static class Scheduler
    {
        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float rate;
            public bool cancelled;
        }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static bool endOfFramePhase;

        internal static void Clear() { running.Clear(); invocations.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.finished = true; return; }
            }
            catch (Exception e)
            {
                Engine.Report(e);
                c.finished = true;
                return;
            }
            object y = c.routine.Current;
            c.waitingFor = y;
            c.readyFrame = Time.frameCount + 1;
            if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            if (y is WaitForEndOfFrame && !endOfFramePhase) c.readyFrame = Time.frameCount;
        }

        static bool Ready(Coroutine c, bool endPhase)
        {
            object y = c.waitingFor;
            if (Time.frameCount < c.readyFrame) return false;
            if (y is WaitForEndOfFrame) return endPhase;
            if (endPhase) return false;
            if (y is WaitForSeconds) return Time.time >= c.resumeAt;
            if (y is WWW www) { www.Finish(); return true; }
            if (y is AsyncOperation op) return op.isDone;
            if (y is Coroutine other) return other.finished;
            return true;
        }

        internal static void RunCoroutines(bool endPhase)
        {
            endOfFramePhase = endPhase;
            foreach (Coroutine c in running.ToList())
            {
                if (c.finished || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.finished = true; continue; }
                if (Ready(c, endPhase)) Step(c);
            }
            running.RemoveAll(c => c.finished);
            endOfFramePhase = false;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in running)
                if (c.owner == owner && match(c)) c.finished = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invocations.Add(new Invocation { owner = owner, method = method, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in invocations)
                if (i.owner == owner && (method == null || i.method == method)) i.cancelled = true;
        }

        internal static void RunInvokes()
        {
            foreach (Invocation i in invocations.OrderBy(i => i.time).ToList())
            {
                if (i.cancelled || i.owner.destroyed) { i.cancelled = true; continue; }
                if (i.time > Time.time) continue;
                if (i.rate > 0f) i.time += i.rate; else i.cancelled = true;
                MethodInfo m = Messages.Find(i.owner.GetType(), i.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Messages.Call(i.owner, m, new object[0]);
            }
            invocations.RemoveAll(i => i.cancelled);
        }
    }
}

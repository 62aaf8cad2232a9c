// Stand-in for the game engine: the frame loop and time, driven by the host. Not the engine itself.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static int FrameCount { get; private set; }

        // One frame: pending Starts, fixed steps (FixedUpdate, physics, WaitForFixedUpdate), Update,
        // coroutines, LateUpdate, end-of-frame coroutines, then destroys and a pending level load.
        public static void Frame()
        {
            FrameCount++;
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunStarts();
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Coroutine.Resume(1);
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            Coroutine.Resume(0);
            Broadcast("LateUpdate");
            Coroutine.Resume(2);
            var due = Object.pendingDestroys.FindAll(p => p.time <= Time.time);
            Object.pendingDestroys.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due) p.obj.DestroyNow(true);
            SceneManager.LoadPending();
        }

        public static void Reset()
        {
            DestroyAll(false);
            Object.pendingDestroys.Clear();
            Coroutine.all.Clear();
            SceneManager.Clear();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Input.Reset();
            FrameCount = 0;
        }

        internal static void DestroyAll(bool messages)
        {
            foreach (var g in GameObject.all.ToArray()) if (g.transform.parent == null) g.DestroyNow(messages);
            foreach (var g in GameObject.all.ToArray()) g.DestroyNow(messages);
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (var g in GameObject.all)
                if (g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is Behaviour b) list.Add(b);
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Object.Call(b, message);
        }

        static void RunStarts()
        {
            foreach (var b in Behaviours()) RunStart(b);
        }

        internal static void RunStart(Behaviour b)
        {
            if (b.started || b.destroyed || !b.awoken || !b.isActiveAndEnabled) return;
            b.started = true;
            Object.Call(b, "Start");
        }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        internal static double now, fixedNow;
        static float frameDelta, frameUnscaled;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => inFixedStep ? fixedDeltaTime / timeScale : frameUnscaled;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float time => (float)(inFixedStep ? fixedNow : now);
        public static float fixedTime => (float)fixedNow;

        internal static void BeginFrame()
        {
            // Every frame lasts exactly 1/60 unscaled second, so with fixedDeltaTime 0.02 five
            // fixed steps run per six frames; Unity measures real elapsed time instead.
            frameUnscaled = 1f / 60;
            frameDelta = frameUnscaled * timeScale;
            now += frameDelta;
        }

        internal static void Reset()
        {
            inFixedStep = false;
            now = fixedNow = 0;
            frameDelta = frameUnscaled = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
        }
    }
}

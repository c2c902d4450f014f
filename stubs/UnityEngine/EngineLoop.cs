// Stand-in for the engine's player loop. The example and the tests drive it: each Frame runs the
// fixed steps (FixedUpdate and physics), Start, Update, tweens, coroutines and animations, then
// the destroys of that frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        static float _fixedTime;

        public static void Frame()
        {
            Time.frameCount++;
            var actions = nextFrame.ToList();
            nextFrame.Clear();
            foreach (var a in actions) a();

            Time.deltaTime = Time.fixedDeltaTime;
            _fixedTime += FrameTime * Time.timeScale;
            // Time.time keeps the frame's value through these fixed steps, while Unity gives the
            // fixed-step time inside FixedUpdate.
            while (_fixedTime >= Time.fixedDeltaTime)
            {
                _fixedTime -= Time.fixedDeltaTime;
                // Only behaviours started in an earlier frame get FixedUpdate, so a new one misses
                // the fixed steps of its first frame. Unity calls Start before the first
                // FixedUpdate.
                foreach (var mb in Live()) if (mb.started) mb.Call("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }

            Time.deltaTime = FrameTime * Time.timeScale;
            foreach (var mb in Live())
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                mb.Call("Start");
            }
            foreach (var mb in Live()) if (mb.started) mb.Call("Update");
            LeanTween.Update(Time.deltaTime);
            foreach (var c in coroutines.ToList()) if (coroutines.Contains(c)) c.Step();
            foreach (var a in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Animation>()).ToList())
                if (a.enabled) a.Tick(Time.deltaTime);
            Input.EndFrame();
            DestroyPending();
            Time.time += Time.deltaTime;
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Frame();
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (var mb in behaviours.ToList())
                if (mb && mb.isActiveAndEnabled) yield return mb;
        }

        /// <summary>The app going to the background (true) and coming back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (var mb in Live()) mb.Call("OnApplicationPause", new object[] { paused });
        }

        public static void Quit()
        {
            foreach (var mb in Live()) mb.Call("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void DestroyPending()
        {
            var list = toDestroy.ToList();
            toDestroy.Clear();
            foreach (var o in list) DestroyNow(o);
        }

        static void DestroyNow(Object o)
        {
            var go = o as GameObject ?? (o as Component)?.gameObject;
            if (go == null || go.destroyed) return;
            foreach (var part in go.Hierarchy().ToList())
            {
                foreach (var c in part.components.ToList())
                {
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.awoken && mb.isActiveAndEnabled) mb.Call("OnDisable");
                        if (mb.awoken) mb.Call("OnDestroy");
                        behaviours.Remove(mb);
                        coroutines.RemoveAll(r => r.owner == mb);
                    }
                    c.destroyed = true;
                }
                part.destroyed = true;
                objects.Remove(part);
            }
            go.transform.SetParentQuiet(null, false);
        }

        /// <summary>Ends the scene as a restart of the program would: every object goes, time, input
        /// and the stand-ins' state start over, and the saved prefs are read again.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            nextFrame.Clear();
            _fixedTime = 0;
            Time.Reset();
            Input.SetTouch(false);
            Input.EndFrame();
            Screen.orientation = ScreenOrientation.Portrait;
            PlayerPrefs.Load();
            LeanTween.Reset();
            AudioController.Reset();
            Everyplay.Reset();
            Social.Active = null;
            Analytics.Analytics.Events.Clear();
            GooglePlayGames.PlayGamesPlatform.Scores.Clear();
            GooglePlayGames.PlayGamesPlatform.Progress.Clear();
            SelriniaPromotions.SelriniaPromo.Started = false;
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0;
            time = 0;
            frameCount = 0;
        }
    }
}

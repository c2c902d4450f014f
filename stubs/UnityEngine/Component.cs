// Stand-in for the engine's Component, Behaviour and MonoBehaviour: the lifecycle messages found by
// name whatever their access (Awake, OnEnable, Start, Update, FixedUpdate, OnDisable, OnDestroy)
// and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public bool CompareTag(string value) => gameObject.CompareTag(value);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        [NonSerialized] internal bool awoken;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) OnEnabled(); else OnDisabled();
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject && gameObject.activeInHierarchy;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                OnAwake();
            }
            if (_enabled && gameObject.activeInHierarchy) OnEnabled();
        }

        internal void Deactivate()
        {
            if (awoken && _enabled) OnDisabled();
        }

        internal virtual void OnAwake() { }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        [NonSerialized] internal bool started;

        internal override void OnAwake() => Call("Awake");
        internal override void OnEnabled() => Call("OnEnable");

        internal override void OnDisabled()
        {
            Call("OnDisable");
            // Disabling through enabled = false also stops this behaviour's coroutines here. In
            // Unity, coroutines keep running on a disabled script and stop only when its object is
            // deactivated or the script is destroyed.
            EngineLoop.coroutines.RemoveAll(c => c.owner == this);
        }

        internal static MethodInfo Find(Type type, string name)
        {
            lock (Methods)
            {
                if (Methods.TryGetValue((type, name), out var found)) return found;
                for (var t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { found = m; break; }
                }
                Methods[(type, name)] = found;
                return found;
            }
        }

        /// <summary>Calls a message by name; returns what it returns, or null when there is none.</summary>
        internal object Call(string name, object[] args = null)
        {
            var m = Find(GetType(), name);
            if (m == null) return null;
            var parameters = m.GetParameters();
            if (parameters.Length == 0) args = null;
            else if (args == null || args.Length == 0) args = new[] { parameters[0].HasDefaultValue ? parameters[0].DefaultValue : null };
            try
            {
                return m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName), methodName);

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = this, routine = routine, methodName = methodName };
            // A disabled behaviour on an active object is refused here too. Unity refuses only
            // when the object is inactive, and it runs coroutines started on a disabled script.
            if (!isActiveAndEnabled)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return c;
            }
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName) =>
            EngineLoop.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}

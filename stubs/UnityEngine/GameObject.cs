// Stand-in for the engine's GameObject: components, tags, activation with the engine's Awake,
// OnEnable and OnDisable order, and SendMessage by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool live;
        bool _wasActive;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true)
        {
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        internal GameObject(string name, bool rect, bool isLive)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            EngineLoop.objects.Add(this);
            if (isLive) Live();
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
        }

        /// <summary>Puts a built object into play: wakes what is active in its hierarchy.</summary>
        internal void Live()
        {
            foreach (var go in Hierarchy()) go.live = true;
            RefreshActive();
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            for (int i = 0; i < transform.childCount; i++)
                foreach (var go in transform.GetChild(i).gameObject.Hierarchy())
                    yield return go;
        }

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy =>
            !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            RefreshActive();
        }

        /// <summary>Calls Awake, OnEnable or OnDisable on each part of the hierarchy whose state changed.</summary>
        internal void RefreshActive()
        {
            if (!live || destroyed) return;
            bool now = activeInHierarchy;
            if (now != _wasActive)
            {
                _wasActive = now;
                foreach (var c in components.ToList())
                {
                    if (!(c is Behaviour b)) continue;
                    if (now) b.Activate();
                    else b.Deactivate();
                }
            }
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.RefreshActive();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (live && activeInHierarchy && c is Behaviour b) b.Activate();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Hierarchy().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();

        public bool CompareTag(string value) => tag == value;

        /// <summary>Calls the method of that name on every component of this object that has one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component has does nothing here, while Unity by default logs an
            // error that the message had no receiver.
            foreach (var c in components.ToList())
                if (c is MonoBehaviour mb) mb.Call(methodName, value == null ? null : new[] { value });
        }
    }
}

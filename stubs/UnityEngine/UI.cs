// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// texts, images and toggles keep their values; a toggle's change calls the handlers saved with
// it; the event system keeps the selected object. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public float fillAmount { get; set; } = 1f;
        public Sprite sprite { get; set; }
    }

    public class Toggle : MonoBehaviour
    {
        bool _isOn = true;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting a new value calls the handlers, as the engine's toggle does.</summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }
    }
}

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    /// <summary>Handlers saved with the scene: a target and a method name, called with the value.</summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        public List<PersistentCall> calls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName) =>
            calls.Add(new PersistentCall { target = target, methodName = methodName });

        public void Invoke(T0 arg)
        {
            foreach (var call in calls.ToArray())
                if (call.target is MonoBehaviour mb && mb) mb.Call(call.methodName, new object[] { arg });
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() => current = this;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

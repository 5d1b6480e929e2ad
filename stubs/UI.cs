// Stand-in for Unity's UI (nothing is drawn here): Graphic, Text, Image, CanvasGroup, UnityEvent
// and EventSystem, keeping the state src/ sets and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : MaskableGraphic { }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Listeners added in code; a copy made by Instantiate starts with none.</summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        /// <summary>Calls the listeners in the order they were added.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        private static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        [NonSerialized] private GameObject _selected;

        static EventSystem() { Engine.Resetting += () => enabledSystems.Clear(); }

        /// <summary>The most recently enabled EventSystem that is still enabled.</summary>
        public static EventSystem current { get { return enabledSystems.LastOrDefault(); } }

        public GameObject currentSelectedGameObject { get { return _selected; } }

        public void SetSelectedGameObject(GameObject selected) { _selected = selected; }

        private void OnEnable()
        {
            enabledSystems.Remove(this);
            enabledSystems.Add(this);
        }

        private void OnDisable() { enabledSystems.Remove(this); }
    }
}

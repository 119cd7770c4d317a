// Stand-in for the Unity engine: UnityEngine.UI (Text, Image, Button), UnityEngine.Events
// (UnityEvent) and UnityEngine.EventSystems (drag handlers and pointer data).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// These UI types only hold data: nothing draws or receives pointer input, and Text sizes come
    /// from character and line counts instead of font measurement as in Unity.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        private List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }

        /// <summary>
        /// A listener whose target is mapped to a copy is bound to that copy.
        /// </summary>
        internal UnityEvent CloneWith(Func<object, object> map)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy._listeners = _listeners.ConvertAll(listener => listener.Target == null ? listener : (UnityAction)listener.Method.CreateDelegate(typeof(UnityAction), map(listener.Target)));
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;

        /// <summary>
        /// Estimated at 24 units a character and 30 a line.
        /// </summary>
        public float preferredWidth => (text ?? "").Length * 24;

        public float preferredHeight => (text ?? "").Split('\n').Length * 30;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override void Relink(Component source, Func<object, object> map)
        {
            onClick = (ButtonClickedEvent)((Button)source).onClick.CloneWith(map);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

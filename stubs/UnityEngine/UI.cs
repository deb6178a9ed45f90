// Stand-in for the game engine's UI (UnityEngine.UI), event system (UnityEngine.EventSystems) and
// events (UnityEngine.Events): graphics with a colour, images, texts, buttons that call their
// listeners when clicked, and the pointer handler interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Each call is kept with its argument, as the inspector keeps them, so that a copied object's
    // calls go to the copies of their targets.
    public class UnityEvent
    {
        readonly List<KeyValuePair<Delegate, object>> m_Calls = new List<KeyValuePair<Delegate, object>>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(new KeyValuePair<Delegate, object>(call, null));
        }

        public void AddListener<T>(UnityAction<T> call, T argument)
        {
            m_Calls.Add(new KeyValuePair<Delegate, object>(call, argument));
        }

        public void Invoke()
        {
            foreach (KeyValuePair<Delegate, object> kv in m_Calls.ToArray())
                kv.Key.DynamicInvoke(kv.Key.Method.GetParameters().Length == 0 ? null : new object[] { kv.Value });
        }

        internal UnityEvent Copy(Dictionary<object, object> map)
        {
            UnityEvent e = new UnityEvent();
            foreach (KeyValuePair<Delegate, object> kv in m_Calls)
            {
                object target;
                Delegate d = kv.Key;
                if (d.Target != null && map.TryGetValue(d.Target, out target))
                    d = Delegate.CreateDelegate(d.GetType(), target, d.Method);
                e.m_Calls.Add(new KeyValuePair<Delegate, object>(d, kv.Value));
            }
            return e;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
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

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// This stub ignores eventData and clicks on any press; Unity's Button also returns early
        /// unless the left button was pressed.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled && interactable && gameObject.activeInHierarchy)
                onClick.Invoke();
        }
    }
}

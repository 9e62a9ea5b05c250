// Stand-in for Unity UI (Text, Image, RawImage, Button, Slider) and UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        // Wired while a scene is built: Unity's persistent listeners, the only ones Instantiate copies.
        readonly List<UnityAction> kept = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
            if (Engine.Building) kept.Add(call);
        }
        public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c == call); kept.RemoveAll(c => c == call); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                try { call(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // A copy for an instantiated tree: listeners on components of the tree call the copies.
        internal UnityEvent Retarget(Dictionary<Object, Object> map)
        {
            UnityEvent e = new UnityEvent();
            foreach (UnityAction c in kept)
                e.AddKept(c.Target is Object o && map.TryGetValue(o, out Object copy)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), copy, c.Method)
                    : c);
            return e;
        }

        void AddKept(UnityAction call) { calls.Add(call); kept.Add(call); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize()
        {
            if (sprite != null) ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field: unlike Unity's Slider, the value is not clamped to a range and no change
        /// event fires.
        /// </summary>
        public float value;
    }
}

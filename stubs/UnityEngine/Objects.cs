// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours
// and the searches over them. Destroyed objects compare equal to null, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId;
        internal static readonly List<Object> Live = new List<Object>();
        private readonly int _instanceId = ++_nextInstanceId;
        private bool _destroyed;

        public Object()
        {
            Live.Add(this);
        }

        public string name { get; set; } = "";

        public int GetInstanceID()
        {
            return _instanceId;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Live.OfType<T>().Where(x => x is Component).ToArray();
        }

        /// <summary>
        /// This stub destroys at once, while Unity's Object.Destroy waits until after the current
        /// update loop, so here the object compares equal to null right after the call.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject gameObject)
            {
                foreach (var part in gameObject.Components.ToArray()) Destroy(part);
            }
            else if (obj is Behaviour behaviour)
            {
                if (behaviour.enabled) EngineLoop.Call(behaviour, "OnDisable");
                EngineLoop.Call(behaviour, "OnDestroy");
            }
            if (obj is Component component) component.gameObject.Components.Remove(component);
            obj._destroyed = true;
            Live.Remove(obj);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a._destroyed;
            bool bNull = ReferenceEquals(b, null) || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && _destroyed;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
        }

        public Transform transform { get; } = new Transform();

        /// <summary>Creates the component on this object and calls its Awake, as the engine does.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { name = name };
            component.gameObject = this;
            Components.Add(component);
            // Only Awake is called; Unity also calls OnEnable right after it, and Start before the
            // first Update, and this stub never sends either.
            EngineLoop.Call(component, "Awake");
            return component;
        }
    }

    public sealed class Transform
    {
        public Vector3 position { get; set; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        /// <summary>Turning a live behaviour off calls its OnDisable.</summary>
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                // Turning a behaviour back on sends no OnEnable here, unlike Unity.
                if (!value && this != null) EngineLoop.Call(this, "OnDisable");
            }
        }

        public bool isActiveAndEnabled => _enabled && this != null;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.Live.OfType<T>().ToArray();
        }
    }

    public static class Time
    {
        public static float unscaledTime { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return Down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return Held.Contains(key);
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>
    /// Runs the engine's frames for the host: time, key presses, Update, then OnGUI once for each
    /// queued event and once for Repaint. Not part of the engine's own surface.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly List<Event> Queued = new List<Event>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>What the last Repaint drew: each text with its screen rect and colour.</summary>
        public static readonly List<DrawnText> Drawn = new List<DrawnText>();

        /// <summary>Destroys every object and clears input, cursor and GUI state; time goes on.</summary>
        public static void Reset()
        {
            foreach (var obj in Object.Live.ToArray()) Object.Destroy(obj);
            Queued.Clear();
            Drawn.Clear();
            Input.Held.Clear();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            GUI.Reset();
        }

        public static void Queue(Event e)
        {
            Queued.Add(e);
        }

        /// <summary>Presses the key for the next frame with the modifiers held.</summary>
        public static void PressKey(KeyCode key, params KeyCode[] held)
        {
            Input.Down.Add(key);
            Input.Held.UnionWith(held);
            Input.Held.Add(key);
            Queue(new Event
            {
                type = EventType.KeyDown,
                keyCode = key,
                control = held.Contains(KeyCode.LeftControl) || held.Contains(KeyCode.RightControl),
                shift = held.Contains(KeyCode.LeftShift) || held.Contains(KeyCode.RightShift),
                alt = held.Contains(KeyCode.LeftAlt) || held.Contains(KeyCode.RightAlt)
            });
        }

        public static void RunFrame(float seconds)
        {
            Time.unscaledTime += seconds;
            var behaviours = Object.Live.OfType<MonoBehaviour>().ToArray();
            foreach (var behaviour in behaviours) if (behaviour.isActiveAndEnabled) Call(behaviour, "Update");
            var events = Queued.ToArray();
            Queued.Clear();
            Drawn.Clear();
            // Unity also sends a Layout event to OnGUI before each of these; this loop sends none,
            // so OnGUI code sees only the queued events and Repaint.
            foreach (var e in events.Append(new Event { type = EventType.Repaint }))
            {
                foreach (var behaviour in behaviours)
                {
                    if (!behaviour.isActiveAndEnabled) continue;
                    Event.current = e;
                    GUI.BeginEvent();
                    Call(behaviour, "OnGUI");
                }
            }
            Event.current = null;
            Input.Down.Clear();
            Input.Held.Clear();
        }

        internal static void Call(Object target, string message)
        {
            var key = (target.GetType(), message);
            if (!Messages.TryGetValue(key, out var method))
            {
                method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                Messages[key] = method;
            }
            method?.Invoke(target, null);
        }
    }

    public sealed class DrawnText
    {
        public string Text;
        public Rect ScreenRect;
        public Color Color;

        public override string ToString()
        {
            return "\"" + Text + "\" at " + ScreenRect + " #" + ColorUtility.ToHtmlStringRGBA(Color);
        }
    }
}

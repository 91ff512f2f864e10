// Stand-in for the Unity engine, not the engine: written from what the game's scripts call, so that
// they build and run on a machine without Unity. Engine is the host's side: it loads levels and runs
// frames, as Unity's player loop would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's calls: load a level and run frames.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// The objects of the scene, in the order they were made.
        /// </summary>
        internal static readonly List<GameObject> _objects = new List<GameObject>();

        /// <summary>
        /// The objects to destroy at the end of the frame.
        /// </summary>
        internal static readonly List<GameObject> _doomed = new List<GameObject>();

        /// <summary>
        /// While above zero, wake-ups wait, as while Unity loads a scene.
        /// </summary>
        internal static int _hold;

        /// <summary>
        /// The level to load at the end of the frame, or -1.
        /// </summary>
        internal static int _pendingLevel = -1;

        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static float _fixedTime;

        /// <summary>
        /// Destroys every object, builds the level from <see cref="Application.Levels"/> and wakes it.
        /// </summary>
        public static void Load(int level)
        {
            _pendingLevel = -1;
            _doomed.AddRange(_objects.Where(o => o.transform.parent == null));
            DestroyDoomed();
            Physics2D.Reset();
            _hold++;
            Application.Levels[level]();
            _hold--;
            Application.loadedLevel = level;
            foreach (var root in _objects.Where(o => o.transform.parent == null && o.activeInHierarchy).ToArray())
            {
                Wake(root);
            }
        }

        /// <summary>
        /// Runs one frame of the given length: fixed steps, Start, Update, coroutines, LateUpdate,
        /// destroys and a pending level load.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            float delta = seconds * Time.timeScale;
            Time.time += delta;
            Time.deltaTime = delta;
            _fixedTime += delta;
            RunStarts();
            Time.deltaTime = Physics2D.Step;
            while (_fixedTime >= Physics2D.Step - 1e-6f)
            {
                _fixedTime -= Physics2D.Step;
                Broadcast("FixedUpdate");
                Physics2D.Simulate();
            }
            Time.deltaTime = delta;
            RunStarts();
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            DestroyDoomed();
            Input.EndFrame();
            if (_pendingLevel >= 0)
            {
                Load(_pendingLevel);
            }
        }

        /// <summary>
        /// The started, enabled behaviours of active objects, in the order they were made.
        /// </summary>
        private static IEnumerable<MonoBehaviour> Live(bool started)
        {
            foreach (var gameObject in _objects.ToArray())
            {
                foreach (var behaviour in gameObject._components.OfType<MonoBehaviour>().ToArray())
                {
                    if (behaviour._started == started && behaviour.enabled && gameObject.activeInHierarchy && behaviour._awoken)
                    {
                        yield return behaviour;
                    }
                }
            }
        }

        private static void RunStarts()
        {
            foreach (var behaviour in Live(false))
            {
                behaviour._started = true;
                Send(behaviour, "Start", null);
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var behaviour in Live(true))
            {
                Send(behaviour, message, null);
            }
        }

        private static void RunCoroutines()
        {
            foreach (var gameObject in _objects.ToArray())
            {
                foreach (var behaviour in gameObject._components.OfType<MonoBehaviour>().ToArray())
                {
                    foreach (var coroutine in behaviour._coroutines.ToArray())
                    {
                        if (behaviour._coroutines.Contains(coroutine) && coroutine._frame < Time.frameCount && coroutine._until <= Time.time)
                        {
                            Advance(behaviour, coroutine);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs a coroutine up to its next yield and notes what it waits for.
        /// </summary>
        internal static void Advance(MonoBehaviour owner, Coroutine coroutine)
        {
            coroutine._frame = Time.frameCount;
            if (!coroutine._routine.MoveNext())
            {
                owner._coroutines.Remove(coroutine);
                return;
            }
            var wait = coroutine._routine.Current as WaitForSeconds;
            coroutine._until = wait == null ? 0 : Time.time + wait._seconds;
        }

        /// <summary>
        /// Calls a method by name, private ones included, with the value if it takes one.
        /// </summary>
        internal static void Send(MonoBehaviour target, string message, object value)
        {
            var type = target.GetType();
            if (!_methods.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                _methods[(type, message)] = method;
            }
            var arguments = method?.GetParameters().Length == 1 ? new[] { value } : null;
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>
        /// Calls Awake, the first time, and OnEnable on a behaviour of an active object.
        /// </summary>
        internal static void WakeComponent(MonoBehaviour behaviour)
        {
            if (!behaviour._awoken)
            {
                behaviour._awoken = true;
                Send(behaviour, "Awake", null);
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Send(behaviour, "OnEnable", null);
            }
        }

        /// <summary>
        /// Wakes an object that has become active, and its active children.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (_hold > 0)
            {
                return;
            }
            foreach (var behaviour in gameObject._components.OfType<MonoBehaviour>().ToArray())
            {
                WakeComponent(behaviour);
            }
            foreach (var child in gameObject.transform._children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Wake(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Sends OnDisable through an object that has become inactive, and stops its coroutines.
        /// </summary>
        internal static void Sleep(GameObject gameObject)
        {
            foreach (var behaviour in gameObject._components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour._coroutines.Clear();
                if (behaviour._awoken && behaviour.enabled)
                {
                    Send(behaviour, "OnDisable", null);
                }
            }
            foreach (var child in gameObject.transform._children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Sleep(child.gameObject);
                }
            }
        }

        private static void DestroyDoomed()
        {
            while (_doomed.Count > 0)
            {
                var gameObject = _doomed[0];
                _doomed.RemoveAt(0);
                Kill(gameObject, gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Destroys an object and its children: OnDisable, OnDestroy, then it equals null.
        /// </summary>
        private static void Kill(GameObject gameObject, bool active)
        {
            if (gameObject._destroyed)
            {
                return;
            }
            foreach (var behaviour in gameObject._components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour._coroutines.Clear();
                if (active && behaviour._awoken && behaviour.enabled)
                {
                    Send(behaviour, "OnDisable", null);
                }
                if (behaviour._awoken)
                {
                    Send(behaviour, "OnDestroy", null);
                }
            }
            foreach (var child in gameObject.transform._children.ToArray())
            {
                Kill(child.gameObject, active && child.gameObject.activeSelf);
            }
            gameObject.transform.SetParent(null);
            gameObject._destroyed = true;
            gameObject._components.ForEach(c => c._destroyed = true);
            _objects.Remove(gameObject);
        }

        /// <summary>
        /// Copies an object, its components (field by field) and its children, without waking them.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { layer = original.layer, _activeSelf = original._activeSelf };
            var from = (RectTransform)original.transform;
            var to = (RectTransform)copy.transform;
            to.SetParent(parent);
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.rotation = from.rotation;
            to.sizeDelta = from.sizeDelta;
            foreach (var component in original._components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                for (var t = component.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(clone, field.GetValue(component));
                    }
                }
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)clone).enabled = behaviour.enabled;
                }
                copy.Attach(clone);
            }
            foreach (var child in original.transform._children)
            {
                Copy(child.gameObject, to);
            }
            return copy;
        }
    }

    /// <summary>
    /// Frame times.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// The scaled length of this frame; in FixedUpdate, of the fixed step.
        /// </summary>
        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        /// <summary>
        /// The scaled time since the program started.
        /// </summary>
        public static float time { get; internal set; }

        public static float timeScale { get; set; } = 1;

        internal static int frameCount;
    }

    public enum KeyCode
    {
        LeftShift,
        Mouse0,
        Mouse1,
    }

    /// <summary>
    /// Input as the host sets it.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _lastKeys = new HashSet<KeyCode>();

        /// <summary>
        /// Sets an axis, such as "Horizontal", until it is set again.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        /// <summary>
        /// Holds or releases a key.
        /// </summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                _keys.Add(key);
            }
            else
            {
                _keys.Remove(key);
            }
        }

        public static float GetAxis(string axisName)
        {
            return _axes.TryGetValue(axisName, out var value) ? value : 0;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static bool GetKey(KeyCode key)
        {
            return _keys.Contains(key);
        }

        /// <summary>
        /// True in the frame in which the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return _keys.Contains(key) && !_lastKeys.Contains(key);
        }

        internal static void EndFrame()
        {
            _lastKeys = new HashSet<KeyCode>(_keys);
        }
    }

    /// <summary>
    /// The window's cursor.
    /// </summary>
    public static class Screen
    {
        public static bool lockCursor { get; set; }

        public static bool showCursor { get; set; } = true;
    }

    /// <summary>
    /// The running program and its levels.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// The host's levels: each builds its objects.
        /// </summary>
        public static readonly List<Action> Levels = new List<Action>();

        public static bool isEditor
        {
            get { return false; }
        }

        public static int loadedLevel { get; internal set; }

        /// <summary>
        /// Loads a level at the end of the frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Engine._pendingLevel = index;
        }
    }

    /// <summary>
    /// Assets by name, as the host registers them.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>
        /// Serves an asset under a name; a game object leaves the scene and becomes a prefab.
        /// </summary>
        public static void Register(string name, Object asset)
        {
            _assets[name] = asset;
            if (asset is GameObject prefab)
            {
                foreach (var part in prefab.GetComponentsInChildren<Transform>())
                {
                    part.gameObject._asset = true;
                    Engine._objects.Remove(part.gameObject);
                }
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            return _assets.TryGetValue(path, out var asset) ? asset as T : null;
        }
    }
}

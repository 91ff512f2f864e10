// Stand-in for the Unity engine, not the engine: written from what the game's scripts call, so that
// they build and run on a machine without Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A part of a game object.
    /// </summary>
    public class Component : Object
    {
        /// <summary>
        /// The object that holds the component.
        /// </summary>
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public Rigidbody2D rigidbody2D
        {
            get { return GetComponent<Rigidbody2D>(); }
        }

        public Collider2D collider2D
        {
            get { return GetComponent<Collider2D>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return _gameObject.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            _gameObject.SendMessage(methodName, options);
        }
    }

    /// <summary>
    /// A component that can be switched on and off.
    /// </summary>
    public class Behaviour : Component
    {
        /// <summary>
        /// The backing field for <see cref="enabled"/>.
        /// </summary>
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    if (this is MonoBehaviour behaviour && behaviour._awoken && gameObject.activeInHierarchy)
                    {
                        Engine.Send(behaviour, value ? "OnEnable" : "OnDisable", null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A script: the engine calls its messages by name and runs its coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// True once Awake has been called.
        /// </summary>
        internal bool _awoken;

        /// <summary>
        /// True once Start has been called.
        /// </summary>
        internal bool _started;

        /// <summary>
        /// The running coroutines.
        /// </summary>
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        /// <summary>
        /// Writes a line to the standard output.
        /// </summary>
        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Runs the routine at once up to its first yield, then on later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            _coroutines.Add(coroutine);
            Engine.Advance(this, coroutine);
            return coroutine;
        }
    }

    /// <summary>
    /// A running routine and what it waits for.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly IEnumerator _routine;

        /// <summary>
        /// The frame of the last step; the next step comes on a later frame.
        /// </summary>
        internal int _frame;

        /// <summary>
        /// The scaled time before which the routine sleeps.
        /// </summary>
        internal float _until;

        internal Coroutine(IEnumerator routine)
        {
            _routine = routine;
        }
    }

    /// <summary>
    /// Suspends a coroutine for a number of seconds of scaled time.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}

// Stand-in for the Unity engine, not the engine: written from what the game's scripts call, so that
// they build and run on a machine without Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A thing in the scene: a transform, its components and its children.
    /// </summary>
    public class GameObject : Object
    {
        /// <summary>
        /// The components, the transform first.
        /// </summary>
        internal readonly List<Component> _components = new List<Component>();

        /// <summary>
        /// True if the object is an asset outside the scene, such as a prefab.
        /// </summary>
        internal bool _asset;

        /// <summary>
        /// The backing field for <see cref="activeSelf"/>.
        /// </summary>
        internal bool _activeSelf = true;

        /// <summary>
        /// The layer; colliders meet only on the same layer.
        /// </summary>
        public int layer;

        /// <summary>
        /// Creates an active object at the root of the scene.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            Attach(new RectTransform());
            Engine._objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return !_destroyed && !_asset && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Finds an active object by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine._objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy)
            {
                if (value)
                {
                    Engine.Wake(this);
                }
                else
                {
                    Engine.Sleep(this);
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy && Engine._hold == 0)
            {
                Engine.WakeComponent(behaviour);
            }
            return component;
        }

        /// <summary>
        /// Adds a component without waking it.
        /// </summary>
        internal void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public Component[] GetComponents(Type type)
        {
            return _components.Where(type.IsInstanceOfType).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Gets the components of this object and its active descendants, self first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject node, List<T> found)
        {
            if (node.activeInHierarchy)
            {
                found.AddRange(node._components.OfType<T>());
                foreach (var child in node.transform._children.ToArray())
                {
                    Collect(child.gameObject, found);
                }
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// Calls the named method, private ones included, on every MonoBehaviour of the object.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var behaviour in _components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(behaviour, methodName, value);
            }
        }
    }
}

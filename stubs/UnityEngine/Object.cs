// Stand-in for the Unity engine, not the engine: written from what the game's scripts call, so that
// they build and run on a machine without Unity.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The base of everything the engine holds; a destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        /// <summary>
        /// True once the engine has destroyed the object.
        /// </summary>
        internal bool _destroyed;

        /// <summary>
        /// Gets or sets the object's name.
        /// </summary>
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other is null && _destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Destroys a game object and its children at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject && !gameObject._destroyed)
            {
                Engine._doomed.Add(gameObject);
            }
        }

        /// <summary>
        /// Copies a game object with its children and components into the scene and wakes the copy.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Engine._hold++;
            var copy = Engine.Copy((GameObject)original, null);
            Engine._hold--;
            Engine.Wake(copy);
            return copy;
        }
    }

    /// <summary>
    /// Whether a message must find a receiver; this stand-in delivers it either way.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    /// <summary>
    /// Marks a string field as several lines long in the editor.
    /// </summary>
    public class MultilineAttribute : Attribute
    {
        public MultilineAttribute(int lines)
        {
        }
    }
}

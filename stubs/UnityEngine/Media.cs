// Stand-in for the Unity engine, not the engine: written from what the game's scripts call, so that
// they build and run on a machine without Unity. Art is named blank placeholders; sound and
// particles are flags, and the clips played are recorded for the host to show.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A blank picture with a name.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// A silent sound with a name.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
    }

    /// <summary>
    /// A blank texture; textures filter bilinearly until told otherwise.
    /// </summary>
    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Material : Object
    {
        public Texture mainTexture = new Texture();
    }

    /// <summary>
    /// A font with a name, drawn from its material's texture.
    /// </summary>
    public class Font : Object
    {
        public Material material = new Material();

        public Font(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Plays sound: here a flag, and a record of the clips played at a point.
    /// </summary>
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// The names of the clips played at a point, in order, until the host clears the list.
        /// </summary>
        public static readonly List<string> Played = new List<string>();

        public bool isPlaying;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Played.Add(clip.name);
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Particles: here a flag.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// The alpha of a UI object and its children.
    /// </summary>
    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

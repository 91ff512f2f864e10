// Stand-in for the Unity engine, not the engine: written from what the game's scripts call, so that
// they build and run on a machine without Unity. Nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// Something drawn on the UI, tinted by its colour.
    /// </summary>
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>
    /// Lays its children out in a grid; here, only holds them.
    /// </summary>
    public class GridLayoutGroup : Behaviour
    {
    }
}

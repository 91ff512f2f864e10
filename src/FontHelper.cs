using UnityEngine;

/// <summary>
/// Performs texture filtering setup for fonts being used.
/// </summary>
public class FontHelper : MonoBehaviour
{
    /// <summary>
    /// The fonts to set up.
    /// </summary>
    public Font[] Fonts;

    private void Awake()
    {
        foreach (var font in Fonts)
        {
            // Point filtering keeps the glyphs of the font textures sharp instead of blurring
            // them.
            font.material.mainTexture.filterMode = FilterMode.Point;
        }
    }
}

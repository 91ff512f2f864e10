using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A black sheet that covers the screen and fades off to unveil it.
/// </summary>
public class Shade : MonoBehaviour
{
    public float ClearSpeed;

    private Image _shade;

    private void Start()
    {
        _shade = GetComponent<Image>();
        // Starts fully opaque each time the scene loads, then fades by ClearSpeed alpha per
        // second.
        _shade.color = Color.black;
    }

    private void Update()
    {
        if (_shade.color.a > 0.0f)
        {
            Color newColor = _shade.color;
            newColor.a = Mathf.Max(0.0f, newColor.a - Time.deltaTime * ClearSpeed);
            _shade.color = newColor;
        }
    }
}

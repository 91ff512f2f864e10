using UnityEngine;

/// <summary>
/// Updates a file entity's caption transform.
/// </summary>
public class FileCaption : MonoBehaviour
{
    /// <summary>
    /// The distance beyond which the caption fades.
    /// </summary>
    public const float FadeEdgeDistance = 25;

    /// <summary>
    /// The original target, used to determine the fade alpha.
    /// </summary>
    private Transform _originalTarget;

    /// <summary>
    /// The original offset relative to <see cref="_originalTarget"/>.
    /// </summary>
    private Vector3 _originalOffset;

    private void Start()
    {
        // The caption must begin as a child of its file, because the file and offset are captured
        // before reparenting.
        _originalTarget = transform.parent;
        _originalOffset = transform.position - transform.parent.position;

        Reparent();
    }

    /// <summary>
    /// Reparents to background layer.
    /// </summary>
    public void Reparent()
    {
        // Requires the file's grandparent to hold a "background" child, where captions draw
        // beneath the file layer.
        transform.SetParent(_originalTarget.parent.parent.FindChild("background"));
    }

    private void LateUpdate()
    {
        // Follow transform
        transform.position = _originalTarget.position + _originalOffset;
        // Resets scale each frame so the caption never takes on scaling from its new parent.
        transform.localScale = Vector3.one;
    }
}

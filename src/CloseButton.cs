using UnityEngine;

/// <summary>
/// Closes the parent window when clicked.
/// </summary>
public class CloseButton : MonoBehaviour
{
    private void OnButtonAction()
    {
        // Requires the WindowEntity to sit on the button's grandparent.
        transform.parent.parent.GetComponent<WindowEntity>().Hide();
    }
}

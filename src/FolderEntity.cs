using UnityEngine;

/// <summary>
/// Shows a window from where it stands.
/// </summary>
public class FolderEntity : MonoBehaviour
{
    /// <summary>
    /// Called when double-clicked.
    /// </summary>
    private void OnDoubleClick()
    {
        // The window is found under "windows" by a child name equal to the folder's name; if none
        // exists, the call throws.
        var window = GameObject.Find("windows").transform.FindChild(name).GetComponent<WindowEntity>();
        // A window that is already open is neither reopened nor moved.
        if (!window.gameObject.activeSelf)
        {
            window.gameObject.SetActive(true);
            window.Show(transform.position);
        }
    }
}

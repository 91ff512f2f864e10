using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A file that holds an image.
/// </summary>
public class PictureFileEntity : MonoBehaviour
{
    public Sprite Picture;

    private void OnDoubleClick()
    {
        // If the window isn't opened already, launch it.
        WindowEntity newWindow = GameObject.Find("windows").transform.FindChild("pic_viewer").GetComponent<WindowEntity>();
        if (!newWindow.gameObject.activeSelf)
        {
            newWindow.gameObject.SetActive(true);
            // The window title is built from the file's caption text.
            newWindow.Title.text = GetComponent<FileEntity>().Caption.text + " - Picpad";
            newWindow.transform.FindChild("background").FindChild("picture").GetComponent<Image>().sprite = Picture;
            newWindow.Show(transform.position);
        }
    }
}

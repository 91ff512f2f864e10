/*
 * Opens a file on double click. For any object not named "love", it activates the "text_editor"
 * window, titles it from the caption and fills it with Text. For "love", it opens "love_editor"
 * and shrinks this file away over 0.2 s before destroying it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A file that holds text.
/// </summary>
public class TextFileEntity : MonoBehaviour
{
    public const float DisappearSpeed = 5.0f;

    [Multiline(5)]
    public string Text;

    private void OnDoubleClick()
    {
        // If the window isn't opened already, launch it.
        if (name != "love")
        {
            WindowEntity newWindow = GameObject.Find("windows").transform.FindChild("text_editor").GetComponent<WindowEntity>();
            // An editor that is already active keeps its current title and contents.
            if (!newWindow.gameObject.activeSelf)
            {
                newWindow.gameObject.SetActive(true);
                newWindow.Title.text = GetComponent<FileEntity>().Caption.text + " - Textpad";
                newWindow.transform.FindChild("background").FindChild("text").GetComponent<Text>().text = Text;
                newWindow.Show(transform.position);
            }
        }
        // Show the level window.
        else
        {
            WindowEntity newWindow = GameObject.Find("windows").transform.FindChild("love_editor").GetComponent<WindowEntity>();
            if (!newWindow.gameObject.activeSelf)
            {
                newWindow.gameObject.SetActive(true);
                newWindow.Show(transform.position);
            }
            StartCoroutine(DisappearAsync());
        }
    }

    private IEnumerator DisappearAsync()
    {
        float progress = 0.0f;
        while (progress < 1.0f)
        {
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, progress);
            // Unscaled time lets the shrink finish even while Time.timeScale is zero.
            progress += Time.unscaledDeltaTime * DisappearSpeed;
            yield return null;
        }
        Destroy(gameObject);
    }
}

/*
 * Runs a tutorial from Start. After one second it asks for WASD movement and waits until each of
 * the four directions has been seen. It then activates the assigned CursorEntity and waits until
 * the cursor's static instance reports IsAcquired. Finally it shows a last hint for five seconds
 * and hides the bubble. ShowHint and HideHint are also reachable through the static Instance,
 * which Awake sets.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows tutorial hints in a speech bubble.
/// </summary>
public class HintIcon : MonoBehaviour
{
    public Image Bubble;
    public Text BubbleText;
    public AudioClip HintSound;
    /// <summary>
    /// Shares its name with the CursorEntity type, so the type's static Instance is reached with
    /// global:: in ShowHintsAsync.
    /// </summary>
    public CursorEntity CursorEntity;
    public AudioClip AppearSound;

    private static HintIcon _instance;

    public static HintIcon Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        StartCoroutine(ShowHintsAsync());
    }

    public void ShowHint(string hint)
    {
        if (HintSound != null)
        {
            AudioSource.PlayClipAtPoint(HintSound, Vector3.zero);
        }
        
        Bubble.gameObject.SetActive(true);
        BubbleText.text = hint;
    }

    public void HideHint()
    {
        Bubble.gameObject.SetActive(false);
    }

    private IEnumerator ShowHintsAsync()
    {
        yield return new WaitForSeconds(1.0f);

        ShowHint("Use W, A, S, D to move.");
        bool movedUp = false;
        bool movedDown = false;
        bool movedRight = false;
        bool movedLeft = false;
        // Movement must equal an exact axis vector to count; the four may come in any order and on
        // different frames.
        while (!movedUp || !movedDown || !movedRight || !movedLeft)
        {
            if (Controls.Movement == Vector2.up)
            {
                movedUp = true;
            }
            if (Controls.Movement == -Vector2.up)
            {
                movedDown = true;
            }
            if (Controls.Movement == Vector2.right)
            {
                movedRight = true;
            }
            if (Controls.Movement == -Vector2.right)
            {
                movedLeft = true;
            }
            yield return null;
        }

        ShowHint("It's dangerous to go alone! Take this. ^^");
        if (AppearSound != null)
        {
            AudioSource.PlayClipAtPoint(AppearSound, Vector3.zero);
        }
        CursorEntity.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.0f);
        // Polled every frame, starting one second after the cursor is activated.
        while (!global::CursorEntity.Instance.IsAcquired)
        {
            yield return null;
        }

        ShowHint("Use your mouse to control it. Good luck!");
        yield return new WaitForSeconds(5.0f);
        HideHint();
        yield return null;
    }
}

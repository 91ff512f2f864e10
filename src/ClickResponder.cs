using UnityEngine;

/// <summary>
/// A simple behavior which responds to any primary click events as if they occured on its collider.
/// </summary>
public class ClickResponder : MonoBehaviour
{
    public AudioClip ClickSound;

    private void OnPrimaryClick()
    {
        if (ClickSound != null)
        {
            // Any object holding this component makes the click sound when it receives
            // OnPrimaryClick.
            AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero);
        }
    }
}

/*
 * Treats the collider's enabled state as whether the fire burns, and keeps the flame particles,
 * looping audio and toggle sound in step with it through OnEnable and OnToggle.
 */
using System.Collections;
using UnityEngine;

public class Fire : MonoBehaviour, ITogglable
{
    public AudioClip ToggleSound;

    private void OnEnable()
    {
        if (collider2D.enabled)
        {
            GetComponentInChildren<ParticleSystem>().Play();
            StartCoroutine(InitialToggleAsync());
        }
        else
        {
            GetComponentInChildren<ParticleSystem>().Stop();
        }
    }

    private IEnumerator InitialToggleAsync()
    {
        // The particles start at once, but the audio and toggle sound start 0.1 seconds after a
        // lit fire is enabled.
        yield return new WaitForSeconds(0.1f);

        audio.Play();
        if (ToggleSound != null)
        {
            AudioSource.PlayClipAtPoint(ToggleSound, Vector3.zero);
        }
    }

    public void OnToggle(bool value)
    {
        // The toggle sound plays only when the state changes, so repeated calls with the same
        // value stay silent.
        if (value != collider2D.enabled && ToggleSound != null)
        {
            AudioSource.PlayClipAtPoint(ToggleSound, Vector3.zero);
        }
        
        collider2D.enabled = value;
        if (value)
        {
            if (gameObject.activeInHierarchy && audio.enabled) { audio.Play(); }
            transform.FindChild("flames").GetComponent<ParticleSystem>().Play();
        }
        else
        {
            if (gameObject.activeInHierarchy && audio.enabled) { audio.Stop(); }
            transform.FindChild("flames").GetComponent<ParticleSystem>().Stop();
        }
    }
}

/*
 * Acts as a checkbox or radio button. Awake reads the initial state from the checkmark's scale,
 * and Update animates that scale toward 1 or 0 over ActionCooldown seconds. A primary click starts
 * ToggleAsync unless one is already running. ToggleAsync changes the state and plays the sound
 * when checked. It then waits for the animation and calls OnToggle on every ITogglable component
 * of each target, 0.1 s apart.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A checkbox or radio button that signals its targets when toggled.
/// </summary>
public class ToggleEntity : MonoBehaviour
{
    public const float ActionCooldown = 0.15f;

    public ToggleType ToggleType;
    public ToggleEntity[] Exclusions;
    public GameObject[] Targets;
    public AudioClip CheckedSound;
    public bool NegateSignal;

    private Image _checkmark;
    private bool _checked;
    private bool _isBusy;

    public bool IsChecked
    {
        get
        {
            return _checked;
        }
    }

    private void Awake()
    {
        _checkmark = transform.FindChild("check").GetComponent<Image>();
        // A checkmark scaled above 0.5 starts checked.
        _checked = _checkmark.transform.localScale.x > 0.5f;
    }

    private void Update()
    {
        // Animate the toggle.
        float progress = _checkmark.transform.localScale.x;
        if (_checked)
        {
            if (progress < 1.0f)
            {
                // Full travel takes 0.15 s; at 60 fps each frame adds about 0.11.
                progress = Mathf.Clamp01(progress + Time.deltaTime / ActionCooldown);
            }
        }
        else
        {
            if (progress > 0.0f)
            {
                progress = Mathf.Clamp01(progress - Time.deltaTime / ActionCooldown);
            }
        }
        _checkmark.transform.localScale = Vector3.one * progress;
    }

    private void OnPrimaryClick()
    {
        if (!_isBusy)
        {
            _isBusy = true;
            StartCoroutine(ToggleAsync());
        }
    }

    private IEnumerator ToggleAsync()
    {
        // Make the toggle visible.
        bool changed = false;
        if (ToggleType == ToggleType.Checkbox)
        {
            _checked = !_checked;
            changed = true;
        }
        else
        {
            // A checked radio button ignores further clicks; it is cleared only when a button
            // listing it in Exclusions becomes checked.
            if (!_checked)
            {
                _checked = true;
                changed = true;
                foreach (ToggleEntity exclusion in Exclusions)
                {
                    // Exclusions are cleared directly: their checkmarks animate away, but their
                    // targets get no signal.
                    exclusion._checked = false;
                }
            }
        }

        // Only do this if the state changed.
        if (changed)
        {
            if (_checked && CheckedSound != null)
            {
                AudioSource.PlayClipAtPoint(CheckedSound, Vector3.zero);
            }

            // This pause gives it time for the check to show up.
            yield return new WaitForSeconds(ActionCooldown);
            // Cleared before the targets are signalled, so a click during the staggered signals
            // can start another ToggleAsync.
            _isBusy = false;

            // Make the plates...
            foreach (GameObject target in Targets)
            {
                // Null targets are skipped without the stagger delay.
                if (target != null)
                {
                    // ... spin.
                    foreach (Component togglable in target.GetComponents(typeof(ITogglable)))
                    {
                        ((ITogglable)togglable).OnToggle(NegateSignal ? !_checked : _checked);
                    }
                    
                    // Stagger activations.
                    yield return new WaitForSeconds(0.1f);
                }
            }           
        }
        else
        {
            _isBusy = false;
        }
    }
}

using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A simple clickable button that changes visually when pressed.
/// </summary>
public class ButtonEntity : MonoBehaviour
{
    /// <summary>
    /// The amount of time to remain highlighted before detonating the action, in seconds.
    /// </summary>
    public const float ActionDelay = 0.25f;

    /// <summary>
    /// The sprite to show when up.
    /// </summary>
    public Sprite UpSprite;

    /// <summary>
    /// The sprite to show when down.
    /// </summary>
    public Sprite DownSprite;

    /// <summary>
    /// The sprite to use when disabled.
    /// </summary>
    public Sprite DisabledSprite;
    
    /// <summary>
    /// True if the button is currently disabled.
    /// </summary>
    private bool _isDisabled;

    /// <summary>
    /// True if the button is currently active.
    /// </summary>
    private bool _isBusy;

    /// <summary>
    /// The button's input area.
    /// </summary>
    private ClickResponder _clickResponder;

    /// <summary>
    /// Gets or sets whether the button is disabled.
    /// </summary>
    public bool IsDisabled
    {
        get
        {
            return _isDisabled;
        }
        set
        {
            _isDisabled = value;
            if (_isDisabled)
            {
                GetComponent<Image>().sprite = DisabledSprite;
            }
            else
            {
                GetComponent<Image>().sprite = UpSprite;
            }
        }
    }

    private void Awake()
    {
        _clickResponder = GetComponent<ClickResponder>();
        // Disabled state at start comes from whether the authored sprite is DisabledSprite.
        _isDisabled = GetComponent<Image>().sprite == DisabledSprite;
    }

    /// <summary>
    /// Called on primary click.
    /// </summary>
    private void OnPrimaryClick()
    {
        if (_isDisabled)
        {
            return;
        }

        // The busy flag ignores clicks while an action runs, so one action fires per press cycle.
        if (!_isBusy)
        {
            _isBusy = true;
            StartCoroutine(ActionAsync());
        }
    }

    private void LateUpdate()
    {
        if (_clickResponder != null)
        {
            _clickResponder.enabled = !_isDisabled;
        }
    }

    /// <summary>
    /// Performs the button's stiff appearance and sends the corresponding message.
    /// </summary>
    /// <returns>The running instance of the enumerator.</returns>
    private IEnumerator ActionAsync()
    {
        var image = GetComponent<Image>();

        image.sprite = DownSprite;
        yield return new WaitForSeconds(ActionDelay);
        image.sprite = UpSprite;

        // The message goes after the delay, so the pressed sprite stays visible for 0.25 s before
        // the action.
        SendMessage("OnButtonAction", SendMessageOptions.DontRequireReceiver);
        _isBusy = false;
    }
}

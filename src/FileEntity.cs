using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The visual representation of a single clickable file.
/// </summary>
public class FileEntity : MonoBehaviour, ITogglable
{
    /// <summary>
    /// The maximum time in seconds between the first and second clicks.
    /// </summary>
    public const float DoubleClickInterval = 0.4f;

    /// <summary>
    /// The speed at which highlight fades, measured in alpha units per second.
    /// </summary>
    public const float HighlightFadeSpeed = 4;

    /// <summary>
    /// The rate at which the entity and its caption fade in and out, measured in alpha units per second.
    /// </summary>
    public const float VisibilityFadeSpeed = 5;

    /// <summary>
    /// The sound to play when the file appears.
    /// </summary>
    public AudioClip AppearSound;

    /// <summary>
    /// If true, the file entity is highlighted on click.
    /// </summary>
    public bool HighlightOnClick = true;

    /// <summary>
    /// The color to use on highlight.
    /// </summary>
    public Color HighlightTint = new Color(0.125f, 0.125f, 1);

    /// <summary>
    /// The time left in which a second click counts as a double click.
    /// </summary>
    private float _timeLeftForDoubleClick;

    /// <summary>
    /// The "highlightedness" of the file entity.
    /// </summary>
    private float _highlightedness;

    /// <summary>
    /// The caption text.
    /// </summary>
    private Text _caption;
    
    /// <summary>
    /// If true, the file entity is visible.
    /// </summary>
    private bool _visible;

    /// <summary>
    /// The cached component.
    /// </summary>
    private CanvasGroup _canvasGroup;

    /// <summary>
    /// Gets or sets whether the file is visible.
    /// </summary>
    public bool IsVisible
    {
        get { return _visible; }
        set
        {
            if (value)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// Gets the text of the caption.
    /// </summary>
    public Text Caption
    {
        get { return _caption; }
    }

    private void Awake()
    {
        _caption = GetComponentInChildren<Text>();
        _canvasGroup = GetComponent<CanvasGroup>();
        // Visibility at start is read from the authored alpha, with anything over one half
        // counting as visible.
        _visible = _canvasGroup.alpha > 0.5f;

        // Only collide when visible
        collider2D.enabled = _visible;
    }

    private void OnEnable()
    {
        // No immediate fading in
        if (!_visible)
        {
            // A hidden file begins fully transparent, so it doesn't show one frame and then fade
            // out.
            _canvasGroup.alpha = 0;
        }
    }

    private void OnDestroy()
    {
        // The caption lives under another parent after reparenting, so it has to be destroyed
        // along with its file.
        Destroy(_caption.gameObject);
    }
   
    /// <summary>
    /// Highlights the file entity.
    /// </summary>
    public void Highlight()
    {
        _highlightedness = 1;
    }

    /// <summary>
    /// Displays the file entity.
    /// </summary>
    public void Show()
    {
        // Show and Hide switch only the flag and the collider; the alpha then fades toward the
        // flag at five units per second, about 0.2 s in all.
        _visible = true;
        collider2D.enabled = true;

        // Play sound
        if (AppearSound != null)
        {
            AudioSource.PlayClipAtPoint(AppearSound, Vector3.zero);
        }
    }

    /// <summary>
    /// Hides the file entity.
    /// </summary>
    public void Hide()
    {
        _visible = false;
        collider2D.enabled = false;
    }

    private void Update()
    {
        // Reduce timeout
        _timeLeftForDoubleClick = Mathf.Max(0, _timeLeftForDoubleClick - Time.deltaTime);

        // Perform highlight
        if (_highlightedness > 0)
        {
            // A highlight of 1 fades back to white over 0.25 s at four units per second.
            _highlightedness = Mathf.Max(0, _highlightedness - Time.deltaTime * HighlightFadeSpeed);

            // Lerp between tinted and normal
            var newColor = Color.Lerp(Color.white, HighlightTint, _highlightedness);
            foreach (var graphic in GetComponentsInChildren<Graphic>())
            {
                // Only the tint is changed; each graphic keeps its own alpha, so the visibility
                // fade isn't overwritten.
                newColor.a = graphic.color.a;
                graphic.color = newColor;
            }
            newColor.a = _caption.color.a;
            _caption.color = newColor;
        }

        // Perform visibility fading
        if (_visible)
        {
            if (_canvasGroup.alpha < 1)
            {
                _canvasGroup.alpha = Mathf.Clamp01(_canvasGroup.alpha + Time.deltaTime * VisibilityFadeSpeed);
            }
        }
        else
        {
            if (_canvasGroup.alpha > 0)
            {
                _canvasGroup.alpha = Mathf.Clamp01(_canvasGroup.alpha - Time.deltaTime * VisibilityFadeSpeed);
            }
        }
    }

    private void LateUpdate()
    {
        // Graphic elements
        if (_caption.color.a != _canvasGroup.alpha)
        {
            var captionColor = _caption.color;
            captionColor.a = _canvasGroup.alpha;
            _caption.color = captionColor;
        }
    }

    /// <summary>
    /// Called when the primary button is pressed over the file.
    /// </summary>
    private void OnPrimaryClick()
    {
        if (HighlightOnClick)
        {
            Highlight();
        }

        // Detect double click
        if (_timeLeftForDoubleClick > 0)
        {
            // Double-click handlers live on the same object as this file, folders for example.
            SendMessage("OnDoubleClick", SendMessageOptions.DontRequireReceiver);
            // Resetting to zero stops a third quick click from counting as another double click.
            _timeLeftForDoubleClick = 0;
        }
        else
        {
            _timeLeftForDoubleClick = DoubleClickInterval;
        }
    }

    /// <summary>
    /// Called when the secondary button is pressed over the file.
    /// </summary>
    private void OnSecondaryClick()
    {
        if (HighlightOnClick)
        {
            Highlight();
        }

        // Break double-click interval
        _timeLeftForDoubleClick = 0;
    }

    /// <summary>
    /// Shows or hides the file.
    /// </summary>
    /// <param name="value">If true, the file is shown; otherwise it is hidden.</param>
    public void OnToggle(bool value)
    {
        IsVisible = value;
    }
}

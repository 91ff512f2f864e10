using UnityEngine;

/// <summary>
/// Provides access to global input state.
/// </summary>
public class Controls : MonoBehaviour
{
    /// <summary>
    /// The minimum time to wait between allowed actions, measured in seconds.
    /// </summary>
    public const float ActionCooldown = 0.02f;

    /// <summary>
    /// The movement vector.
    /// </summary>
    private static Vector2 _movement;

    /// <summary>
    /// The time the first button has been held.
    /// </summary>
    private static float _primaryTime;

    /// <summary>
    /// The time since the first button has been pressed.
    /// </summary>
    private static float _noPrimaryTime;

    /// <summary>
    /// The time the first button had been held in the previous frame.
    /// </summary>
    private static float _prevPrimaryTime;

    /// <summary>
    /// The time the second button has been held.
    /// </summary>
    private static float _secondaryTime;

    /// <summary>
    /// The time since the second button has been pressed.
    /// </summary>
    private static float _noSecondaryTime;

    /// <summary>
    /// The time the second button had been held in the previous frame.
    /// </summary>
    private static float _prevSecondaryTime;
    
    /// <summary>
    /// Gets movement direction vector.
    /// </summary>
    public static Vector2 Movement
    {
        get { return _movement; }
    }

    /// <summary>
    /// Returns whether the first button is recently pressed.
    /// </summary>
    public static bool Primary
    {
        get { return _primaryTime > 0; }
    }

    /// <summary>
    /// Returns whether the second button is recently pressed.
    /// </summary>
    public static bool Secondary
    {
        get { return _secondaryTime > 0; }
    }

    /// <summary>
    /// Returns whether the first button is pressed this frame.
    /// </summary>
    public static bool PrimaryDown
    {
        get { return _primaryTime > 0 && _prevPrimaryTime <= 0; }
    }

    /// <summary>
    /// Returns whether the second button is pressed this frame.
    /// </summary>
    public static bool SecondaryDown
    {
        get { return _secondaryTime > 0 && _prevSecondaryTime <= 0; }
    }

    /// <summary>
    /// Returns whether the first button is released this frame.
    /// </summary>
    public static bool PrimaryUp
    {
        get { return _primaryTime <= 0 && _prevPrimaryTime > 0; }
    }

    /// <summary>
    /// Returns whether the second button is released this frame.
    /// </summary>
    public static bool SecondaryUp
    {
        get { return _secondaryTime <= 0 && _prevSecondaryTime > 0; }
    }
    
    /// <summary>
    /// Gets the length of time since the first button was pressed.
    /// </summary>
    public static float PrimaryTime
    {
        get { return _primaryTime; }
    }

    /// <summary>
    /// Gets the length of time since the second button was pressed.
    /// </summary>
    public static float SecondaryTime
    {
        get { return _secondaryTime; }
    }
    
    private void Update()
    {
        // Set movement vector
        _movement.x = Input.GetAxis("Horizontal");
        _movement.y = Input.GetAxis("Vertical");
        // Input below a length of about 0.32 counts as none; anything above is normalized, so
        // movement speed is all-or-nothing.
        if (_movement.sqrMagnitude > 0.1f)
        {
            _movement.Normalize();
        }
        else
        {
            _movement = Vector3.zero;
        }

        // Copy states for next frame
        _prevPrimaryTime = _primaryTime;
        _prevSecondaryTime = _secondaryTime;

        // Apply primary action, and accumulate or reset time
        var isPrimary = Input.GetAxis("Primary") > 0 && (_noPrimaryTime > ActionCooldown || _primaryTime > 0);
        if (isPrimary)
        {
            // Unscaled time keeps the held duration correct even when the time scale changes.
            _primaryTime += Time.unscaledDeltaTime;
            _noPrimaryTime = 0;
        }
        else
        {
            _noPrimaryTime += Time.unscaledDeltaTime;
            _primaryTime = 0;
        }

        // Apply secondary action, and accumulate or reset time
        var isSecondary = Input.GetAxis("Secondary") > 0 && (_noSecondaryTime > ActionCooldown || _secondaryTime > 0);
        if (isSecondary)
        {
            _secondaryTime += Time.unscaledDeltaTime;
            _noSecondaryTime = 0;
        }
        else
        {
            _noSecondaryTime += Time.unscaledDeltaTime;
            _secondaryTime = 0;
        }
    }
}

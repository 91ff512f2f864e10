using UnityEngine;

/// <summary>
/// Handles global game events and mandates a unique instance for the life of the program.
/// </summary>
public class Game : MonoBehaviour
{
    /// <summary>
    /// The single instance.
    /// </summary>
    private static Game _instance;

    /// <summary>
    /// True if the cursor should be locked in the game window.
    /// </summary>
    private bool _cursorLocked;

    /// <summary>
    /// Gets the single instance.
    /// </summary>
    public static Game Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // Only the last Game to wake is reachable through Instance.
        _instance = this;
        _cursorLocked = true;
    }

    private void Update()
    {
        // Clicking in the window sets the lock again; nothing in Game itself clears it.
        if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1))
        {
            _cursorLocked = true;
        }

        // Applied each frame so the lock holds after the platform releases the cursor.
        Screen.lockCursor = _cursorLocked;
        Screen.showCursor = !_cursorLocked;
    }
}

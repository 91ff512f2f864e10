/*
 * Drives the player character. Awake caches the child "body" image, the "cursor_pivot" transform
 * and the Aimer, FileEntity and Vitals on the same object, and it exposes the instance through a
 * static property. Each Update, while time runs, accelerates the rigidbody toward the movement
 * input and keeps the last nonzero input as the aim. It then places and rotates the cursor pivot
 * for that aim, writes the health into the caption and picks a sprite. MoveTo starts a coroutine
 * that freezes time and input, shrinks the hero, reparents it into the target's "contents" child
 * while recording where to return, and grows it back. OnDeath reloads the current scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents the player in the world.
/// </summary>
public class Hero : MonoBehaviour
{
    /// <summary>
    /// Multipliers on unscaled time during a warp: progress reaches 1 after 1/5 = 0.2 s when
    /// shrinking and 1/10 = 0.1 s when growing.
    /// </summary>
    public const float MoveOutSpeed = 5.0f;
    public const float MoveInSpeed = 10.0f;
    private const string _fullHealthString = "<3<3<3<3<3<3<3<3<3<3<3<3<3<3";

    public float MaxSpeed = 0.0f;
    public float Acceleration = 0.0f;
    public Vector2 CursorPivotUpPosition = Vector2.zero;
    public Vector2 CursorPivotDownPosition = Vector2.zero;
    public Vector2 CursorPivotRightPosition = Vector2.zero;
    public Vector2 CursorPivotLeftPosition = Vector2.zero;
    public float ClickDistance = 0.0f;
    public AudioClip WarpOutSound;
    public AudioClip WarpInSound;
    
    public Sprite UpIdleSprite;
    public Sprite DownIdleSprite;
    public Sprite RightIdleSprite;
    public Sprite LeftIdleSprite;
    public Sprite[] UpWalkSprites;
    public Sprite[] DownWalkSprites;
    public Sprite[] RightWalkSprites;
    public Sprite[] LeftWalkSprites;

    /// <summary>
    /// Set by Awake; the static Instance returns whichever Hero woke last.
    /// </summary>
    private static Hero _instance;
    private Image _body;
    private RectTransform _cursorPivot;
    private Aimer _aimer;
    private FileEntity _fileEntity;
    private Vitals _vitals;
    /// <summary>
    /// Seconds accumulated toward the next walk frame; UpdateSprites advances _walkSpriteIndex once
    /// per 0.05 s, cycling 0 to 3, so each walk array needs four sprites.
    /// </summary>
    private float _walkSpriteTimeBuffer;
    private int _walkSpriteIndex;

    public static Hero Instance
    {
        get
        {
            return _instance;
        }
    }
    public RectTransform CursorPivot
    {
        get
        {
            return _cursorPivot;
        }
    }
    public Aimer Aimer
    {
        get
        {
            return _aimer;
        }
    }

    private void Awake()
    {
        _instance = this;
        // Requires direct children named "body" and "cursor_pivot".
        _body = transform.FindChild("body").GetComponent<Image>();
        _cursorPivot = transform.FindChild("cursor_pivot").GetComponent<RectTransform>();
        _aimer = GetComponent<Aimer>();
        _fileEntity = GetComponent<FileEntity>();
        _vitals = GetComponent<Vitals>();
    }

    public void MoveTo(GameObject place)
    {
        StartCoroutine(MoveToAsync(place));
    }

    /// <summary>
    /// Time.timeScale is zero for most of the warp, so every tween here advances with
    /// Time.unscaledDeltaTime; meanwhile Update skips movement and UpdateSprites gets a zero
    /// deltaTime, which freezes the walk animation.
    /// </summary>
    private IEnumerator MoveToAsync(GameObject place)
    {
        if (WarpOutSound != null)
        {
            AudioSource.PlayClipAtPoint(WarpOutSound, Vector3.zero);
        }

        Time.timeScale = 0.0f;

        // Turn off input.
        CursorEntity.Instance.enabled = false;

        // Disable captions.
        FileCaption caption = GetComponent<FileEntity>().Caption.GetComponent<FileCaption>();
        caption.gameObject.SetActive(false);

        // Physically shrink to zero.
        WindowEntity oldWindow = transform.parent.parent.GetComponent<WindowEntity>();
        float progress = 0.0f;
        // Skips the shrink when the hero is already invisible at world scale zero.
        if (transform.lossyScale != Vector3.zero)
        {
            while (progress < 1.0f)
            {
                transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, progress);
                progress += Time.unscaledDeltaTime * MoveOutSpeed;
                yield return null;
            }
            // Snaps to exactly zero because the loop can end with the last applied progress just
            // under 1.
            transform.localScale = Vector3.zero;
            yield return null;
        }

        // Set its layer to react to its new window.
        CursorEntity.Instance.gameObject.layer = place.layer;
        gameObject.layer = place.layer;

        // Get the windows.
        transform.localScale = Vector3.one;
        // A null result means the destination is not a window; the final else branch then places
        // the hero at the old window's return point, which needs oldWindow to be non-null.
        WindowEntity newWindow = place.GetComponent<WindowEntity>();

        // Move. Track where it returns to last.
        if (newWindow != null)
        {
            // Moving between windows: going back to oldWindow's recorded return place restores the
            // saved point and writes no new return data, so a trip back does not overwrite the
            // chain.
            if (oldWindow != null)
            {
                // If the new window we're going to is becoming our return place...
                if (place == oldWindow.HeroReturnPlace)
                {
                    // Set it back to its old return position.
                    transform.SetParent(place.transform.FindChild("contents"));
                    transform.position = oldWindow.HeroReturnPoint;
                }
                // Otherwise...
                else
                {
                    // Set the destination window's return place to our current window and position.
                    newWindow.HeroReturnPlace = oldWindow.gameObject;
                    // Read before SetParent moves the hero, so this is its world position in the
                    // window it is leaving.
                    newWindow.HeroReturnPoint = transform.position;

                    // Set the new position.
                    transform.SetParent(place.transform.FindChild("contents"));
                    transform.position = newWindow.HeroSpawnPoint;
                }                
            }
            else
            {
                // Set the destination window's return place to our current window and position.
                newWindow.HeroReturnPlace = transform.parent.parent.gameObject;
                newWindow.HeroReturnPoint = transform.position;

                // Set the new position.
                transform.SetParent(place.transform.FindChild("contents"));
                transform.position = newWindow.HeroSpawnPoint;
            }
        }
        else
        {
            transform.SetParent(place.transform.FindChild("contents"));
            transform.position = oldWindow.HeroReturnPoint;
        }

        // Re-catch up with its caption.
        caption.Reparent();

        // The grow-in starts from zero; the scale of one set before reparenting is overwritten
        // here.
        transform.localScale = Vector3.zero;
        progress = 0.0f;
        if (WarpInSound != null)
        {
            AudioSource.PlayClipAtPoint(WarpInSound, Vector3.zero);
        }
        while (progress < 1.0f)
        {
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, progress);
            progress += Time.unscaledDeltaTime * MoveInSpeed;
            yield return null;
        }
        transform.localScale = Vector3.one;

        // Turn on input.
        CursorEntity.Instance.enabled = true;
        // Time resumes at a scale of 1 whatever it was before the warp.
        Time.timeScale = 1.0f;

        // Show the caption afterwards.
        yield return null;
        // The caption reappears one frame after input and time resume.
        caption.gameObject.SetActive(true);

        // Interior level extras.
        if (place.name == "love_editor")
        {
            // Inside "love_editor" the hero heals 0.5 every 0.25 s of scaled time until full; from
            // 1 of 3 health that is four heals over about one second.
            while (_vitals.HealthPercentage < 1.0f)
            {
                _vitals.Heal(0.5f);
                yield return new WaitForSeconds(0.25f);
            }
        }
    }

    private void Update()
    {
        // Movement and cursor pivot.
        if (Time.timeScale != 0.0f)
        {
            // Holding left shift in the editor doubles both the speed cap and the acceleration.
            float speedMultiplier = Application.isEditor && Input.GetKey(KeyCode.LeftShift) ? 2.0f : 1.0f;
            // Accelerate (PhysicsUtils) moves the velocity toward the target by at most
            // Acceleration times deltaTime per frame; zero input slows the hero toward rest.
            rigidbody2D.Accelerate(Controls.Movement * MaxSpeed * speedMultiplier, Acceleration * speedMultiplier);
            if (Controls.Movement != Vector2.zero)
            {
                // Only nonzero input updates the aim, so the hero keeps facing its last direction
                // when idle.
                _aimer.Direction = Controls.Movement;
            }
            // Only the four exact axis vectors match; any other aim, such as a diagonal, leaves
            // the pivot as it was on the previous frame.
            if (_aimer.Direction == Vector2.up)
            {
                if (Controls.Primary || Controls.Secondary)
                {
                    // While a button is held the pivot is pushed out along the aim, e.g.
                    // ClickDistance 20 facing up gives (0, 20); otherwise it rests at the
                    // per-direction position.
                    _cursorPivot.anchoredPosition = _aimer.Direction * ClickDistance;
                }
                else
                {
                    _cursorPivot.anchoredPosition = CursorPivotUpPosition;
                }
                // Rotation by aim: up 0, down 180, right -90, left 90 degrees about z. The sibling
                // index sets draw order among the hero's children: up and left put the pivot
                // first, down and right second.
                _cursorPivot.eulerAngles = Vector3.zero;
                _cursorPivot.SetSiblingIndex(0);
            }
            else if (_aimer.Direction == -Vector2.up)
            {
                if (Controls.Primary || Controls.Secondary)
                {
                    _cursorPivot.anchoredPosition = _aimer.Direction * ClickDistance;
                }
                else
                {
                    _cursorPivot.anchoredPosition = CursorPivotDownPosition;
                }
                _cursorPivot.eulerAngles = new Vector3(0, 0, 180);
                _cursorPivot.SetSiblingIndex(1);
            }
            else if (_aimer.Direction == Vector2.right)
            {
                if (Controls.Primary || Controls.Secondary)
                {
                    _cursorPivot.anchoredPosition = _aimer.Direction * ClickDistance;
                }
                else
                {
                    _cursorPivot.anchoredPosition = CursorPivotRightPosition;
                }
                _cursorPivot.eulerAngles = new Vector3(0, 0, -90);
                _cursorPivot.SetSiblingIndex(1);
            }
            else if (_aimer.Direction == -Vector2.right)
            {
                if (Controls.Primary || Controls.Secondary)
                {
                    _cursorPivot.anchoredPosition = _aimer.Direction * ClickDistance;
                }
                else
                {
                    _cursorPivot.anchoredPosition = CursorPivotLeftPosition;
                }
                _cursorPivot.eulerAngles = new Vector3(0, 0, 90);
                _cursorPivot.SetSiblingIndex(0);
            }
        }

        // Update the file caption to match the health.
        int length = Mathf.RoundToInt(_vitals.Health * 2.0f);
        _fileEntity.Caption.text = _fullHealthString.Substring(0, length);

        UpdateSprites();
    }

    private void UpdateSprites()
    {
        // Walking takes the frame at _walkSpriteIndex from the array for the aim; standing still
        // uses the single idle sprite.
        if (Controls.Movement != Vector2.zero)
        {
            if (_aimer.Direction == Vector2.up)
            {
                _body.sprite = UpWalkSprites[_walkSpriteIndex];
            }
            else if (_aimer.Direction == -Vector2.up)
            {
                _body.sprite = DownWalkSprites[_walkSpriteIndex];
            }
            else if (_aimer.Direction == Vector2.right)
            {
                _body.sprite = RightWalkSprites[_walkSpriteIndex];
            }
            else if (_aimer.Direction == -Vector2.right)
            {
                _body.sprite = LeftWalkSprites[_walkSpriteIndex];
            }
        }
        else
        {
            if (_aimer.Direction == Vector2.up)
            {
                _body.sprite = UpIdleSprite;
            }
            else if (_aimer.Direction == -Vector2.up)
            {
                _body.sprite = DownIdleSprite;
            }
            else if (_aimer.Direction == Vector2.right)
            {
                _body.sprite = RightIdleSprite;
            }
            else if (_aimer.Direction == -Vector2.right)
            {
                _body.sprite = LeftIdleSprite;
            }
        }

        _walkSpriteTimeBuffer += Time.deltaTime;
        // A loop rather than one step keeps the 0.05 s rate at low frame rates: a 0.12 s frame
        // advances two frames and carries 0.02 s over.
        while (_walkSpriteTimeBuffer > 0.05f)
        {
            _walkSpriteTimeBuffer -= 0.05f;
            _walkSpriteIndex = (_walkSpriteIndex + 1) % 4;
        }
    }

    /// <summary>
    /// Called through SendMessage when Vitals.ApplyDamage takes health to zero; reloading the
    /// loaded level restarts it.
    /// </summary>
    private void OnDeath()
    {
        // Restart the game!
        Application.LoadLevel(Application.loadedLevel);
    }
}

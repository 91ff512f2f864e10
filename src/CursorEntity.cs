using UnityEngine;

/// <summary>
/// The visual and functional representation of the single cursor (which is not networked).
/// Behavior includes movement, hit radius, bulging, hovering, etc.
/// </summary>
public class CursorEntity : MonoBehaviour
{
    /// <summary>
    /// The amplitude of hovering, measured in pixels.
    /// </summary>
    public float HoverMagnitude;
    
    /// <summary>
    /// The speed at which the graphic hovers, measured in radians per second.
    /// </summary>
    public float HoverFrequency;
    
    /// <summary>
    /// The strength of the spring exerted to pull the cursor back over the hand.
    /// </summary>
    public float FollowStrength;
    
    /// <summary>
    /// The acceleration of the cursor when it is brought back over the hand's position.
    /// </summary>
    public float FollowAcceleration;
    
    /// <summary>
    /// The strength of the spring exerted to pull the cursor back to the hand's rotation.
    /// </summary>
    public float TurnStrength;
    
    /// <summary>
    /// The strength of the pull to snap the cursor to the hand when clicking.
    /// </summary>
    public float SnapStrength;
    
    /// <summary>
    /// The force exerted on a file when collided with.
    /// </summary>
    public float KnockbackForce;

    /// <summary>
    /// The amount of damage dealt when clicked.
    /// </summary>
    public float ClickDamage;

    /// <summary>
    /// The sound to play when picking up an item.
    /// </summary>
    public AudioClip PickupSound;
    
    /// <summary>
    /// The sound to play when swinging the hand.
    /// </summary>
    public AudioClip ThrustSound;

    /// <summary>
    /// The single live instance.
    /// </summary>
    private static CursorEntity _instance;

    /// <summary>
    /// If true, the cursor has been picked up by the player.
    /// </summary>
    private bool _acquired;

    /// <summary>
    /// If true, the player is in control of the cursor (as opposed to the hero).
    /// </summary>
    private bool _controlled;

    /// <summary>
    /// The cached component.
    /// </summary>
    private RectTransform _rectTransform;

    /// <summary>
    /// The cached component.
    /// </summary>
    private RectTransform _graphicRectTransform;

    /// <summary>
    /// The cached component.
    /// </summary>
    private RectTransform _desktopRectTransform;

    /// <summary>
    /// The position during the previous frame.
    /// </summary>
    private Vector3 _prevPosition;

    /// <summary>
    /// The rotation during the previous frame.
    /// </summary>
    private Quaternion _prevRotation;

    /// <summary>
    /// Gets the single live instance.
    /// </summary>
    public static CursorEntity Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Returns whether the cursor has been picked up.
    /// </summary>
    public bool IsAcquired
    {
        get { return _acquired; }
    }

    private void Awake()
    {
        // Only the last CursorEntity to wake is reachable through Instance; an earlier one stays
        // in the scene but is no longer referenced.
        _instance = this;

        _rectTransform = GetComponent<RectTransform>();
        // Requires a child named "graphic" and an object named "desktop" in the scene; without
        // them these lookups throw during Awake.
        _graphicRectTransform = transform.FindChild("graphic").GetComponent<RectTransform>();
        _desktopRectTransform = GameObject.Find("desktop").GetComponent<RectTransform>();
    }

    private void Start()
    {
        // Seeding the previous pose here means that when nothing drives the cursor, its first
        // destination is where it already stands.
        _prevPosition = transform.position;
        _prevRotation = transform.rotation;
    }

    private void Update()
    {
        UpdateActions();
        UpdateEffects();
    }

    private void LateUpdate()
    {
        // Movement runs in LateUpdate, so it sees the hero pivot after the hero has moved this
        // frame, and sees the input state Update has already read.
        UpdateMovement();
    }

    /// <summary>
    /// Updates the position and rotation.
    /// </summary>
    private void UpdateMovement()
    {
        // Determine destination
        var destinationPosition = _prevPosition;
        var destinationRotation = _prevRotation;

        if (_controlled)
        {
            // Under player control the cursor moves by raw mouse deltas and never by springs, so
            // its velocity is cleared so physics doesn't fight the direct move.
            destinationRotation = Quaternion.Euler(0, 0, 45);

            // Push rect transform in the direction of input
            _rectTransform.anchoredPosition += new Vector2(Input.GetAxisRaw("MouseX"), Input.GetAxisRaw("MouseY"));

            // Zero the velocity
            rigidbody2D.velocity = Vector2.zero;
        }
        else
        {
            // Attach to hero pivot, so it swings along, or revert to default rotation
            if (_acquired)
            {
                var heroPivot = Hero.Instance.CursorPivot;
                destinationPosition = heroPivot.position;
                destinationRotation = heroPivot.rotation;

                // Placing the cursor just after the pivot in sibling order draws it on top of the
                // hero's pivot.
                transform.SetSiblingIndex(heroPivot.GetSiblingIndex() + 1);
            }
            else
            {
                destinationRotation = Quaternion.Euler(0, 0, 45);
            }

            // Spring back toward final position and rotation
            var vector = destinationPosition - transform.position;
            // The pull grows with distance: 10 units off with FollowStrength 2 gives a target
            // velocity of 20, reached at a rate capped by FollowAcceleration.
            vector *= FollowStrength;
            PhysicsUtils.Accelerate(rigidbody2D, vector, FollowAcceleration);

            // Snap towards position when clicking
            if (Controls.Primary || Controls.Secondary)
            {
                // Unscaled time keeps the snap working even when the time scale is zero or slowed.
                transform.position = Vector3.Lerp(transform.position, destinationPosition, Time.unscaledDeltaTime * SnapStrength);
            }
        }

        // Clamp anchor position to desktop
        _rectTransform.anchoredPosition = new Vector2(
            Mathf.Clamp(_rectTransform.anchoredPosition.x, -_desktopRectTransform.sizeDelta.x / 2, _desktopRectTransform.sizeDelta.x / 2),
            Mathf.Clamp(_rectTransform.anchoredPosition.y, -_desktopRectTransform.sizeDelta.y / 2, _desktopRectTransform.sizeDelta.y / 2));

        // Set rotation
        transform.rotation = Quaternion.Slerp(transform.rotation, destinationRotation, Time.unscaledDeltaTime * TurnStrength);

        // Stored after clamping and slerping, so an idle cursor holds its final pose for the next
        // frame.
        _prevPosition = transform.position;
        _prevRotation = transform.rotation;
    }

    /// <summary>
    /// Puts control of the cursor into the player's hand.
    /// </summary>
    public void TakeControl()
    {
        _controlled = true;
        UpdateParent();
    }
    
    /// <summary>
    /// Puts control of the cursor into the game's hand.
    /// </summary>
    public void GiveControl()
    {
        _controlled = false;
        UpdateParent();
    }
    
    /// <summary>
    /// Makes the cursor's graphic scale suddenly.
    /// </summary>
    public void Bulge()
    {
        // The uneven scale is eased back to one each frame in UpdateActions, and only while
        // acquired.
        _graphicRectTransform.localScale = new Vector3(2.0f, 2.5f, 1);
    }

    /// <summary>
    /// Updates cursor actions.
    /// </summary>
    private void UpdateActions()
    {
        if (_acquired)
        {
            // Enable hitbox during actions
            collider2D.enabled = Controls.Primary || Controls.Secondary;

            // Un-bulge
            _graphicRectTransform.localScale = Vector3.Lerp(_graphicRectTransform.localScale, Vector3.one, Time.unscaledDeltaTime * 12);
        }
    }

    /// <summary>
    /// Updates the cursor's graphic's position and rotation.
    /// </summary>
    private void UpdateEffects()
    {
        // Hovering stops only when the player controls the cursor, or when it is acquired and a
        // button is held.
        if (!_controlled && (!(Controls.Primary || Controls.Secondary) || !_acquired))
        {
            // Hover up and down when unacquired or following the player (as opposed to being controlled)
            _graphicRectTransform.position = _graphicRectTransform.parent.position + Vector3.up * Mathf.Sin(Time.time * HoverFrequency) * HoverMagnitude;
        }
        else
        {
            // Don't hover when actively doing anything
            _graphicRectTransform.position = _graphicRectTransform.parent.position;
        }

        // Play swing sound
        if (_acquired && Controls.PrimaryDown && !Controls.Secondary)
        {
            if (ThrustSound != null)
            {
                AudioSource.PlayClipAtPoint(ThrustSound, Vector3.zero);
            }
        
            // Bulge
            Bulge();
        }
    }

    /// <summary>
    /// Called when hit by or hitting another collider.
    /// </summary>
    /// <param name="other">The collider that was hit.</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Pick up on trigger
        if (!_acquired)
        {
            if (other.GetComponent<Hero>() != null)
            {
                // Play sound
                if (PickupSound != null)
                {
                    AudioSource.PlayClipAtPoint(PickupSound, Vector3.zero);
                }

                // Become acquired
                _acquired = true;
                // The collider is off until the next action enables it, which keeps the pickup
                // from firing clicks on the same frame.
                collider2D.enabled = false;
                // Stops the cursor from physically shoving the hero that carries it.
                Physics2D.IgnoreCollision(collider2D, Hero.Instance.collider2D);

                // Update parent so cursor trails instead of rotating around the body
                UpdateParent();
            }
        }
        else
        {
            // Ignore if is hero or child
            if (other.GetComponent<Hero>() != null)
            {
                return;
            }

            // Actions on file
            if (Controls.Primary && Controls.PrimaryTime < 0.25f)
            {
                // Bulge
                Bulge();

                // Sent before knockback and damage, so receivers see the click while the target is
                // still undamaged.
                other.SendMessage("OnPrimaryClick", SendMessageOptions.DontRequireReceiver);
                PerformKnockback(other);

                // Damage vitals
                var vitals = other.GetComponent<Vitals>();
                if (vitals != null)
                {
                    vitals.ApplyDamage(ClickDamage);
                }
            }
            else if (Controls.Secondary && Controls.SecondaryTime < 0.25f)
            {
                other.SendMessage("OnSecondaryClick", SendMessageOptions.DontRequireReceiver);
                PerformKnockback(other);
            }
        }
    }

    /// <summary>
    /// Knocks back a collider with force.
    /// </summary>
    /// <param name="other">The collider to knock back.</param>
    private void PerformKnockback(Collider2D other)
    {
        // Knock back
        if (other.rigidbody2D != null && !other.rigidbody2D.isKinematic)
        {
            // The push follows the hero's cardinal facing and not the cursor's motion, and it is
            // applied at the cursor's position, so it can spin the target.
            other.rigidbody2D.AddForceAtPosition(Hero.Instance.GetComponent<Aimer>().Direction * KnockbackForce, rigidbody2D.position, ForceMode2D.Impulse);
        }
    }

    /// <summary>
    /// Updates the cursor's parent.
    /// </summary>
    private void UpdateParent()
    {
        // Acquired and uncontrolled, the cursor shares the pivot's parent and trails it; in every
        // other case it lives under the desktop.
        if (_acquired && !_controlled)
        {
            transform.SetParent(Hero.Instance.CursorPivot.parent);
        }
        else
        {
            transform.SetParent(GameObject.Find("desktop").transform);
        }
    }
}

/*
 * Drives a wandering cookie whose mouth sprite flips at random intervals. Start launches it in a
 * random direction at Speed, FixedUpdate passes a diagonal target velocity to
 * PhysicsUtils.Accelerate each physics step, and an OnDeath message starts a shrink-and-fade
 * coroutine that destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Cookie : MonoBehaviour
{
    public Sprite OpenMouthSprite;
    public Sprite ClosedMouthSprite;

    public float MinMouthMoveTime;
    public float MaxMouthMoveTime;

    public float Speed;
    public float Acceleration;
    public float DyingSpeed;
    private Vector2 Direction;

    private Image _bodyImage;
    private float _mouthMoveTime;
    private int _mouthState;

    private void Awake()
    {
        _bodyImage = transform.FindChild("body").GetComponent<Image>();
    }

    void Start ()
    {
        rigidbody2D.velocity = new Vector2(
            Random.Range(-1, 1.0f),
            Random.Range(-1, 1.0f)).normalized * Speed;
    }

    void Update()
    {
        // Flop mouth
        if (_mouthMoveTime <= 0)
        {
            // A new interval is drawn each flip; state 0 shows the open sprite and then becomes 1,
            // so the two sprites alternate.
            _mouthMoveTime = Random.Range(MinMouthMoveTime, MaxMouthMoveTime);
            _bodyImage.sprite = (_mouthState == 0 ? OpenMouthSprite : ClosedMouthSprite);
            _mouthState = (_mouthState + 1) % 2;
        }
        else
        {
            _mouthMoveTime -= Time.deltaTime;
        }
    }

    private void FixedUpdate()
    {
        // Bounce off walls
        Vector2 direction = rigidbody2D.velocity;
        // Only the signs of the velocity are kept, and a zero component counts as negative:
        // velocity (3, -0.5) becomes (1, -1), is normalized to about (0.71, -0.71), then is scaled
        // by Speed.
        if (direction.x > 0)
        {
            direction.x = 1;
        }
        else
        {
            direction.x = -1;
        }
        if (direction.y > 0)
        {
            direction.y = 1;
        }
        else
        {
            direction.y = -1;
        }
        direction.Normalize();
        direction *= Speed;

        PhysicsUtils.Accelerate(rigidbody2D, direction, Acceleration);
    }

    private void OnDeath()
    {
        StartCoroutine(DieAsync());
    }

    private IEnumerator DieAsync()
    {
        // The caption, collider and physics are shut off first, so the dying cookie stops reacting
        // and moving while it fades.
        GetComponent<FileEntity>().Caption.enabled = false;
        collider2D.enabled = false;
        rigidbody2D.velocity = Vector2.zero;
        rigidbody2D.isKinematic = true;

        var progress = 0.0f;
        while (progress < 1.0f)
        {
            transform.localScale = Vector3.Lerp(Vector3.one, new Vector2(0, 1.5f), progress);

            Color newColor = _bodyImage.color;
            newColor.a = 1.0f - progress;
            _bodyImage.color = newColor;
            
            // Progress grows by DyingSpeed per second, so with a DyingSpeed of 2 the shrink and
            // fade end in about half a second.
            progress += Time.deltaTime * DyingSpeed;
            yield return null;
        }

        Destroy(gameObject);
    }
}

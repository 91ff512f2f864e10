/*
 * Moves an enemy diagonally and animates its mouth. Start launches it in a random direction at
 * Speed. Each FixedUpdate snaps the velocity to a diagonal and accelerates toward it, so after a
 * bounce it returns to a diagonal course. Update swaps the open and closed mouth sprites at random
 * intervals. OnDeath, sent by Vitals, starts a coroutine that squashes and fades the body and then
 * destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A chomper.
/// </summary>
public class Quikie : MonoBehaviour
{
    public Sprite OpenMouthSprite;
    public Sprite ClosedMouthSprite;
    public float MinMouthMoveTime;
    public float MaxMouthMoveTime;
    public float Speed;
    public float Acceleration;
    public float DyingSpeed;

    private Image _bodyImage;
    private float _mouthMoveTime = 0.0f;
    private int _mouthState = 0;
    private Vector2 Direction;

    private void Awake()
    {
        _bodyImage = transform.FindChild("body").GetComponent<Image>();
    }

    private void Start()
    {
        rigidbody2D.velocity = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized * Speed;
    }

    private void Update()
    {
        // Mouth stuff.
        if (_mouthMoveTime <= 0.0f)
        {
            // Pick a random amount of time in a specified range to stay shut.
            _mouthMoveTime = Random.Range(MinMouthMoveTime, MaxMouthMoveTime);

            // Update the change to the new state.
            _bodyImage.sprite = _mouthState == 0 ? OpenMouthSprite : ClosedMouthSprite;

            // Alternate states.
            _mouthState = (_mouthState + 1) % 2;
        }
        else
        {
            _mouthMoveTime -= Time.deltaTime;
        }
    }

    private void FixedUpdate()
    {
        // Zero counts as negative: velocity (3, -0.2) becomes (1, -1), and (0, 0) becomes (-1,
        // -1), which is then normalized and scaled to Speed.
        Vector2 direction = rigidbody2D.velocity;
        if (direction.x > 0.0f)
        {
            direction.x = 1.0f;
        }
        else
        {
            direction.x = -1.0f;
        }
        if (direction.y > 0.0f)
        {
            direction.y = 1.0f;
        }
        else
        {
            direction.y = -1.0f;
        }
        direction.Normalize();
        direction *= Speed;
        rigidbody2D.Accelerate(direction, Acceleration);
    }

    private void OnDeath()
    {
        StartCoroutine(DieAsync());
    }

    private IEnumerator DieAsync()
    {
        GetComponent<FileEntity>().Caption.enabled = false;
        collider2D.enabled = false;
        rigidbody2D.velocity = Vector2.zero;
        // Kinematic makes Accelerate return early, so FixedUpdate stops steering while the enemy
        // dies.
        rigidbody2D.isKinematic = true;

        float progress = 0.0f;
        while (progress < 1.0f)
        {
            // x shrinks to 0 and y stretches to 1.5 while alpha drops to 0, over 1/DyingSpeed
            // seconds.
            transform.localScale = Vector3.Lerp(Vector3.one, new Vector2(0.0f, 1.5f), progress);
            Color newColor = _bodyImage.color;
            newColor.a = 1.0f - progress;
            _bodyImage.color = newColor;
            progress += Time.deltaTime * DyingSpeed;
            yield return null;
        }

        Destroy(gameObject);
    }
}

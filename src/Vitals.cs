/*
 * Tracks health for one object. Start fills health to MaxHealth, and Heal raises it up to that
 * cap, playing a sound only when it actually rose. ApplyDamage ignores hits while invulnerable or
 * dead and lowers health. It sends OnDeath or OnHit to the object's components, highlights an
 * attached FileEntity and spawns a "data_splash" prefab from Resources. If the object is still
 * alive, it starts an invulnerability window that Update counts down.
 */
using UnityEngine;

/// <summary>
/// Tracks health, damage and healing of a thing.
/// </summary>
public class Vitals : MonoBehaviour
{
    [System.NonSerialized]
    private float _health;
    /// <summary>
    /// Seconds left during which ApplyDamage does nothing; set to HitCooldown after a hit the
    /// object survives.
    /// </summary>
    private float _invulnTimeLeft;
    public float MaxHealth = 3.0f;
    public float HitCooldown = 1.0f;
    public bool HighlightOnHit = true;
    public bool DataSplashOnHit = true;
    public AudioClip HitSound;
    public AudioClip HealSound;
    public AudioClip DeathSound;

    public float Health
    {
        get
        {
            return _health;
        }
    }
    public float HealthPercentage
    {
        get
        {
            return _health / MaxHealth;
        }
    }

    private void Start()
    {
        // Health reads 0 until Start runs.
        _health = MaxHealth;
    }

    public void Heal(float amount)
    {
        float newHealth = Mathf.Min(MaxHealth, _health + amount);
        if (newHealth > _health)
        {
            _health = newHealth;
            if (HealSound != null)
            {
                AudioSource.PlayClipAtPoint(HealSound, Vector3.zero);
            }
        }
    }

    public void ApplyDamage(float damage)
    {
        // Ignore if...
        // 1. Invincible.
        if (_invulnTimeLeft > 0.0f)
        {
            return;
        }
        // 2. Already dead.
        if (_health <= 0.0f)
        {
            return;
        }

        // Take damage.
        float newHealth = Mathf.Max(0.0f, _health - damage);
        if (newHealth <= 0.0f)
        {
            _health = newHealth;
            if (DeathSound != null)
            {
                AudioSource.PlayClipAtPoint(DeathSound, Vector3.zero);
            }
            // Died!
            SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            _health = newHealth;
            if (HitSound != null)
            {
                AudioSource.PlayClipAtPoint(HitSound, Vector3.zero);
            }
            SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);
        }

        // Highlight the caption.
        FileEntity fileEntity = GetComponent<FileEntity>();
        if (fileEntity != null && HighlightOnHit)
        {
            fileEntity.Highlight();
        }

        // Create a data splash.
        if (DataSplashOnHit)
        {
            GameObject splashPrefab = Resources.Load<GameObject>("data_splash");
            GameObject splash = Instantiate(splashPrefab) as GameObject;
            splash.name = splashPrefab.name;
            splash.transform.position = transform.position;
            // Parented after placement, so the splash follows this object.
            splash.transform.SetParent(transform);
            splash.transform.localScale = Vector3.one;
        }

        // Contact damage, such as Hitter calling this on every physics step of a collision, lands
        // at most once per HitCooldown seconds.
        if (_health > 0.0f)
        {
            _invulnTimeLeft = HitCooldown;
        }
    }

    private void Update()
    {
        if (_invulnTimeLeft > 0.0f)
        {
            _invulnTimeLeft = Mathf.Max(0.0f, _invulnTimeLeft - Time.deltaTime);
        }
    }
}

using UnityEngine;

/// <summary>
/// A thing that hits the player when they run into it.
/// </summary>
public class Hitter : MonoBehaviour
{
    public float Damage;

    /// <summary>
    /// Damages every physics step of contact; Vitals invulnerability limits how often it actually
    /// lands.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.collider == Hero.Instance.collider2D)
        {
            Hero.Instance.GetComponent<Vitals>().ApplyDamage(Damage);
        }
    }
}

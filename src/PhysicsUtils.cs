using UnityEngine;

// Utilties to make physics stuff less painful.
public static class PhysicsUtils
{
    /// <summary>
    /// Gradually increases the rigidbody's velocity to approach the provided target's.
    /// </summary>
    /// <param name="rigidbody">The target rigidbody.</param>
    /// <param name="targetVelocity">The target velocity.</param>
    /// <param name="acceleration">The amount to accelerate by each frame.</param>
    /// <param name="minSpeed">The min speed to trigger a stop.</param>
    /// <param name="preserveY">Retain the original vertical speed?</param>
    /// <param name="preserveX">Retain the original horizontal speed?</param>
    public static Vector2 Accelerate(this Rigidbody2D rigidbody, Vector2 targetVelocity, float acceleration, float minSpeed = 0.05f, bool preserveY = false, bool preserveX = false, bool canDecelerate = true)
    {
        // Ignore if:
        // 1. We have no rigidbody.
        // 2. The rigidbody is kinematic.
        if (rigidbody == null || rigidbody.isKinematic)
        {
            return Vector2.zero;
        }

        // Determine difference from the target.
        Vector2 oldVelocity = rigidbody.velocity;
        Vector2 diff = targetVelocity - oldVelocity;
        Vector2 direction = diff.normalized;
        float diffMagnitude = diff.magnitude;
        // E.g. acceleration 20 at 0.02 s per frame changes velocity by up to 0.4 units.
        float acceleratingDistancePerFrame = acceleration * Time.deltaTime;
        Vector2 newVelocity;

        // Accelerate.
        if (acceleratingDistancePerFrame < diffMagnitude)
        {
            newVelocity = oldVelocity + direction * acceleratingDistancePerFrame;
        }
        else
        {
            newVelocity = targetVelocity;
        }

        // If we're slowing it down, make it stop after a certain amount of speed.
        float sqrSpeed = newVelocity.sqrMagnitude;
        // The stop threshold applies only when acceleration is zero; with a nonzero acceleration
        // minSpeed has no effect.
        if (acceleration == 0 && sqrSpeed < minSpeed * minSpeed)
        {
            newVelocity = Vector2.zero;
        }

        // Preserved axes keep their old value even after the acceleration step above.
        if (preserveY)
        {
            newVelocity.y = oldVelocity.y;
        }
        if (preserveX)
        {
            newVelocity.x = oldVelocity.x;
        }

        rigidbody.velocity = newVelocity;
        return newVelocity;
    }
}

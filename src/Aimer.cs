using UnityEngine;

/// <summary>
/// Behavior that supports aiming, using four-directional controls.
/// </summary>
public class Aimer : MonoBehaviour
{
    /// <summary>
    /// The backing field for <see cref="Direction"/>.
    /// </summary>
    private Vector2 _direction;

    /// <summary>
    /// The default direction to face.
    /// </summary>
    public Vector2 DefaultDirection = -Vector2.up;

    /// <summary>
    /// The current cardinal facing direction.
    /// </summary>
    public Vector2 Direction
    {
        get { return _direction; }
        set
        {
            _direction = value;
            
            // Quantize direction to cardinal unit vectors.
            if (_direction != Vector2.zero)
            {
                var absX = Mathf.Abs(_direction.x);
                var absY = Mathf.Abs(_direction.y);

                // Snap to greatest axial component
                if (absX > absY)
                {
                    _direction.y = 0;
                }
                else if (absY > absX)
                {
                    _direction.x = 0;
                }

                // Fully fail over with a diagonal; push horizontally if diagonal is (1, 1)
                else if (absX < 0 && absY > 0)
                {
                    _direction.x = 0;
                }
                else if (absX < 0 && absY < 0)
                {
                    _direction.y = 0;
                }
                else if (absX > 0 && absY < 0)
                {
                    _direction.x = 0;
                }
                else if (absX > 0 && absY > 0)
                {
                    _direction.y = 0;
                }

                // Renormalize to correct precision errors
                _direction.Normalize();
            }
        }
    }
    
    private void Awake()
    {
        // Set initial direction to downwards
        Direction = DefaultDirection;
    }
}

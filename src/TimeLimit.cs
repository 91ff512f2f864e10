using UnityEngine;

/// <summary>
/// Destroys the object after a number of seconds.
/// </summary>
public class TimeLimit : MonoBehaviour
{
    public float Duration = 5.0f;

    private float _time;

    private void Update()
    {
        _time += Time.deltaTime;
        // Scaled time, so the countdown pauses while timeScale is 0.
        if (_time >= Duration)
        {
            Destroy(gameObject);
        }
    }
}

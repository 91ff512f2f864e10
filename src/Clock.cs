using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays the time each game frame.
/// </summary>
public class Clock : MonoBehaviour
{
    public Text TimeText;

    private void Update()
    {
        // Set every frame from the local system clock in the current culture's short format.
        TimeText.text = DateTime.Now.ToShortTimeString();
    }
}

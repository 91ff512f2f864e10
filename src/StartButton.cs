using UnityEngine;

/// <summary>
/// Pops out the start menu.
/// </summary>
public class StartButton : MonoBehaviour
{
    private void OnButtonAction()
    {
        // Only logs; no menu is opened here.
        print("Start button pressed!");
    }
}

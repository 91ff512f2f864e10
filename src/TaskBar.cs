/*
 * Keeps one taskbar button per window in a dictionary keyed by the window. AddTaskButton builds a
 * button from the prefab under the grid, copying the window's icon and a shortened title, and
 * RemoveTaskButton destroys it. Both then redraw every button, marking the one whose window is
 * WindowEntity.TopmostWindow as pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the open windows as task buttons.
/// </summary>
public class TaskBar : MonoBehaviour
{
    public GridLayoutGroup TaskGrid;
    public GameObject TaskButtonPrefab;
    public Sprite TaskButtonUpSprite;
    public Sprite TaskButtonDownSprite;

    private static TaskBar _instance;
    private Dictionary<WindowEntity, GameObject> _taskButtons;

    public static TaskBar Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
        _taskButtons = new Dictionary<WindowEntity, GameObject>();
    }

    public void AddTaskButton(WindowEntity window)
    {
        GameObject button = Instantiate(TaskButtonPrefab) as GameObject;
        button.name = TaskButtonPrefab.name;
        button.transform.SetParent(TaskGrid.transform);
        // SetParent keeps world scale, so the local scale is reset to one afterwards.
        button.transform.localScale = Vector3.one;
        button.transform.FindChild("icon").GetComponent<Image>().sprite = window.Icon.sprite;
        // Keeps the first four characters, e.g. "notes - Textpad" becomes "note..."; the title
        // needs at least four characters.
        button.transform.FindChild("caption").GetComponent<Text>().text = window.Title.text.Substring(0, 4) + "...";
        // Dictionary.Add throws if the window already has a button.
        _taskButtons.Add(window, button);
        RefreshButtonBackgrounds();
    }

    public void RemoveTaskButton(WindowEntity window)
    {
        if (!_taskButtons.ContainsKey(window))
        {
            return;
        }
        Destroy(_taskButtons[window]);
        _taskButtons.Remove(window);
        RefreshButtonBackgrounds();
    }

    private void RefreshButtonBackgrounds()
    {
        foreach (KeyValuePair<WindowEntity, GameObject> pair in _taskButtons)
        {
            if (pair.Key.gameObject == WindowEntity.TopmostWindow.gameObject)
            {
                pair.Value.GetComponent<Image>().sprite = TaskButtonDownSprite;
            }
            else
            {
                pair.Value.GetComponent<Image>().sprite = TaskButtonUpSprite;
            }
        }
    }
}

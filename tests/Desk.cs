using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the level that the start builds and plays it as the start's typed lines.
/// </summary>
internal static class Desk
{
    /// <summary>
    /// Loads the level afresh, with time running and no clips recorded.
    /// </summary>
    public static void Load()
    {
        Time.timeScale = 1;
        DesktopLevel.Start();
        AudioSource.Played.Clear();
    }

    /// <summary>
    /// Plays lines such as "w a 0.2".
    /// </summary>
    public static void Play(params string[] lines)
    {
        foreach (var line in lines)
        {
            Assert.True(Program.Play(line));
        }
    }

    /// <summary>
    /// Loads the level and answers the hints until the hero carries the cursor.
    /// </summary>
    public static void Carry()
    {
        Load();
        Play("wait 1", "w 0.1", "s 0.1", "a 0.1", "d 0.1", "wait 1", "s 0.4", "wait 0.3");
    }

    /// <summary>
    /// Carries the cursor up to the folder, facing it.
    /// </summary>
    public static void WalkToFolder()
    {
        Carry();
        Play("d 0.1", "w 0.6", "wait 0.2");
    }

    /// <summary>
    /// Double-clicks the folder and waits until the hero stands in its window.
    /// </summary>
    public static void OpenFolder()
    {
        WalkToFolder();
        Play("click 0.1", "wait 0.1", "click 0.1", "wait 1");
    }

    /// <summary>
    /// Finds an object by its path from a root, active or not.
    /// </summary>
    public static GameObject Part(string path)
    {
        var names = path.Split('/', 2);
        var root = GameObject.Find(names[0]);
        return names.Length == 1 ? root : root.transform.FindChild(names[1]).gameObject;
    }
}

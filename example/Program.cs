using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: loads the desktop level, then runs frames on typed lines of held inputs and seconds.
/// </summary>
public static class Program
{
    /// <summary>
    /// The length of a frame, in seconds.
    /// </summary>
    public const float FrameLength = 1 / 60f;

    private const string _usage = "usage: [w] [a] [s] [d] [click] [right] [wait] SECONDS, e.g. \"w a 0.2\"";

    private static readonly string[] _inputs = { "w", "a", "s", "d", "click", "right", "wait" };

    public static void Main()
    {
        DesktopLevel.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Play(line) ? Status() : _usage);
        }
    }

    /// <summary>
    /// Holds the inputs of a line, such as "w a 0.2", and runs frames for its seconds; false if the
    /// line can't be read.
    /// </summary>
    public static bool Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || !float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)
            || seconds < 0 || words[..^1].Except(_inputs).Any())
        {
            return false;
        }
        Input.SetAxis("Horizontal", (words.Contains("d") ? 1 : 0) - (words.Contains("a") ? 1 : 0));
        Input.SetAxis("Vertical", (words.Contains("w") ? 1 : 0) - (words.Contains("s") ? 1 : 0));
        Input.SetAxis("Primary", words.Contains("click") ? 1 : 0);
        Input.SetAxis("Secondary", words.Contains("right") ? 1 : 0);
        Input.SetKey(KeyCode.Mouse0, words.Contains("click"));
        Input.SetKey(KeyCode.Mouse1, words.Contains("right"));
        for (int frame = (int)Math.Round(seconds / FrameLength); frame > 0; frame--)
        {
            Engine.Frame(FrameLength);
        }
        return true;
    }

    /// <summary>
    /// One line: the time, the hint, the hero's caption and position, the things with vitals beside
    /// the hero, the cursor, the open windows' titles, the task bar's captions and the clips played
    /// since the last status.
    /// </summary>
    public static string Status()
    {
        var hint = HintIcon.Instance.Bubble.gameObject.activeSelf ? HintIcon.Instance.BubbleText.text : "";
        var hero = Hero.Instance;
        var cursor = GameObject.Find("cursor")?.GetComponent<CursorEntity>();
        var windows = WindowEntity.Windows.Where(w => w != null).Select(w => w.Title.text);
        var things = hero.transform.parent.parent.GetComponentsInChildren<Vitals>().Where(v => v.gameObject != hero.gameObject)
            .Select(v => v.name + " at " + At(v.transform.position));
        var tasks = TaskBar.Instance.TaskGrid.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text);
        var status = FormattableString.Invariant(
            $"{Time.time:0.00}s | hint: {hint} | hero {hero.GetComponent<FileEntity>().Caption.text} at {At(hero.transform.position)} | things: {string.Join(", ", things)} | cursor {(cursor == null ? "hidden" : cursor.IsAcquired ? "carried" : "lying")} | windows: {string.Join(", ", windows)} | tasks: {string.Join(", ", tasks)} | clips: {string.Join(", ", AudioSource.Played)}");
        AudioSource.Played.Clear();
        return status;
    }

    /// <summary>
    /// A position rounded to whole units, as "(x, y)".
    /// </summary>
    private static string At(Vector3 position)
    {
        return FormattableString.Invariant($"({position.x:0}, {position.y:0})");
    }
}

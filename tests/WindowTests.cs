/*
 * Tests desktop files, the windows they open, the close button and the task bar. Tests set up
 * through Desk, post OnPrimaryClick or OnDoubleClick with Send, let time pass, and then check
 * window state, Time.timeScale, the hero's parent and position, the clips played and the task
 * bar's buttons. DoubleClicks is attached to a file to count the OnDoubleClick messages that the
 * file raises on its own object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 9 to 16: files, the windows they open, the close button and the task bar.
/// </summary>
public class WindowTests
{
    /// <summary>
    /// Counts the double clicks that a file sends.
    /// </summary>
    private class DoubleClicks : MonoBehaviour
    {
        /// <summary>
        /// Raised once per OnDoubleClick message delivered to this object.
        /// </summary>
        public int Count;

        private void OnDoubleClick()
        {
            Count++;
        }
    }

    private static void Send(string path, string message)
    {
        // DontRequireReceiver lets a message with no handler pass without an error.
        Desk.Part(path).SendMessage(message, SendMessageOptions.DontRequireReceiver);
    }

    [Fact]
    public void Files_HighlightCountDoubleClicksToggleAndKeepTheirCaption()
    {
        Desk.Carry();
        var file = Desk.Part("desktop/contents/notes");
        var entity = file.GetComponent<FileEntity>();
        var clicks = file.AddComponent<DoubleClicks>();
        Send("desktop/contents/notes", "OnPrimaryClick");
        // Two clicks 0.5 s apart are not a double click, though the second one highlights the file
        // with red below 0.5.
        Desk.Play("wait 0.5");
        Send("desktop/contents/notes", "OnPrimaryClick");
        Desk.Play("wait 0.05");
        Assert.Equal(0, clicks.Count);
        Assert.True(file.GetComponent<Image>().color.r < 0.5f);
        // A third click right after the second makes one double click. A fourth at once after it
        // adds none, so a counted pair is not reused.
        Send("desktop/contents/notes", "OnPrimaryClick");
        Assert.Equal(1, clicks.Count);
        Send("desktop/contents/notes", "OnPrimaryClick");
        Assert.Equal(1, clicks.Count);

        Desk.Play("wait 1");
        // OnToggle(false) fades the file out within 0.3 s, with collider off, alpha 0 and a clear
        // caption. OnToggle(true) re-enables the collider at once.
        entity.OnToggle(false);
        Desk.Play("wait 0.3");
        Assert.False(file.GetComponent<Collider2D>().enabled);
        Assert.Equal(0, file.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0, entity.Caption.color.a);
        entity.OnToggle(true);
        Assert.True(file.GetComponent<Collider2D>().enabled);

        var caption = entity.Caption.gameObject;
        // The caption hangs from the desktop background, not the file. It follows the file by
        // position, 20 units below after a frame, and is destroyed with it.
        Assert.Equal(GameObject.Find("desktop").transform.FindChild("background"), caption.transform.parent);
        file.transform.position += new Vector3(10, 0);
        Desk.Play("wait 0.05");
        Assert.Equal(file.transform.position + new Vector3(0, -20), caption.transform.position);
        Object.Destroy(file);
        Desk.Play("wait 0.05");
        Assert.True(caption == null);
    }

    [Fact]
    public void Folder_OpensItsWindowOnceAndWarpsTheHeroIn()
    {
        Desk.WalkToFolder();
        AudioSource.Played.Clear();
        Desk.Play("click 0.1", "wait 0.1", "click 0.1", "wait 0.05");
        var window = Desk.Part("windows/games").GetComponent<WindowEntity>();
        Assert.True(window.gameObject.activeSelf);
        // Mid-opening, time is paused and the window is still scaling up. After 1 s time resumes
        // and the hero stands in the window's contents at HeroSpawnPoint.
        Assert.Equal(0, Time.timeScale);
        Assert.InRange(window.transform.localScale.x, 0.01f, 0.99f);
        Desk.Play("wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(window.transform.FindChild("contents"), Hero.Instance.transform.parent);
        Assert.Equal(window.HeroSpawnPoint, Hero.Instance.transform.position);
        // Exactly one warp each way and one task button, counted by its one Text.
        Assert.Single(AudioSource.Played, "warp_out");
        Assert.Single(AudioSource.Played, "warp_in");
        Assert.Single(TaskBar.Instance.TaskGrid.GetComponentsInChildren<Text>());

        // A second double click must not open the window again. It stays listed once and time is
        // not paused.
        Send("desktop/contents/games", "OnDoubleClick");
        Desk.Play("wait 0.5");
        Assert.Single(WindowEntity.Windows, w => w == window);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>
    /// Double-clicks a desktop file while carrying the cursor and returns the window it opened.
    /// </summary>
    private static WindowEntity Open(string file, string window)
    {
        // The setup goes through Carry, so the hero already holds the cursor when the file is
        // double-clicked.
        Desk.Carry();
        Send("desktop/contents/" + file, "OnDoubleClick");
        Desk.Play("wait 1");
        var opened = Desk.Part("windows/" + window).GetComponent<WindowEntity>();
        Assert.True(opened.gameObject.activeSelf);
        return opened;
    }

    [Fact]
    public void TextFile_OpensTextpadWithItsText()
    {
        var window = Open("notes", "text_editor");
        // The title joins the file name with the editor's name.
        Assert.Equal("notes.txt - Textpad", window.Title.text);
        Assert.Equal("Buy milk.", window.transform.FindChild("background/text").GetComponent<Text>().text);
    }

    [Fact]
    public void PictureFile_OpensPicpadWithItsPicture()
    {
        var window = Open("photo", "pic_viewer");
        Assert.Equal("photo.png - Picpad", window.Title.text);
        Assert.Equal("photo", window.transform.FindChild("background/picture").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void LoveFile_OpensTheLoveEditorShrinksAwayAndHealsTheHero()
    {
        Desk.Carry();
        var vitals = Hero.Instance.GetComponent<Vitals>();
        // Two damage leaves the hero on 1, so the heal that follows can be seen.
        vitals.ApplyDamage(2);
        var love = Desk.Part("desktop/contents/love");
        Send("desktop/contents/love", "OnDoubleClick");
        Desk.Play("wait 0.5");
        // The love file is destroyed within 0.5 s, and within 2 s more the hero is back at
        // MaxHealth.
        Assert.True(love == null);
        Assert.True(Desk.Part("windows/love_editor").activeSelf);
        Desk.Play("wait 2");
        Assert.Equal(vitals.MaxHealth, vitals.Health);
    }

    [Fact]
    public void CloseButton_EnablesOnceTheWindowIsClearedAndSignals()
    {
        Desk.OpenFolder();
        var close = Desk.Part("windows/games/games_window_frame/close_button").GetComponent<ButtonEntity>();
        var secret = Desk.Part("desktop/contents/secret").GetComponent<FileEntity>();
        // The close button stays disabled while the Quikie lives. Killing it enables the button
        // and shows the secret file within 1 s.
        Assert.True(close.IsDisabled);
        Assert.False(secret.IsVisible);
        Desk.Part("windows/games/contents/quikie").GetComponent<Vitals>().ApplyDamage(2);
        Desk.Play("wait 1");
        Assert.False(close.IsDisabled);
        Assert.True(secret.IsVisible);
    }

    [Fact]
    public void CloseButton_HidesTheWindowAndTheHeroReturns()
    {
        Desk.OpenFolder();
        var window = Desk.Part("windows/games").GetComponent<WindowEntity>();
        // The return point is read before the window closes.
        var returnPoint = window.HeroReturnPoint;
        Desk.Part("windows/games/contents/quikie").GetComponent<Vitals>().ApplyDamage(2);
        // After the Quikie dies, the walk up-right and then up reaches the close button, and the
        // click hides the window. Its scale goes to zero, the task bar empties and the hero
        // returns to the desktop at that point.
        Desk.Play("wait 1", "w d 1.5", "w 0.2", "click 0.1", "wait 1");
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, window.transform.localScale);
        Assert.Empty(TaskBar.Instance.TaskGrid.GetComponentsInChildren<Text>());
        Assert.Equal(Desk.Part("desktop/contents").transform, Hero.Instance.transform.parent);
        Assert.Equal(returnPoint, Hero.Instance.transform.position);
    }

    [Fact]
    public void TaskBar_ListsOpenWindowsAndPressesTheTopmost()
    {
        Desk.OpenFolder();
        // Notes opens while the folder window is already open, so two task buttons exist.
        Send("desktop/contents/notes", "OnDoubleClick");
        Desk.Play("wait 1");
        var bar = TaskBar.Instance;
        var buttons = new List<Transform>();
        // Iterating a Transform yields its children in sibling order, which is also the order in
        // which the windows opened here.
        foreach (Transform button in bar.TaskGrid.transform)
        {
            buttons.Add(button);
        }
        // Captions are cut to four characters plus "...".
        Assert.Equal(new[] { "Game...", "note..." }, buttons.Select(b => b.FindChild("caption").GetComponent<Text>().text));
        Assert.Equal("games_icon", buttons[0].FindChild("icon").GetComponent<Image>().sprite.name);
        Assert.Equal(bar.TaskButtonUpSprite, buttons[0].GetComponent<Image>().sprite);
        // Only the button of the last window opened shows pressed.
        Assert.Equal(bar.TaskButtonDownSprite, buttons[1].GetComponent<Image>().sprite);
        // Removing pic_viewer, which has no button, leaves both buttons in place.
        bar.RemoveTaskButton(Desk.Part("windows/pic_viewer").GetComponent<WindowEntity>());
        Desk.Play("wait 0.05");
        Assert.Equal(2, bar.TaskGrid.GetComponentsInChildren<Text>().Length);
    }
}

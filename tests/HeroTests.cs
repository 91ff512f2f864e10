/*
 * Tests the hero side of the desktop level. Each test rebuilds the level through Desk, by a bare
 * Load or by a longer route such as Carry or OpenFolder, so no test depends on another's
 * leftovers. It then drives frames, either with typed lines such as "d 0.5" or with Input.SetAxis
 * and Engine.Frame, and reads static state back from Controls, Screen, Hero.Instance and
 * AudioSource.Played. Desk.Load empties the played clips, so each sound assertion only sees clips
 * from after the load or after the test's own Clear.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1 to 8 and 23: the game, the controls, the hero, the hints and the cursor.
/// </summary>
public class HeroTests
{
    [Fact]
    public void Game_LocksTheCursorEveryFrame()
    {
        Desk.Load();
        // The cursor is unlocked by hand first, so the assertion only passes if a frame of play
        // locks it again.
        Screen.lockCursor = false;
        Desk.Play("click 0.05");
        Assert.True(Screen.lockCursor);
        Assert.False(Screen.showCursor);
    }

    [Fact]
    public void Controls_GiveAUnitMovementAndTheButtonsEdgesAndTimes()
    {
        Desk.Load();
        Desk.Play("w d 0.05");
        // Holding two keys at once must give a unit vector of about (0.707, 0.707), not (1, 1).
        Assert.Equal(new Vector2(1, 1).normalized, Controls.Movement);
        Desk.Play("click 0.0167");
        // PrimaryDown is an edge. It is true on the first held frame, and after more frames of
        // holding it reads false.
        Assert.True(Controls.PrimaryDown);
        Desk.Play("click 0.0333");
        Assert.False(Controls.PrimaryDown);
        // Holding for 0.0167 s and then 0.0333 s, 0.05 s in all, must count as three frames of
        // PrimaryTime, so this relies on FrameLength being about 0.0167 s.
        Assert.Equal(3 * Program.FrameLength, Controls.PrimaryTime, 4);
        // One idle frame after the release raises PrimaryUp while Primary itself already reads
        // false.
        Desk.Play("wait 0.0167");
        Assert.True(Controls.PrimaryUp);
        Assert.False(Controls.Primary);
    }

    [Fact]
    public void Controls_IgnoreASmallTiltAndAPressWithinTheCooldown()
    {
        Desk.Load();
        // A zero-length line sets the level going. The axes are then set directly to test tilt
        // values that key lines cannot give.
        Desk.Play("wait 0");
        Input.SetAxis("Horizontal", 0.3f);
        Engine.Frame(Program.FrameLength);
        // A tilt of 0.3 counts as none while 0.4 counts as a full unit step right, so the
        // threshold lies between the two.
        Assert.Equal(Vector2.zero, Controls.Movement);
        Input.SetAxis("Horizontal", 0.4f);
        Engine.Frame(Program.FrameLength);
        Assert.Equal(Vector2.right, Controls.Movement);
        // The last press comes one frame after the first is released and must be ignored. One
        // frame later the next press goes through, which bounds the cooldown.
        Desk.Play("click 0.05", "wait 0.0167", "click 0.0167");
        Assert.False(Controls.Primary);
        Desk.Play("click 0.0167");
        Assert.True(Controls.PrimaryDown);
    }

    [Fact]
    public void Hero_WalksFacingItsWayWithPivotAndSprites()
    {
        Desk.Load();
        var hero = Hero.Instance;
        var body = hero.transform.FindChild("body").GetComponent<Image>();
        Desk.Play("d 0.5");
        // Half a second walking right must carry the hero past x = 40, and the cursor pivot must
        // sit at its right-facing spot.
        Assert.True(hero.transform.position.x > 40);
        Assert.Equal(Vector2.right, hero.Aimer.Direction);
        Assert.Equal(hero.CursorPivotRightPosition, hero.CursorPivot.anchoredPosition);
        Assert.StartsWith("hero_right_walk", body.sprite.name);
        // After a short tap up and a rest, the hero keeps facing up. The pivot becomes sibling 0,
        // so in UI order it is drawn before, and so behind, the body.
        Desk.Play("w 0.05", "wait 0.5");
        Assert.Equal(hero.CursorPivotUpPosition, hero.CursorPivot.anchoredPosition);
        Assert.Equal(0, hero.CursorPivot.GetSiblingIndex());
        // The idle sprite name must match exactly, while walking sprites only need the prefix,
        // which lets frame suffixes vary.
        Assert.Equal("hero_up", body.sprite.name);
    }

    [Fact]
    public void Aimer_SnapsToTheGreaterAxisAndADiagonalToTheHorizontal()
    {
        Desk.Load();
        var aimer = Hero.Instance.Aimer;
        // The setter snaps its input. For (0.3, -0.9), |y| is greater, so the result is straight
        // down. For (-1, 1) the axes tie and the horizontal wins, giving left.
        aimer.Direction = new Vector2(0.3f, -0.9f);
        Assert.Equal(-Vector2.up, aimer.Direction);
        aimer.Direction = new Vector2(-1, 1);
        Assert.Equal(-Vector2.right, aimer.Direction);
    }

    [Fact]
    public void HeroCaption_ShowsTwoCharactersPerPointOfHealth()
    {
        Desk.Load();
        // The wait gives the caption a frame to refresh before it is read.
        Desk.Play("wait 0.1");
        var caption = Hero.Instance.GetComponent<FileEntity>().Caption;
        // Full health of 3 gives six characters. After 1.5 damage, 1.5 points give three
        // characters, "<3<".
        Assert.Equal("<3<3<3", caption.text);
        Hero.Instance.GetComponent<Vitals>().ApplyDamage(1.5f);
        Desk.Play("wait 0.05");
        Assert.Equal("<3<", caption.text);
    }

    [Fact]
    public void Hints_FollowTheMovesThenTheCursorThenHide()
    {
        Desk.Load();
        var hint = HintIcon.Instance;
        var cursor = Desk.Part("desktop/contents/cursor");
        // The first hint must be up by 1.1 s.
        Desk.Play("wait 1.1");
        Assert.Equal("Use W, A, S, D to move.", hint.BubbleText.text);
        Desk.Play("w 0.1", "s 0.1", "a 0.1");
        // Three of the four move keys are not enough to bring out the cursor. The fourth, d,
        // brings it out together with the second hint.
        Assert.False(cursor.activeSelf);
        Desk.Play("d 0.1");
        Assert.Equal("It's dangerous to go alone! Take this. ^^", hint.BubbleText.text);
        Assert.True(cursor.activeSelf);
        // Walking down to the cursor picks it up, which is the same route Carry uses, and shows
        // the last hint. The bubble then hides within 5.1 s.
        Desk.Play("wait 1", "s 0.4");
        Assert.Equal("Use your mouse to control it. Good luck!", hint.BubbleText.text);
        Desk.Play("wait 5.1");
        Assert.False(hint.Bubble.gameObject.activeSelf);
    }

    [Fact]
    public void Cursor_IsPickedUpFollowsHoversSwingsAndChangesHands()
    {
        Desk.Carry();
        var cursor = CursorEntity.Instance;
        var hero = Hero.Instance;
        var graphic = cursor.transform.FindChild("graphic");
        Assert.True(cursor.IsAcquired);
        Assert.Contains("pickup", AudioSource.Played);
        Assert.Equal(hero.transform, cursor.transform.parent);
        // The two positions are compared as 2D vectors, so depth is ignored.
        Assert.True(((Vector2)(cursor.transform.position - hero.CursorPivot.position)).magnitude < 1);
        // The graphic bobs about the cursor by sin(Time.time × HoverFrequency) × HoverMagnitude,
        // checked to three decimals against the time of the last frame.
        Assert.Equal(Mathf.Sin(Time.time * cursor.HoverFrequency) * cursor.HoverMagnitude, graphic.position.y - cursor.transform.position.y, 3);
        Desk.Play("click 0.05");
        Assert.Contains("thrust", AudioSource.Played);
        // Mid-swing, the graphic must be stretched on y beyond 1.2.
        Assert.True(graphic.localScale.y > 1.2f);

        // After TakeControl and one frame, the cursor hangs from the desktop instead of the hero.
        // It then follows the mouse: an X axis of 3 over one frame moves it by 3 units.
        cursor.TakeControl();
        Desk.Play("wait 0.05");
        Assert.Equal(GameObject.Find("desktop").transform, cursor.transform.parent);
        float x = cursor.transform.position.x;
        Input.SetAxis("MouseX", 3);
        Engine.Frame(Program.FrameLength);
        // The axis is zeroed right after the frame so that later frames do not keep moving the
        // cursor.
        Input.SetAxis("MouseX", 0);
        Assert.Equal(x + 3, cursor.transform.position.x, 3);
        // GiveControl reparents to the hero at once, without a frame.
        cursor.GiveControl();
        Assert.Equal(hero.transform, cursor.transform.parent);
    }

    /// <summary>
    /// Opens the folder, puts its Quikie where the cursor reaches, heading down, and clicks.
    /// </summary>
    private static GameObject ClickQuikie(string button)
    {
        Desk.OpenFolder();
        var quikie = Desk.Part("windows/games/contents/quikie");
        // The Quikie is placed 24 units above the hero and sent down-left, and the clips are
        // cleared, so only the click's own effects are seen.
        quikie.transform.position = Hero.Instance.transform.position + new Vector3(0, 24);
        quikie.GetComponent<Rigidbody2D>().velocity = new Vector2(-28, -28);
        AudioSource.Played.Clear();
        // The button word is "click" or "right", and it becomes a 0.05 s press.
        Desk.Play(button + " 0.05");
        return quikie;
    }

    [Fact]
    public void PrimaryClick_ClicksPushesAndDamagesWhatTheCursorHits()
    {
        var quikie = ClickQuikie("click");
        // One primary click costs the Quikie one of its two health points, and turns its downward
        // velocity upward.
        Assert.Equal(1, quikie.GetComponent<Vitals>().Health);
        Assert.True(quikie.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.Contains("click", AudioSource.Played);
    }

    [Fact]
    public void SecondaryClick_PushesWithoutHarm()
    {
        var quikie = ClickQuikie("right");
        // A secondary click leaves health at 2 yet still turns the Quikie upward.
        Assert.Equal(2, quikie.GetComponent<Vitals>().Health);
        Assert.True(quikie.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.True(quikie.GetComponent<Image>().color.r < 0.5f);
    }

    [Fact]
    public void HeroDeath_StartsTheLevelAgain()
    {
        Desk.Load();
        // The wait lets the level run a frame before the hero is read.
        Desk.Play("wait 0.05");
        var hero = Hero.Instance;
        hero.GetComponent<Vitals>().ApplyDamage(3);
        Desk.Play("wait 0.05");
        // Unity's overloaded == reports a destroyed object as null, so the old reference reads
        // null while Hero.Instance is a new hero at full health.
        Assert.True(hero == null);
        Assert.Equal(3, Hero.Instance.GetComponent<Vitals>().Health);
    }
}

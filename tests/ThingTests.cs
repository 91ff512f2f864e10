/*
 * Tests the desktop's interactive things: buttons, toggles, fire, hitters, vitals, the Quikie,
 * Accelerate and the clock, shade and fonts. Most tests load the level through Desk, poke an
 * object directly by sending OnPrimaryClick or calling OnToggle, ApplyDamage or Accelerate, and
 * then advance time with "wait" lines. Many assert both before and after a delay, so the wait
 * lengths fix the window in which an effect must happen; shortening a wait can move an assertion
 * to the other side of it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 17 to 22, 24 and 25: buttons, toggles, fire, vitals, chompers and the rest.
/// </summary>
public class ThingTests
{
    [Fact]
    public void Buttons_ShowPressedThenActUnlessDisabled()
    {
        // Console output is captured so that the button's printed line can be read. The finally
        // block restores the real writer even when an assertion throws.
        var stdout = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Desk.Load();
            var start = Desk.Part("taskbar/start_button");
            var button = start.GetComponent<ButtonEntity>();
            var image = start.GetComponent<Image>();
            start.SendMessage("OnPrimaryClick", SendMessageOptions.DontRequireReceiver);
            Desk.Play("wait 0.2");
            // At 0.2 s after the click the down sprite shows and nothing has printed. By 0.3 s the
            // up sprite is back and one line has printed, so the action runs between the two.
            Assert.Equal(button.DownSprite, image.sprite);
            Assert.Equal("", output.ToString());
            Desk.Play("wait 0.1");
            Assert.Equal(button.UpSprite, image.sprite);
            Assert.Equal("Start button pressed!" + Environment.NewLine, output.ToString());

            // A disabled button shows its disabled sprite after a click and prints nothing more.
            button.IsDisabled = true;
            start.SendMessage("OnPrimaryClick", SendMessageOptions.DontRequireReceiver);
            Desk.Play("wait 0.3");
            Assert.Equal(button.DisabledSprite, image.sprite);
            Assert.Equal("Start button pressed!" + Environment.NewLine, output.ToString());
        }
        finally
        {
            Console.SetOut(stdout);
        }
    }

    [Fact]
    public void Checkbox_FlipsThenSignalsItsTargetsInTurn()
    {
        Desk.Load();
        var toggle = Desk.Part("desktop/contents/checkbox").GetComponent<ToggleEntity>();
        var fire = Desk.Part("desktop/contents/fire").GetComponent<Collider2D>();
        var secret = Desk.Part("desktop/contents/secret").GetComponent<FileEntity>();
        // The targets are set by hand: fire first, then secret.
        toggle.Targets = new[] { fire.gameObject, secret.gameObject };
        toggle.SendMessage("OnPrimaryClick", SendMessageOptions.DontRequireReceiver);
        Desk.Play("wait 0.1");
        // The click leaves the toggle unchecked, so the checkbox starts checked.
        Assert.False(toggle.IsChecked);
        // Fire is still on at 0.1 s and off by 0.2 s, so the target is signalled after a delay,
        // not on the click.
        Assert.True(fire.enabled);
        Desk.Play("wait 0.1");
        Assert.False(fire.enabled);

        Desk.Play("wait 0.2");
        toggle.SendMessage("OnPrimaryClick", SendMessageOptions.DontRequireReceiver);
        Desk.Play("wait 0.2");
        Assert.True(toggle.IsChecked);
        // On the second click, fire comes back by 0.2 s while secret only shows by 0.3 s. The
        // second target is signalled later than the first.
        Assert.True(fire.enabled);
        Assert.False(secret.IsVisible);
        Desk.Play("wait 0.1");
        Assert.True(secret.IsVisible);
    }

    [Fact]
    public void RadioButton_OnlyTurnsOnClearsItsExclusionsAndCanNegate()
    {
        Desk.Load();
        var radio = Desk.Part("desktop/contents/checkbox").GetComponent<ToggleEntity>();
        // A copy of the checkbox serves as the other radio button.
        var other = ((GameObject)UnityEngine.Object.Instantiate(radio.gameObject)).GetComponent<ToggleEntity>();
        var fire = Desk.Part("desktop/contents/fire").GetComponent<Collider2D>();
        radio.SendMessage("OnPrimaryClick", SendMessageOptions.DontRequireReceiver);
        // The first click unchecks the radio, so the click after the switch to Radio has something
        // to turn on.
        Desk.Play("wait 0.3");
        radio.ToggleType = ToggleType.Radio;
        radio.Exclusions = new[] { other };
        radio.NegateSignal = true;
        radio.SendMessage("OnPrimaryClick", SendMessageOptions.DontRequireReceiver);
        Desk.Play("wait 0.3");
        // Clicking the unchecked radio turns it on and unchecks the toggle in its Exclusions.
        Assert.True(radio.IsChecked);
        Assert.False(other.IsChecked);
        Assert.False(fire.enabled);

        AudioSource.Played.Clear();
        radio.NegateSignal = false;
        // Clicking a radio that is already checked keeps it checked and plays no "checked" clip.
        radio.SendMessage("OnPrimaryClick", SendMessageOptions.DontRequireReceiver);
        Desk.Play("wait 0.3");
        Assert.True(radio.IsChecked);
        Assert.False(fire.enabled);
        Assert.DoesNotContain("checked", AudioSource.Played);

        other.ToggleType = ToggleType.Radio;
        other.Exclusions = new[] { radio };
        // Once each radio excludes the other, clicking other turns radio off. Clicking radio then
        // wins it back and clears other.
        other.SendMessage("OnPrimaryClick", SendMessageOptions.DontRequireReceiver);
        Desk.Play("wait 0.3");
        radio.SendMessage("OnPrimaryClick", SendMessageOptions.DontRequireReceiver);
        Desk.Play("wait 0.3");
        Assert.True(radio.IsChecked);
        Assert.False(other.IsChecked);
    }

    [Fact]
    public void Fire_StartsByItsColliderAndFollowsItsToggle()
    {
        Desk.Load();
        Desk.Play("wait 0.2");
        var fire = Desk.Part("desktop/contents/fire");
        var flames = fire.transform.FindChild("flames").GetComponent<ParticleSystem>();
        // Flames and sound are already running after 0.2 s, with the collider enabled.
        Assert.True(flames.isPlaying);
        Assert.True(fire.GetComponent<AudioSource>().isPlaying);
        AudioSource.Played.Clear();
        // OnToggle(false) stops collider, flames and sound without a frame passing, and plays
        // exactly one clip.
        fire.GetComponent<Fire>().OnToggle(false);
        Assert.False(fire.GetComponent<Collider2D>().enabled);
        Assert.False(flames.isPlaying);
        Assert.False(fire.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(new[] { "fire_toggle" }, AudioSource.Played);

        // Flames played while the object is inactive must not be left playing on reactivation
        // while the collider is off.
        fire.SetActive(false);
        flames.Play();
        fire.SetActive(true);
        Assert.False(flames.isPlaying);
    }

    [Fact]
    public void Hitter_HurtsTheHeroOncePerHitCooldown()
    {
        Desk.Load();
        var vitals = Hero.Instance.GetComponent<Vitals>();
        // This walk brings the hero into a hitter and costs one point. Another 0.7 s in contact
        // costs nothing, and only a further 0.5 s brings the second hit.
        Desk.Play("s 0.9", "d 1.2");
        Assert.Equal(2, vitals.Health);
        Desk.Play("d 0.7");
        Assert.Equal(2, vitals.Health);
        Desk.Play("d 0.5");
        Assert.Equal(1, vitals.Health);
    }

    [Fact]
    public void Vitals_TakeDamageWithEffectsHealAndIgnoreHitsWhileInvulnerableOrDead()
    {
        Desk.Load();
        Desk.Play("wait 0.15");
        AudioSource.Played.Clear();
        var hero = Hero.Instance;
        var vitals = hero.GetComponent<Vitals>();
        // The second hit lands while the first has made the hero invulnerable, so health drops
        // only once and only one "hurt" clip plays.
        vitals.ApplyDamage(1);
        vitals.ApplyDamage(1);
        Assert.Equal(2, vitals.Health);
        Assert.Equal(new[] { "hurt" }, AudioSource.Played);
        // A "data_splash" child appears at once and is gone within 0.55 s. In between, the hero is
        // tinted with red below 0.5.
        Assert.NotNull(hero.transform.FindChild("data_splash"));
        Desk.Play("wait 0.05");
        Assert.True(hero.GetComponent<Image>().color.r < 0.5f);
        Desk.Play("wait 0.5");
        Assert.Null(hero.transform.FindChild("data_splash"));

        // Heal caps at the maximum, so healing 5 from 2 gives 3.
        vitals.Heal(5);
        Assert.Equal(3, vitals.Health);
        // The wait lets invulnerability lapse. Then 5 damage against 3 health bottoms out at 0,
        // and the next hit is ignored because the hero is dead.
        Desk.Play("wait 0.5");
        vitals.ApplyDamage(5);
        vitals.ApplyDamage(1);
        Assert.Equal(0, vitals.Health);
        // Since the Clear there has been exactly one hurt, one heal and one death clip.
        Assert.Single(AudioSource.Played, "hurt");
        Assert.Single(AudioSource.Played, "heal");
        Assert.Single(AudioSource.Played, "death");
    }

    [Fact]
    public void Quikie_KeepsADiagonalBouncesFlapsAndDiesAway()
    {
        Desk.OpenFolder();
        var quikie = Desk.Part("windows/games/contents/quikie");
        var body = quikie.GetComponent<Rigidbody2D>();
        // The speed equals Speed and |x| equals |y|, so the Quikie moves on a 45° diagonal.
        Assert.Equal(quikie.GetComponent<Quikie>().Speed, body.velocity.magnitude, 3);
        Assert.Equal(Mathf.Abs(body.velocity.x), Mathf.Abs(body.velocity.y), 3);
        // Placed at (90, 20) heading up-right, within 0.3 s it must be heading left, having
        // bounced.
        quikie.transform.position = new Vector3(90, 20);
        body.velocity = new Vector2(28, 28);
        Desk.Play("wait 0.3");
        Assert.True(body.velocity.x < 0);

        var mouth = quikie.transform.FindChild("body").GetComponent<Image>();
        // Select is lazy, so the twenty 0.05 s waits only run when Distinct().Count() enumerates
        // them. Over that second the mouth must show exactly two sprite names.
        var sprites = Enumerable.Range(0, 20).Select(i =>
        {
            Desk.Play("wait 0.05");
            return mouth.sprite.name;
        });
        Assert.Equal(2, sprites.Distinct().Count());

        // Two damage kills the Quikie. At 0.25 s it is mid-shrink, fading and captionless, and by
        // 0.75 s it is destroyed.
        quikie.GetComponent<Vitals>().ApplyDamage(2);
        Desk.Play("wait 0.25");
        Assert.InRange(quikie.transform.localScale.x, 0.1f, 0.9f);
        Assert.True(mouth.color.a < 0.9f);
        Assert.False(quikie.GetComponent<FileEntity>().Caption.enabled);
        Desk.Play("wait 0.5");
        Assert.True(quikie == null);
    }

    [Fact]
    public void Accelerate_ApproachesTheTargetVelocityByTheRules()
    {
        Desk.Load();
        Desk.Play("wait 0.05");
        // The games file's body is the subject, after one frame of play.
        var body = Desk.Part("desktop/contents/games").GetComponent<Rigidbody2D>();
        // With a target of 10 and a rate of 60, one call changes velocity by only 1. The next
        // call, to a target of 1.5, is within a step and lands on it exactly, and the body then
        // keeps moving right.
        Assert.Equal(new Vector2(1, 0), body.Accelerate(new Vector2(10, 0), 60));
        Assert.Equal(new Vector2(1.5f, 0), body.Accelerate(new Vector2(1.5f, 0), 60));
        float x = body.position.x;
        Desk.Play("wait 0.05");
        Assert.True(body.position.x > x);

        // A leftover velocity of 0.03 snaps to zero toward a zero target even at rate 0.
        body.velocity = new Vector2(0.03f, 0);
        Assert.Equal(Vector2.zero, body.Accelerate(Vector2.zero, 0));
        body.velocity = new Vector2(0, 5);
        // preserveY keeps the y velocity of 5 despite the target of -10.
        Assert.Equal(new Vector2(0, 5), body.Accelerate(new Vector2(0, -10), 60, preserveY: true));
        body.isKinematic = true;
        // A kinematic body gets zero back, and its velocity is left untouched.
        Assert.Equal(Vector2.zero, body.Accelerate(new Vector2(10, 0), 60));
        Assert.Equal(new Vector2(0, 5), body.velocity);
    }

    [Fact]
    public void ClockShadeAndFonts_ShowTheTimeFadeInAndSharpen()
    {
        Desk.Load();
        // Times are read before and after the wait, so the test still passes when the minute ticks
        // over.
        var before = DateTime.Now.ToShortTimeString();
        Desk.Play("wait 0.5");
        var time = Desk.Part("taskbar/clock").GetComponent<Text>().text;
        Assert.Contains(time, new[] { before, DateTime.Now.ToShortTimeString() });
        // After 0.5 s the shade's alpha is 0.5, and the first font's texture uses point filtering.
        Assert.Equal(0.5f, Desk.Part("shade").GetComponent<Image>().color.a, 3);
        Assert.Equal(FilterMode.Point, Desk.Part("game").GetComponent<FontHelper>().Fonts[0].material.mainTexture.filterMode);
    }
}

/*
 * Builds the desktop level's object tree in code, registers it as level 0 and loads it. Start adds
 * Build to Application.Levels only when the list is empty. Engine.Load then runs Build while
 * wake-ups are held, so no Awake or OnEnable fires before every field is set. Build makes a game
 * root, the desktop with its contents (hero, cursor, files, fire, checkbox), hidden windows, a
 * task bar, two registered prefabs, a hint icon and a shade. The helpers Node, Body, File, Walk,
 * Button and Window make the shapes that repeat. Creation order matters, because the engine sends
 * Start and Update to behaviours in the order their objects were made.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the desktop level as Unity would load it from the scene; art and sounds are named blank
/// placeholders.
/// </summary>
public static class DesktopLevel
{
    /// <summary>
    /// Registers the level as level 0, once, and loads it.
    /// </summary>
    public static void Start()
    {
        // Build is appended only to an empty list, so a second Start reuses whatever sits at index
        // 0 instead of adding an entry that Load(0) would never reach.
        if (Application.Levels.Count == 0)
        {
            Application.Levels.Add(Build);
        }
        // Load destroys every root with its children and resets physics. It runs Build with the
        // hold raised, then wakes each root that is active, so objects made inactive stay asleep.
        Engine.Load(0);
    }

    /// <summary>
    /// Builds the objects of the level.
    /// </summary>
    public static void Build()
    {
        // This root is made first, so its behaviours lead the per-frame order.
        var game = Node("game", null, 0, 0);
        game.AddComponent<Game>();
        game.AddComponent<Controls>();
        game.AddComponent<FontHelper>().Fonts = new[] { new Font("pixel") };

        // A sizeDelta of 640 by 400 gives half extents of 320 and 200. The taskbar at y -190 and
        // its buttons at x ±290 fall inside those halves.
        var desktop = Node("desktop", null, 0, 0);
        ((RectTransform)desktop.transform).sizeDelta = new Vector2(640, 400);
        Node("background", desktop.transform, 0, 0);
        // The hero must stay a direct child of contents: Program.Status climbs two parents from
        // the hero to reach desktop and lists the Vitals under it.
        var contents = Node("contents", desktop.transform, 0, 0).transform;
        // One clip is shared by every ClickResponder and button built here.
        var click = new AudioClip("click");

        // Unlike the other files, which use drag 10, the hero gets drag 0 and an empty caption.
        var hero = File("hero", contents, 0, 0, "", 0);
        Node("body", hero.transform, 0, 0).AddComponent<Image>();
        Node("cursor_pivot", hero.transform, 0, 0);
        hero.AddComponent<Aimer>();
        var vitals = hero.AddComponent<Vitals>();
        vitals.HitSound = new AudioClip("hurt");
        vitals.HealSound = new AudioClip("heal");
        vitals.DeathSound = new AudioClip("death");
        var player = hero.AddComponent<Hero>();
        player.MaxSpeed = 120;
        player.Acceleration = 1200;
        player.CursorPivotUpPosition = new Vector2(8, 4);
        player.CursorPivotDownPosition = new Vector2(-8, -4);
        player.CursorPivotRightPosition = new Vector2(6, -6);
        player.CursorPivotLeftPosition = new Vector2(-6, -6);
        player.ClickDistance = 24;
        player.WarpOutSound = new AudioClip("warp_out");
        player.WarpInSound = new AudioClip("warp_in");
        player.UpIdleSprite = new Sprite("hero_up");
        player.DownIdleSprite = new Sprite("hero_down");
        player.RightIdleSprite = new Sprite("hero_right");
        player.LeftIdleSprite = new Sprite("hero_left");
        // Each walk set holds four frames, made by Walk.
        player.UpWalkSprites = Walk("hero_up_walk");
        player.DownWalkSprites = Walk("hero_down_walk");
        player.RightWalkSprites = Walk("hero_right_walk");
        player.LeftWalkSprites = Walk("hero_left_walk");

        var cursor = Node("cursor", contents, 0, -40);
        // Drag 0, and a trigger, so the cursor's 12 by 12 box reports overlaps rather than pushing
        // bodies.
        Body(cursor, 12, 12, 0).isTrigger = true;
        Node("graphic", cursor.transform, 0, 0).AddComponent<Image>();
        var hand = cursor.AddComponent<CursorEntity>();
        hand.HoverMagnitude = 2;
        hand.HoverFrequency = 4;
        hand.FollowStrength = 10;
        hand.FollowAcceleration = 2000;
        hand.TurnStrength = 10;
        hand.SnapStrength = 30;
        hand.KnockbackForce = 40;
        hand.ClickDamage = 1;
        hand.PickupSound = new AudioClip("pickup");
        hand.ThrustSound = new AudioClip("thrust");
        // It is deactivated while wake-ups are held, so Load skips it and its Awake waits until
        // something activates it.
        cursor.SetActive(false);

        var folder = File("games", contents, 0, 60, "Games", 10);
        folder.AddComponent<FolderEntity>();
        // notes and photo keep the added component rather than the object, so the loop below
        // reaches them through gameObject.
        var notes = File("notes", contents, -60, 60, "notes.txt", 10).AddComponent<TextFileEntity>();
        notes.Text = "Buy milk.";
        var photo = File("photo", contents, 60, 60, "photo.png", 10).AddComponent<PictureFileEntity>();
        photo.Picture = new Sprite("photo");
        var love = File("love", contents, 120, 60, "love", 10);
        love.AddComponent<TextFileEntity>();
        var secret = File("secret", contents, -150, -100, "secret.txt", 10);
        // The secret file starts invisible through its CanvasGroup; the games window later lists
        // it in ToToggleOnAfterClear.
        secret.GetComponent<CanvasGroup>().alpha = 0;
        secret.AddComponent<TextFileEntity>().Text = "You found it.";
        // Every desktop file except the hero gets a ClickResponder; quikie gets its own further
        // down.
        foreach (var file in new[] { folder, notes.gameObject, photo.gameObject, love, secret })
        {
            file.AddComponent<ClickResponder>().ClickSound = click;
        }

        var fire = Node("fire", contents, 150, -100);
        // The fire has a collider but no Rigidbody2D, unlike the files, which get both through
        // Body.
        fire.AddComponent<Collider2D>().size = new Vector2(24, 24);
        fire.AddComponent<AudioSource>();
        fire.AddComponent<Fire>().ToggleSound = new AudioClip("fire_toggle");
        fire.AddComponent<Hitter>().Damage = 1;
        Node("flames", fire.transform, 0, 0).AddComponent<ParticleSystem>();

        var checkbox = Node("checkbox", contents, 150, -60);
        checkbox.AddComponent<Image>();
        checkbox.AddComponent<Collider2D>().size = new Vector2(16, 16);
        checkbox.AddComponent<ClickResponder>().ClickSound = click;
        var toggle = checkbox.AddComponent<ToggleEntity>();
        // An empty array rather than null, so the toggle starts with no exclusions to iterate.
        toggle.Exclusions = new ToggleEntity[0];
        toggle.Targets = new[] { fire };
        toggle.CheckedSound = new AudioClip("checked");
        // A full check mark: checked, as the fire is lit.
        Node("check", checkbox.transform, 0, 0).AddComponent<Image>();

        // Windows hang under their own root, outside desktop, so Status's walk over desktop does
        // not reach them.
        var windows = Node("windows", null, 0, 0).transform;
        var buttonSprites = new[] { new Sprite("button_up"), new Sprite("button_down"), new Sprite("button_disabled") };
        var games = Window("games", windows, 8, "Games", buttonSprites, click);
        games.ToToggleOnAfterClear = new[] { secret };
        // FindChild reaches the contents node that Window made, so quikie sits inside that
        // window's four walls.
        var quikie = File("quikie", games.transform.FindChild("contents"), 40, 20, "quikie.exe", 0);
        Node("body", quikie.transform, 0, 0).AddComponent<Image>();
        var chomper = quikie.AddComponent<Quikie>();
        chomper.OpenMouthSprite = new Sprite("quikie_open");
        chomper.ClosedMouthSprite = new Sprite("quikie_closed");
        chomper.MinMouthMoveTime = 0.1f;
        chomper.MaxMouthMoveTime = 0.3f;
        chomper.Speed = 40;
        chomper.Acceleration = 400;
        chomper.DyingSpeed = 2;
        var quikieVitals = quikie.AddComponent<Vitals>();
        quikieVitals.MaxHealth = 2;
        quikieVitals.HitCooldown = 0.2f;
        quikieVitals.HitSound = new AudioClip("squeak");
        quikieVitals.DeathSound = new AudioClip("crunch");
        quikie.AddComponent<ClickResponder>().ClickSound = click;
        var editor = Window("text_editor", windows, 9, "", buttonSprites, click);
        // The text lands under the editor's background child, not under its contents.
        Node("text", editor.transform.FindChild("background"), 0, 0).AddComponent<Text>();
        var viewer = Window("pic_viewer", windows, 10, "", buttonSprites, click);
        Node("picture", viewer.transform.FindChild("background"), 0, 0).AddComponent<Image>();
        Window("love_editor", windows, 11, "Love Editor", buttonSprites, click);

        var taskbar = Node("taskbar", null, 0, -190);
        var bar = taskbar.AddComponent<TaskBar>();
        bar.TaskGrid = Node("grid", taskbar.transform, -200, 0).AddComponent<GridLayoutGroup>();
        bar.TaskButtonUpSprite = new Sprite("task_up");
        bar.TaskButtonDownSprite = new Sprite("task_down");
        // Made as a root, then Register removes it and its children from the engine's object list.
        // Load therefore never wakes it and frames never update it.
        var taskButton = Node("task_button", null, 0, 0);
        taskButton.AddComponent<Image>();
        Node("icon", taskButton.transform, -20, 0).AddComponent<Image>();
        Node("caption", taskButton.transform, 10, 0).AddComponent<Text>();
        Resources.Register("task_button", taskButton);
        bar.TaskButtonPrefab = taskButton;
        // Button returns the node, so the StartButton is added to the same object.
        Button(Node("start_button", taskbar.transform, -290, 0), buttonSprites, click).AddComponent<StartButton>();
        var clock = Node("clock", taskbar.transform, 290, 0);
        clock.AddComponent<Clock>().TimeText = clock.AddComponent<Text>();

        var splash = Node("data_splash", null, 0, 0);
        splash.AddComponent<TimeLimit>().Duration = 0.5f;
        splash.AddComponent<ParticleSystem>().isPlaying = true;
        // Registered like the task button, so the splash itself never runs a frame or plays in the
        // scene.
        Resources.Register("data_splash", splash);

        var hint = Node("hint_icon", null, 260, 150).AddComponent<HintIcon>();
        hint.Bubble = Node("bubble", hint.transform, -80, 0).AddComponent<Image>();
        hint.BubbleText = Node("text", hint.Bubble.transform, 0, 0).AddComponent<Text>();
        // Status shows the hint text only while this bubble is activeSelf.
        hint.Bubble.gameObject.SetActive(false);
        hint.HintSound = new AudioClip("hint");
        hint.AppearSound = new AudioClip("appear");
        // This links to the cursor's component even though the cursor object is still inactive.
        hint.CursorEntity = hand;

        // The shade is made last, so its behaviour runs after all others each frame.
        var shade = Node("shade", null, 0, 0);
        shade.AddComponent<Image>();
        shade.AddComponent<Shade>().ClearSpeed = 1;
    }

    /// <summary>
    /// Makes an object under a parent at a local position.
    /// </summary>
    private static GameObject Node(string name, Transform parent, float x, float y)
    {
        var node = new GameObject(name);
        // A null parent makes a root, which Load later destroys together with its children.
        node.transform.SetParent(parent);
        node.transform.localPosition = new Vector3(x, y);
        return node;
    }

    /// <summary>
    /// Gives an object a body with some drag, and a box collider.
    /// </summary>
    private static Collider2D Body(GameObject node, float width, float height, float drag)
    {
        // Body returns the collider so that callers can set isTrigger, as the cursor does.
        node.AddComponent<Rigidbody2D>().drag = drag;
        var box = node.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    /// <summary>
    /// Makes a file: an icon with a body and a caption that follows it on the background.
    /// </summary>
    private static GameObject File(string name, Transform parent, float x, float y, string caption, float drag)
    {
        var file = Node(name, parent, x, y);
        file.AddComponent<Image>();
        // The CanvasGroup gives each file an alpha to set, as the secret file's 0 does.
        file.AddComponent<CanvasGroup>();
        Body(file, 24, 24, drag);
        file.AddComponent<FileEntity>().AppearSound = new AudioClip("appear");
        // The caption sits 20 units below the centre, just under the 24-unit icon, whose lower
        // edge is at -12.
        var label = Node("caption", file.transform, 0, -20);
        label.AddComponent<Text>().text = caption;
        label.AddComponent<FileCaption>();
        return file;
    }

    private static Sprite[] Walk(string name)
    {
        // For example, Walk("hero_up_walk") yields sprites named "hero_up_walk0" through
        // "hero_up_walk3".
        return Enumerable.Range(0, 4).Select(i => new Sprite(name + i)).ToArray();
    }

    /// <summary>
    /// Makes an object a button with the up, down and disabled sprites.
    /// </summary>
    private static GameObject Button(GameObject node, Sprite[] sprites, AudioClip click)
    {
        // The sprite array needs at least three entries, in the order up, down, disabled; the
        // Image starts on the up sprite.
        node.AddComponent<Image>().sprite = sprites[0];
        node.AddComponent<Collider2D>().size = new Vector2(16, 16);
        node.AddComponent<ClickResponder>().ClickSound = click;
        var button = node.AddComponent<ButtonEntity>();
        button.UpSprite = sprites[0];
        button.DownSprite = sprites[1];
        button.DisabledSprite = sprites[2];
        return node;
    }

    /// <summary>
    /// Makes a hidden window on its own layer: a frame with title, icon and close button, contents
    /// walled in, with the hero's spawn point, and a background.
    /// </summary>
    private static WindowEntity Window(string name, Transform windows, int layer, string title, Sprite[] buttonSprites, AudioClip click)
    {
        var node = Node(name, windows, 0, 20);
        // Only the window root gets this layer; its children are made by Node and keep their own.
        node.layer = layer;
        node.AddComponent<CanvasGroup>();
        var window = node.AddComponent<WindowEntity>();
        // Both lists start empty rather than null; callers such as the games window replace them.
        window.ToToggleOnAfterClear = new GameObject[0];
        window.ToToggleOffAfterClear = new GameObject[0];
        // The frame sits 70 units above the window's centre, just above the top wall at 65.
        var frame = Node(name + "_window_frame", node.transform, 0, 70).transform;
        Node("title", frame, -40, 0).AddComponent<Text>().text = title;
        Node("icon", frame, -90, 0).AddComponent<Image>().sprite = new Sprite(name + "_icon");
        Button(Node("close_button", frame, 90, 0), buttonSprites, click).AddComponent<CloseButton>();
        var contents = Node("contents", node.transform, 0, 0).transform;
        Node("hero_spawn", contents, 0, -30);
        // Each tuple is x, y, width, height. The side walls at x ±110 are 10 wide, so their inner
        // edges are at ±105. The top and bottom walls at y ±65 are 10 tall, so their inner edges
        // are at ±60. The space left is 210 by 120, and the spawn point at y -30 lies inside it.
        // The horizontal walls span x ±115, so they overlap the side walls at the corners.
        foreach (var (x, y, width, height) in new[] { (-110, 0, 10, 140), (110, 0, 10, 140), (0, 65, 230, 10), (0, -65, 230, 10) })
        {
            Node("wall", contents, x, y).AddComponent<Collider2D>().size = new Vector2(width, height);
        }
        Node("background", node.transform, 0, 0);
        // The window is hidden, so Load's wake pass skips it until something activates it.
        node.SetActive(false);
        return window;
    }
}

// Does the Unity host's part of loading the scene: lays the scene in code as the Inspector would hold
// it, connects four pads, plays commands typed on standard input and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Layer number of the arena blocks. Block puts every block on it, and Player shifts 1 by it to
    /// build the hook's mask.
    /// </summary>
    const int Hookable = 8;
    /// <summary>
    /// Clickable buttons by lowercased name, each with its object and action. Button adds only
    /// buttons that have a press, and Lay empties the map so no entry outlives its scene.
    /// </summary>
    static readonly Dictionary<string, (GameObject button, Action press)> buttons = new Dictionary<string, (GameObject, Action)>();

    public static void Main()
    {
        Lay();
        // Lay only builds. This first Frame switches the engine to running, so every laid
        // behaviour gets Awake and Start before any command is read.
        Engine.Frame();
        string line;
        // Reading stops at end of input, or as soon as Application.Quit has set Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Play(line.Trim());
        }
    }

    /// <summary>
    /// Lays the scene in a fresh engine and returns the camera, which holds CameraScript and Ajastin.
    /// </summary>
    public static GameObject Lay()
    {
        // Reset empties the engine's objects, queues, contacts and axes, and the button map is
        // cleared too. Calling Lay again therefore builds a new scene from nothing, not on top of
        // the old one.
        Engine.Reset();
        buttons.Clear();
        // From here on GetJoystickNames reports four pads, Pad 1 to Pad 4.
        Input.Connect(4);
        GameObject camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0f, 5f, -15f);
        CameraScript cam = camera.AddComponent<CameraScript>();
        Ajastin timer = camera.AddComponent<Ajastin>();
        AudioSource audio = camera.AddComponent<AudioSource>();

        // The ground and both platforms carry the Ground tag. The ceiling does not, though all
        // four blocks sit on the hookable layer.
        Block("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(24f, 1f, 4f)).tag = "Ground";
        Block("Platform 1", new Vector3(-6f, 3.25f, 0f), new Vector3(4f, 0.5f, 4f)).tag = "Ground";
        Block("Platform 2", new Vector3(6f, 3.25f, 0f), new Vector3(4f, 0.5f, 4f)).tag = "Ground";
        Block("Ceiling", new Vector3(0f, 12.5f, 0f), new Vector3(24f, 1f, 4f));
        // Spawn points sit at x -9, -3, 3 and 9 on y 0, named Spawn 1 to Spawn 4. Player puts
        // player n at spawn n-1.
        Transform[] spawnPoints = new float[] { -9f, -3f, 3f, 9f }.Select((x, i) => Place(new GameObject("Spawn " + (i + 1)), x, 0f).transform).ToArray();

        Sprite[] weaponSprites = new[] { "katana", "bazooka", "rifle", "pistol" }.Select(n => new Sprite(n)).ToArray();
        // Prefab takes the weapons, the icon and the projectiles out of the running scene. They
        // get no messages and serve only as originals for Instantiate.
        GameObject[] weapons = new[] { "Katana", "Bazooka", "Rifle", "Pistol" }.Select(n => Prefab(n, typeof(Animator))).ToArray();
        GameObject icon = Prefab("Icon", typeof(SpriteRenderer));
        GameObject rocket = Projectile("Rocket", typeof(Explosion), 0.3f);
        GameObject bomb = Projectile("Bomb", typeof(Explosion), 0.3f);
        GameObject shot = Projectile("Bullet", typeof(bullet), 0.1f);
        // Bullets are set back to falling. Rockets and bombs stay weightless.
        shot.GetComponent<Rigidbody>().useGravity = true;
        // Light enough that the shot's push carries it about 17 units before it falls to its own height.
        shot.GetComponent<Rigidbody>().mass = 0.009f;

        GameObject canvas = new GameObject("Canvas");
        // The Start click calls the camera script's button handler with 0. That is the same index
        // the Start button has in cam.btn.
        GameObject start = Button("Start", "Start", canvas, () => cam.button(0));
        GameObject[] joins = Enumerable.Range(1, 4).Select(n => Button("Join " + n, "Press (A)", canvas, null)).ToArray();
        GameObject countdown = Widget<Image>("Countdown", canvas).gameObject;
        countdown.SetActive(false);
        Text timerText = Widget<Text>("Timer", canvas);
        Image gameOver = Widget<Image>("Game over", canvas);
        gameOver.sprite = new Sprite("GAME OVER");
        // One empty HUD object per player. Player later fills it with that player's two sliders
        // and gun image.
        GameObject[] huds = Enumerable.Range(1, 4).Select(n => Child(new GameObject("HUD " + n), canvas, 0f)).ToArray();
        GameObject pauseScreen = Widget<Text>("Pause", canvas).gameObject;
        pauseScreen.GetComponent<Text>().text = "PAUSED";
        QuitScript quit = null;
        // quit is declared first so the lambda captures the variable. It holds the QuitScript on
        // the button once Button returns, and the lambda reads it only when clicked.
        quit = Button("Quit", "Quit", pauseScreen, () => quit.Quit()).AddComponent<QuitScript>();
        // Hiding the pause screen also hides its Quit button, so Click refuses quit until the
        // pause screen is shown again.
        pauseScreen.SetActive(false);
        GameObject leaderboard = Widget<ScoreSystem>("Leaderboard", canvas).gameObject;
        // Restart sits under the leaderboard, so it can be clicked only while the leaderboard is
        // shown. Its action is the timer's restart method.
        Button("Restart", "Restart", leaderboard, timer.restart);
        leaderboard.SetActive(false);

        // All four players share this one array. Each Player call stores it in PlayerCombat while
        // it is still being filled, and it is complete before any frame runs.
        GameObject[] players = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            players[i] = Player(i + 1, spawnPoints, huds[i], players, weaponSprites, weapons, icon, rocket, shot);
        }

        // The bomb rain hangs at y 10.5, below the ceiling's underside at 12.5 - 0.5 = 12. It
        // drops between x -11 and 11, inside the ground's span of -12 to 12.
        GameObject rain = Place(new GameObject("Bomb rain"), 0f, 10.5f);
        PommiSade pommiSade = rain.AddComponent<PommiSade>();
        pommiSade.Bomb = bomb;
        pommiSade.min_X = -11f;
        pommiSade.max_X = 11f;
        rain.SetActive(false);

        cam.Players = players;
        cam.ActivePlayers = new bool[4];
        // Index 0 of cam.btn is Start, and indexes 1 to 4 are Join 1 to Join 4.
        cam.btn = new[] { start }.Concat(joins).ToArray();
        cam.Offset = new Vector3(0f, 1f, -10f);
        cam.Pos = Enumerable.Repeat(Vector3.zero, 4).ToList();
        cam.xPositions = new float[4];
        cam.yPositions = new float[4];
        cam.Go = new[] { "1", "2", "3", "GO" }.Select(n => new Sprite(n)).ToArray();
        cam.Img = countdown;
        cam.Bars = huds;
        cam.piipuup = audio;
        cam.ended = new AudioClip("beep");
        cam.pauseUI = pauseScreen;
        cam.Pommisade = rain;
        timer.TimerUI = timerText;
        timer.GameOver = gameOver;
        timer.Leaderboard = leaderboard;
        timer.Pommisade = rain;

        // Widget added this ScoreSystem when the leaderboard was made. Its rows are Text children
        // of the leaderboard.
        ScoreSystem score = leaderboard.GetComponent<ScoreSystem>();
        score.leaderboardTexts = Enumerable.Range(1, 4).Select(n => Widget<Text>("Row " + n, leaderboard)).ToArray();
        score.players = players;
        // One empty score string and zero kills per player, in player order.
        score.playerScores = Enumerable.Repeat("", 4).ToList();
        score.killsList = Enumerable.Repeat(0, 4).ToList();
        canvas.AddComponent<StartHud>().Players = players;
        return camera;
    }

    static GameObject Player(int number, Transform[] spawnPoints, GameObject hud, GameObject[] players, Sprite[] weaponSprites, GameObject[] weapons, GameObject icon, GameObject rocket, GameObject shot)
    {
        GameObject player = Place(new GameObject("Player " + number) { tag = "Player" }, spawnPoints[number - 1].position.x, 0f);
        Rigidbody body = player.AddComponent<Rigidbody>();
        // Locking z position and all rotation keeps the player moving in the arena's x-y plane.
        body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        BoxCollider box = player.AddComponent<BoxCollider>();
        // Centred 1 up and 2 tall, the box spans from the object's origin at the feet to 2 above
        // it.
        box.center = new Vector3(0f, 1f, 0f);
        box.size = new Vector3(1f, 2f, 1f);
        player.AddComponent<Animator>();
        // Aim sits 1 up, level with the box's centre. Movement uses it as aimPoint, and the hook's
        // object hangs under it.
        GameObject aim = Child(new GameObject("Aim"), player, 1f);
        GameObject hookObject = Child(new GameObject("Hook"), aim, 0f);

        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.speed = 6f;
        movement.jumpForce = 8f;
        movement.PlayerNum = number.ToString();
        movement.aimPoint = aim.transform;

        PlayerCombat combat = player.AddComponent<PlayerCombat>();
        // Each player's bars and gun image carry its number and go into its own HUD. Widget gives
        // the sliders a maximum of 100.
        combat.healthBar = Widget<Slider>("Health " + number, hud);
        combat.energyBar = Widget<Slider>("Energy " + number, hud);
        combat.gunHudImage = Widget<Image>("Gun " + number, hud);
        combat.gunSprite = weaponSprites;
        combat.spawnPoints = spawnPoints;
        combat.Players = players;

        Guns guns = player.AddComponent<Guns>();
        guns.Image = icon;
        guns.Sprite = weaponSprites;
        guns.Prefabs = weapons;
        guns.Ammo1 = rocket;
        guns.Ammo2 = shot;
        player.AddComponent<Melee>();

        NinjaHookv2 hook = hookObject.AddComponent<NinjaHookv2>();
        hook.ropeStart = hookObject.transform;
        hook.player = player.transform;
        hook.rb = body;
        // 1 << 8 = 256, a mask with only the Hookable layer's bit set.
        hook.whatsHookable = 1 << Hookable;
        // The rope's line starts hidden. Show reports a player as hooked while this renderer is
        // enabled.
        hookObject.AddComponent<LineRenderer>().enabled = false;
        return player;
    }

    static GameObject Block(string name, Vector3 position, Vector3 size)
    {
        // The size goes on the collider, not on the transform.
        GameObject block = new GameObject(name) { layer = Hookable };
        block.transform.position = position;
        block.AddComponent<BoxCollider>().size = size;
        return block;
    }

    static GameObject Place(GameObject gameObject, float x, float y)
    {
        gameObject.transform.position = new Vector3(x, y, 0f);
        return gameObject;
    }

    static GameObject Child(GameObject child, GameObject parent, float height)
    {
        // Parenting first keeps the world position. The localPosition set next then places the
        // child at the given height straight above the parent's origin.
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(0f, height, 0f);
        return child;
    }

    static GameObject Prefab(string name, Type component)
    {
        GameObject prefab = new GameObject(name);
        prefab.AddComponent(component);
        return Engine.Prefab(prefab);
    }

    /// <summary>
    /// Rockets, bombs and bullets: a small box on a body without gravity.
    /// </summary>
    static GameObject Projectile(string name, Type script, float size)
    {
        GameObject prefab = Prefab(name, script);
        // These are added after Prefab took the object out of the scene. They still belong to the
        // prefab and are copied with it.
        prefab.AddComponent<BoxCollider>().size = Vector3.one * size;
        prefab.AddComponent<Rigidbody>().useGravity = false;
        return prefab;
    }

    static T Widget<T>(string name, GameObject parent) where T : Component
    {
        T widget = Child(new GameObject(name), parent, 0f).AddComponent<T>();
        if (widget is Slider slider)
        {
            slider.maxValue = 100f;
        }
        return widget;
    }

    /// <summary>
    /// A button with a Text child that shows the label; a click calls press while it is shown. Join
    /// buttons have no press: the pads press them.
    /// </summary>
    static GameObject Button(string name, string label, GameObject parent, Action press)
    {
        // The object is named with a " button" suffix, and its Text child carries the bare name.
        // For example, "Restart button" holds "Restart", whose text is the label.
        GameObject button = Child(new GameObject(name + " button"), parent, 0f);
        Widget<Text>(name, button).text = label;
        if (press != null)
        {
            // The key is the lowercased name, so Restart is clicked with "click restart". A later
            // button of the same name replaces the entry.
            buttons[name.ToLowerInvariant()] = (button, press);
        }
        return button;
    }

    public static bool Click(string name)
    {
        // The name must already be lowercase to match. A name not in the map, or a button under a
        // hidden parent, is refused with a message and false.
        if (!buttons.TryGetValue(name, out var button) || !button.button.activeInHierarchy)
        {
            Console.WriteLine("no " + name + " button is shown");
            return false;
        }
        button.press();
        return true;
    }

    static void Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Axis names may contain spaces: every word between the first and the last forms the axis.
        // For example, "hold Horizontal 1 -1" sets axis "Horizontal 1" to -1.
        string axis = string.Join(" ", words.Skip(1).Take(words.Length - 2));
        if (words.Length > 2 && words[0] == "hold" && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            Input.SetAxis(axis, value);
        }
        else if (words.Length > 1 && words[0] == "release")
        {
            // release takes every word after it as the axis name and sets that axis back to 0.
            Input.SetAxis(string.Join(" ", words.Skip(1)), 0f);
        }
        else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // Run plays seconds / 0.02 frames, rounded: "wait 1" runs 50 frames and "wait 0.5"
            // runs 25.
            Engine.Run(seconds);
        }
        else if (words.Length == 2 && words[0] == "click" && buttons.ContainsKey(words[1]))
        {
            // Only registered names get this far. Any other click, such as a join button, falls
            // through to unknown command, and Click still refuses a hidden button.
            Click(words[1]);
        }
        else if (line == "show")
        {
            Show();
        }
        else if (line != "")
        {
            Console.WriteLine("unknown command: " + line);
        }
    }

    /// <summary>
    /// Prints each shown text, image and slider, the camera and each object in the arena.
    /// </summary>
    static void Show()
    {
        // Objects come in the order they were made, and only while active in the hierarchy;
        // prefabs are not listed. Each object prints at most one line, from the first branch that
        // fits. Buttons show through their Text child, while blocks and spawn points print
        // nothing.
        foreach (GameObject shown in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            Image image = shown.GetComponent<Image>();
            PlayerMovement player = shown.GetComponent<PlayerMovement>();
            if (shown.GetComponent<CameraScript>() != null)
            {
                Console.WriteLine("camera " + Where(shown.transform.position, true));
            }
            else if (shown.GetComponent<Text>() != null)
            {
                Console.WriteLine(shown.name + ": " + shown.GetComponent<Text>().text);
            }
            else if (image != null && image.enabled)
            {
                Console.WriteLine(shown.name + ": " + image.sprite?.name);
            }
            else if (shown.GetComponent<Slider>() != null)
            {
                Console.WriteLine(shown.name + ": " + shown.GetComponent<Slider>().value.ToString("0.#", CultureInfo.InvariantCulture));
            }
            else if (player != null)
            {
                // Facing left means a positive y in the rotation. A half turn about y gives y =
                // sin 90° = 1, while no turn gives 0 and reads as right.
                Console.WriteLine(shown.name + " " + Where(shown.transform.position, false) + " facing " + (shown.transform.rotation.y > 0 ? "left" : "right")
                    + (player.isGrounded ? ", grounded" : "") + (shown.GetComponentInChildren<LineRenderer>().enabled ? ", hooked" : ""));
            }
            else if (shown.GetComponent<SpriteRenderer>() != null)
            {
                Console.WriteLine(shown.name + " " + Where(shown.transform.position, false) + ": " + shown.GetComponent<SpriteRenderer>().sprite?.name);
            }
            else if (shown.GetComponent<Rigidbody>() != null || shown.GetComponent<Animator>() != null)
            {
                Console.WriteLine(shown.name + " " + Where(shown.transform.position, false));
            }
        }
    }

    static string Where(Vector3 position, bool depth)
    {
        // Rounds to one decimal. Adding 0.0 turns a negative zero into plain zero, so -0.04 prints
        // as 0.0, not -0.0.
        string Format(float f) => (Math.Round(f, 1) + 0.0).ToString("0.0", CultureInfo.InvariantCulture);
        return "(" + Format(position.x) + ", " + Format(position.y) + (depth ? ", " + Format(position.z) : "") + ")";
    }
}

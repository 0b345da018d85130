// The example host: does what the Unity engine would do at start. It lays out in code the few objects
// that the scripts look up, with the values an inspector would hold, then runs the frames from commands
// typed one a line: tilt X, touch X Y, release, wait N, look.
using System;
using System.Globalization;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Layer indices. Every mask given to a script is 1 &lt;&lt; layer, so 256 for platforms and
    /// 512 for walls. Linecast tests each collider's layer against that mask bit.
    /// </summary>
    const int Platforms = 8, Walls = 9;
    /// <summary>
    /// Kept for Status, which reads the pitch of its music source, and for Look, which walks its
    /// first two children.
    /// </summary>
    static GameObject root;

    public static GameObject BuildScene()
    {
        root = Make("game", null);
        Sound(root, "music");

        // The spawner must be root's first child and the scoreboard its second, since Look reads
        // them as GetChild(0) and GetChild(1). Another child made under root before them would
        // shift both.
        GameObject spawner = Make("spawner", root.transform, "spawner");
        GameObject player = Make("player", spawner.transform, "Player");
        // A BoxCollider2D's size scales with localScale, so the player's default 1 by 1 box
        // becomes 0.5 by 0.5 world units.
        player.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        // The stub's AddComponent calls Awake at once, before the fields below are set. Start
        // comes only in the first RunFrame, by which time they are set.
        Player_control_script control = player.AddComponent<Player_control_script>();
        control.groundlayer = 1 << Platforms;
        control.speed = 4;
        control.speed2 = 5.5f;
        // Physics2D.Step moves only a body whose object also carries a BoxCollider2D, so the
        // player needs both.
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        Sound(player, "jump");
        spawnbarrier_script spawn = spawner.AddComponent<spawnbarrier_script>();

        GameObject scoreboard = Make("scoreboard", root.transform);
        Sound(scoreboard, "fanfare");
        Label(scoreboard, "game over");
        Label(scoreboard, "score");
        Label(scoreboard, "best");
        GameObject button = Make("restart", scoreboard.transform);
        // A z of -1 puts the button nearer than anything at z 0, so Physics2D.Under picks it when
        // a touch lands on both.
        button.transform.position = new Vector3(0, -2, -1);
        // With the default 1 by 1 box, this scale gives a 3 by 1 touch area centred at (0, -2).
        button.transform.localScale = new Vector3(3, 1, 1);
        button_script press = button.AddComponent<button_script>();
        press.clip1 = new AudioClip { name = "hover" };
        press.clip2 = new AudioClip { name = "click" };
        button.AddComponent<MeshRenderer>();
        button.AddComponent<AudioSource>();
        button.AddComponent<BoxCollider2D>();
        Make("your score", scoreboard.transform).AddComponent<TextMesh>();
        Make("best score", scoreboard.transform).AddComponent<TextMesh>();
        // While inactive, the scoreboard and its children get no Start or Update, their colliders
        // are left out of physics and touch, and Look prints none of its lines.
        scoreboard.SetActive(false);

        Make("shine", root.transform);
        GameObject score = Make("score", root.transform, "Score");
        score.AddComponent<TextMesh>().text = "0";
        Sound(score, "end");
        GameObject crack = Make("crack particles", root.transform, "crackparticle");
        crack.AddComponent<ParticleSystem>();
        Sound(crack, "crack");
        // Walls sit at x = -3.6 and 3.6, each 1 wide and 12 tall, so their inner faces are at x =
        // -3.1 and 3.1.
        foreach (int side in new[] { -1, 1 })
        {
            GameObject wall = Make("wall", root.transform);
            wall.layer = Walls;
            wall.transform.position = new Vector3(3.6f * side, 0, 0);
            wall.transform.localScale = new Vector3(1, 12, 1);
            wall.AddComponent<BoxCollider2D>();
        }

        GameObject prefabs = Make("prefabs", root.transform);
        GameObject still = Platform(prefabs, "static"), swinging = Platform(prefabs, "swinging");
        foreach (GameObject animated in new[] { still, swinging })
        {
            animated.AddComponent<animation_control_script>();
            animated.AddComponent<Animator>();
        }
        GameObject moving = Platform(prefabs, "moving", "Move");
        // The mask 512 matches the walls' layer 9 set above.
        moving.AddComponent<move_control_script>().walllayer = 1 << Walls;
        GameObject loop = Make("loop", prefabs.transform);
        loop.AddComponent<loop_move_script>();
        // The piece is the loop's child 0. Look lists only children from index 1 on as copies.
        Platform(loop, "loop piece", "Move");
        spawn.barrier = new[] { still, swinging, moving, loop, Platform(prefabs, "ice", "Ice") };
        // Only the holder is switched off. Each template keeps activeSelf true, so the copies
        // Instantiate makes start active, while the templates stay out of play because their
        // parent is inactive.
        prefabs.SetActive(false);
        return root;
    }

    /// <summary>
    /// SetParent keeps the world position, so every made object starts at the origin whatever its
    /// parent. A null parent leaves it at the top level.
    /// </summary>
    static GameObject Make(string name, Transform parent, string tag = "Untagged")
    {
        GameObject made = new GameObject(name);
        made.tag = tag;
        made.transform.SetParent(parent);
        return made;
    }

    /// <summary>
    /// The clip carries only a name, which the stub AudioSource prints when played.
    /// </summary>
    static void Sound(GameObject source, string clip)
    {
        source.AddComponent<AudioSource>().clip = new AudioClip { name = clip };
    }

    static void Label(GameObject scoreboard, string text)
    {
        // The label's name equals its text, so Look prints the same word on both sides of the
        // colon.
        GameObject label = Make(text, scoreboard.transform);
        label.AddComponent<TextMesh>().text = text;
        label.AddComponent<MeshRenderer>();
        label.AddComponent<text_script>();
    }

    // A one-way platform with its block mark (child 0) and crack mark (child 1) hidden.
    static GameObject Platform(GameObject holder, string name, string tag = "Untagged")
    {
        GameObject platform = Make(name, holder.transform, tag);
        platform.layer = Platforms;
        // usedByEffector makes Physics2D.Push treat this box as one-way.
        platform.AddComponent<BoxCollider2D>().usedByEffector = true;
        // Made in this order so that block is child 0 and crack is child 1, the indices Mark
        // checks along with the names.
        Make("block", platform.transform).SetActive(false);
        Make("crack", platform.transform).SetActive(false);
        return platform;
    }

    public static void Main()
    {
        // With the invariant culture, "tilt 0.5" parses and the 0.00 formats print a dot, whatever
        // the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        BuildScene();
        string line;
        // The loop ends only at the end of input, when ReadLine returns null.
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so runs of spaces between words are accepted.
            string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float x = 0, y = 0;
            int frames = 0;
            // Only the x of acceleration is set. y and z go back to 0 with every tilt.
            if (word.Length == 2 && word[0] == "tilt" && float.TryParse(word[1], out x))
            {
                Input.acceleration = new Vector3(x, 0, 0);
            }
            else if (word.Length == 3 && word[0] == "touch" && float.TryParse(word[1], out x) && float.TryParse(word[2], out y))
            {
                // Coordinates are world units. The touch stays held over later waits until
                // release, and its phase turns from Began to Stationary after the first frame.
                Input.BeginTouch(new Vector2(x, y));
            }
            else if (line.Trim() == "release")
            {
                Input.EndTouch();
            }
            else if (word.Length == 2 && word[0] == "wait" && int.TryParse(word[1], out frames) && frames > 0)
            {
                for (int i = 0; i < frames; i++)
                {
                    Engine.RunFrame();
                }
                // The status line comes once, after the last frame of the batch.
                Status();
            }
            else if (line.Trim() == "look")
            {
                Look();
            }
            else
            {
                Console.WriteLine("unknown command: " + line.Trim() + " (try tilt X, touch X Y, release, wait N, look)");
            }
        }
    }

    static void Status()
    {
        Transform player = Player_control_script.player.transform;
        // Shows "none" until the highestscore key is in the PlayerPrefs file, which persists
        // between runs.
        string best = PlayerPrefs.HasKey("highestscore") ? PlayerPrefs.GetInt("highestscore").ToString() : "none";
        Console.WriteLine($"t={Time.time:0.00} player ({player.position.x:0.00}, {player.position.y:0.00}) active={player.gameObject.activeSelf} "
            + $"on {player.parent.gameObject.name} score {Player_control_script.scoreobject.GetComponent<TextMesh>().text} best {best} "
            + $"scoreboard={Player_control_script.scoreboard.activeSelf} pitch {root.GetComponent<AudioSource>().pitch}");
    }

    static void Look()
    {
        Transform spawner = root.transform.GetChild(0), scoreboard = root.transform.GetChild(1);
        for (int i = 0; i < spawner.childCount; i++)
        {
            Transform item = spawner.GetChild(i);
            Console.WriteLine(Describe(item));
            // The loop test fails at once for items without loop_move_script, so only loops list
            // their copies.
            for (int j = 1; item.GetComponent<loop_move_script>() != null && j < item.childCount; j++)
            {
                Console.WriteLine("  copy " + Describe(item.GetChild(j)));
            }
        }
        // This checks the scoreboard's own activeSelf, so nothing is printed while it is hidden.
        for (int i = 0; scoreboard.gameObject.activeSelf && i < scoreboard.childCount; i++)
        {
            // The restart button has no TextMesh, so its line ends after the colon.
            Console.WriteLine(scoreboard.GetChild(i).gameObject.name + ": " + scoreboard.GetChild(i).GetComponent<TextMesh>()?.text);
        }
    }

    static string Describe(Transform item)
    {
        Animator animator = item.GetComponent<Animator>();
        // Width is localScale.x, not the collider's width. Tilt is shown only when the rotation's
        // z angle differs from 0.
        return $"{item.gameObject.name} at ({item.position.x:0.00}, {item.position.y:0.00}) width {item.localScale.x:0.00}"
            + (item.rotation != Quaternion.identity ? $" tilt {item.rotation.eulerAngles.z:0}" : "") + Mark(item, 0, "block") + Mark(item, 1, "crack")
            + (animator != null && animator.GetFloat("float1") != 0 ? $" float1 {animator.GetFloat("float1"):0.00}" : "")
            + (animator != null && animator.GetBool("direction") ? " mirrored" : "");
    }

    static string Mark(Transform item, int child, string name)
    {
        // A mark shows only when the child at that index exists, has that name and is itself
        // active, whatever its parent's state.
        return item.childCount > child && item.GetChild(child).gameObject.name == name && item.GetChild(child).gameObject.activeSelf ? " " + name : "";
    }
}

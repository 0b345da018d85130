// Plays the example's scene through the stand-in's frame loop: one short test a job, then the rules that
// the jobs rest on. The scene and the scripts' statics are shared, so the tests run one at a time.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Fresh points Console.Out at a new writer each time, so text checks on printed see only what
    /// was written since the last Fresh.
    /// </summary>
    StringWriter printed;
    /// <summary>
    /// spawner is the root's first child; player is read from Player_control_script's static, not
    /// looked up in the scene.
    /// </summary>
    GameObject root, spawner, player;
    Rigidbody2D body;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test begins from its own Fresh scene.
    /// </summary>
    public GameTests()
    {
        Fresh();
    }

    // A cleared scene built anew, and the statics as a restart leaves them.
    void Fresh()
    {
        // The statics are reset before BuildScene so the new scripts never see the previous test's
        // score, speed, death count or round state.
        Engine.Clear();
        spawnbarrier_script.scorefloat = 0;
        spawnbarrier_script.speed = 1;
        Player_control_script.deadtime = 0;
        Player_control_script.isgaming = false;
        System.Console.SetOut(printed = new StringWriter());
        root = Host.BuildScene();
        // One frame is run before player is read from the static, so the lookups below see the
        // scene as it is after its first frame.
        Engine.RunFrame();
        spawner = root.transform.GetChild(0).gameObject;
        player = Player_control_script.player;
        body = player.GetComponent<Rigidbody2D>();
    }

    void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.RunFrame();
        }
    }

    /// <summary>
    /// A tap spans exactly two frames: one with the touch down and one after it ends.
    /// </summary>
    void Tap(float x, float y)
    {
        Input.BeginTouch(new Vector2(x, y));
        Engine.RunFrame();
        Input.EndTouch();
        Engine.RunFrame();
    }

    // Leaves only the player on its base, so that no random platform is in the way.
    void Bare()
    {
        // Starting at 2 keeps children 0 and 1; the first test shows child 1 is the base at y -5.
        for (int i = 2; i < spawner.transform.childCount; i++)
        {
            Object.Destroy(spawner.transform.GetChild(i).gameObject);
        }
        // The frames let the destroyed platforms go and let the player settle on the base.
        Run(20);
    }

    // As spawnbarrier_script's spawn methods do: under the spawner, scaled, then the fields are set.
    GameObject Place(int kind, float y)
    {
        // For kind 3 the first child is scaled rather than the made object itself.
        GameObject made = Object.Instantiate(spawner.GetComponent<spawnbarrier_script>().barrier[kind], new Vector2(0, y), Quaternion.identity, spawner.transform);
        (kind == 3 ? made.transform.GetChild(0) : made.transform).localScale = new Vector2(3, 0.55f);
        return made;
    }

    void StandOn(float y)
    {
        // The player is put 0.6 above the platform's y with no speed, and ten frames let it land.
        player.transform.position = new Vector3(0, y + 0.6f, 0);
        body.velocity = new Vector2();
        Run(10);
    }

    void Die(float score)
    {
        spawnbarrier_script.scorefloat = score;
        // A previous death leaves the player inactive, so it is switched back on before it is
        // dropped to y -7, below the screen.
        player.SetActive(true);
        player.transform.position = new Vector3(0, -7, 0);
        // The scoreboard test shows the board appears on the 36th frame after the player leaves
        // the screen, so 36 frames end each death.
        Run(36);
    }

    string Score() => Player_control_script.scoreobject.GetComponent<TextMesh>().text;

    /// <summary>
    /// Children 4 and 5 of the root's second child hold the last score and then the best, as the
    /// scoreboard test shows.
    /// </summary>
    string[] Scoreboard() => new[] { 4, 5 }.Select(i => root.transform.GetChild(1).GetChild(i).GetComponent<TextMesh>().text).ToArray();

    [Fact]
    public void Start_lays_a_base_under_the_player_and_eight_platforms_above()
    {
        Transform bottom = spawner.transform.GetChild(1);
        // Ten children: child 0, the base and eight platforms.
        Assert.Equal(10, spawner.transform.childCount);
        Assert.Equal(new[] { 0, -5, 4f }, new[] { bottom.position.x, bottom.position.y, bottom.localScale.x });
        for (int i = 2; i < 10; i++)
        {
            // Each platform must be more than one unit above the child before it.
            Assert.True(spawner.transform.GetChild(i).position.y > spawner.transform.GetChild(i - 1).position.y + 1);
        }
        Run(20);
        // Resting on the base at -5, the player's centre settles at -4.475.
        Assert.Equal(-4.475f, player.transform.position.y, 3);
        Assert.Equal(0, body.velocity.y);
        Assert.Equal("0", Score());
    }

    // The highest rise above the base after a touch held for that many frames.
    float Jump(int held)
    {
        // Fresh and Bare on each call make every measurement start from rest on the base.
        Fresh();
        Bare();
        Transform bottom = spawner.transform.GetChild(1);
        // Heights are taken from the base, not the world, because the first jump starts the
        // spawner scrolling and the base moves with it.
        float start = player.transform.position.y - bottom.position.y, top = start;
        // The touch begins before the first frame and ends before frame held, so held 1 means one
        // frame of touch.
        Input.BeginTouch(new Vector2(0, 0));
        for (int i = 0; i < 80; i++)
        {
            if (i == held)
            {
                Input.EndTouch();
            }
            Engine.RunFrame();
            top = System.Math.Max(top, player.transform.position.y - bottom.position.y);
        }
        return top - start;
    }

    [Fact]
    public void A_touch_on_the_ground_jumps_higher_while_held_and_does_nothing_in_the_air()
    {
        // A one-frame touch rises 1.5 to 3 units; one held for 50 frames rises 4.8 to 6.
        Assert.InRange(Jump(1), 1.5f, 3);
        Assert.Contains("sound jump from player", printed.ToString());
        Assert.InRange(Jump(50), 4.8f, 6);
        Fresh();
        Bare();
        Tap(0, 0);
        // After three frames the player is in the air and rising; a second tap must not add to its
        // upward speed.
        Run(3);
        float rising = body.velocity.y;
        Tap(0, 0);
        Assert.True(body.velocity.y < rising);
    }

    [Fact]
    public void The_first_jump_starts_the_round_scrolling_scoring_spawning_and_clearing()
    {
        Transform[] first = Enumerable.Range(0, 10).Select(spawner.transform.GetChild).ToArray();
        Tap(0, 0);
        // The player is held in the middle of the screen so that the round goes on.
        for (int i = 0; i < 300; i++)
        {
            // Position and speed are reset every frame so the player neither falls out nor rises
            // past the middle.
            player.transform.position = new Vector3(0, 0, 0);
            body.velocity = new Vector2();
            Engine.RunFrame();
        }
        // After 300 frames the spawner has scrolled down between 6 and 7 units and the score reads
        // 3.
        Assert.InRange(spawner.transform.position.y, -7, -6);
        Assert.Equal("3", Score());
        // Casting to bool uses Unity's Object conversion, which is false once the object is
        // destroyed.
        Assert.False((bool)first[1]);
        // At least two children not in the first snapshot show that spawning has gone on.
        Assert.True(Enumerable.Range(0, spawner.transform.childCount).Count(i => !first.Contains(spawner.transform.GetChild(i))) >= 2);
    }

    float Steer(float tilt)
    {
        Input.acceleration = new Vector3(tilt, 0, 0);
        // Speed is zeroed so that only the five frames of this tilt set the result.
        body.velocity = new Vector2();
        Run(5);
        return body.velocity.x;
    }

    [Fact]
    public void Tilt_steers_at_full_strength_from_a_third_of_g_either_way()
    {
        Run(20);
        float full = Steer(1);
        Assert.True(full > 0);
        // Tilt 1 and 0.34 give the same speed, so steering is capped from about a third of g; 0.2
        // is 0.6 of a third, and gives 0.6 of full speed.
        Assert.Equal(full, Steer(0.34f));
        Assert.Equal(-full, Steer(-0.34f));
        Assert.Equal(0.6f * full, Steer(0.2f), 4);
    }

    [Fact]
    public void Block_wins_over_crack_on_each_kind_of_platform_and_makes_it_solid()
    {
        // Kinds 0, 2 and 3 are a still, a moving and a looping platform; the loop's platforms are
        // its children, and child 1 is checked.
        GameObject still = Place(0, 0), moving = Place(2, 2), loop = Place(3, 4);
        still.GetComponent<animation_control_script>().block = still.GetComponent<animation_control_script>().crack = true;
        moving.GetComponent<move_control_script>().block = moving.GetComponent<move_control_script>().crack = true;
        loop.GetComponent<loop_move_script>().block = loop.GetComponent<loop_move_script>().crack = true;
        Run(1);
        foreach (Transform platform in new[] { still.transform, moving.transform, loop.transform.GetChild(1) })
        {
            // With both flags set, child 0 shows, child 1 hides and the collider no longer uses an
            // effector, so the player cannot pass up through it.
            Assert.True(platform.GetChild(0).gameObject.activeSelf);
            Assert.False(platform.GetChild(1).gameObject.activeSelf);
            Assert.False(platform.GetComponent<Collider2D>().usedByEffector);
        }
    }

    [Fact]
    public void A_cracked_platform_breaks_when_the_player_leaves_it()
    {
        Bare();
        GameObject cracked = Place(0, -2);
        cracked.GetComponent<animation_control_script>().crack = true;
        StandOn(-2);
        Tap(0, 0);
        // The platform still stands right after the jump and is gone two frames later, with its
        // particles and sound printed.
        Assert.True((bool)cracked);
        Run(2);
        Assert.False((bool)cracked);
        Assert.Contains("particles from crack particles", printed.ToString());
        Assert.Contains("sound crack from crack particles", printed.ToString());
    }

    [Fact]
    public void A_moving_platform_stops_at_a_wall_waits_and_goes_back()
    {
        move_control_script move = Place(2, 0).GetComponent<move_control_script>();
        // Frames come 50 to a time unit, as the loop test's comment uses, so a wait of 0.5 is 25
        // frames.
        move.waitime = 0.5f;
        // The loop stops at the first frame the platform halts, capped at 100 frames.
        for (int i = 0; i < 100 && move.direction != 0; i++)
        {
            Engine.RunFrame();
        }
        float stop = move.transform.position.x;
        Assert.InRange(stop, 1.55f, 1.65f);
        Run(20);
        // Still in place 20 frames into the 25-frame wait, and turned back by frame 30.
        Assert.Equal(stop, move.transform.position.x);
        Run(10);
        Assert.Equal(-1, move.direction);
        Assert.True(move.transform.position.x < stop);
    }

    [Fact]
    public void A_loop_lays_out_its_copies_and_drops_the_oldest_past_the_edge()
    {
        loop_move_script loop = Place(3, 0).GetComponent<loop_move_script>();
        loop.speed = 2;
        loop.distance = 1.5f;
        Run(1);
        Transform group = loop.transform, oldest = group.GetChild(1);
        // The loop lays out nine children; the oldest starts at -5.04 and the next is 4.5 further
        // on.
        Assert.Equal(9, group.childCount);
        Assert.Equal(-5.04f, oldest.position.x, 3);
        Assert.Equal(4.5f, group.GetChild(2).position.x - oldest.position.x, 3);
        // One spacing takes 4.5 / 2 * 50 = 112.5 steps.
        Run(112);
        // After 112 steps the oldest has passed the edge and is gone, yet a new copy keeps the
        // count at nine and the spacing at 4.5.
        Assert.False((bool)oldest);
        Assert.Equal(9, group.childCount);
        Assert.Equal(4.5f, group.GetChild(8).position.x - group.GetChild(7).position.x, 3);
    }

    [Fact]
    public void The_player_rides_a_moving_platform_and_is_handed_back_when_it_leaves()
    {
        Bare();
        // The round starts from the base, as in play.
        Tap(0, 0);
        Transform moving = Place(2, -2).transform;
        StandOn(-2);
        // Standing on the moving platform makes it the player's parent; two frames after jumping
        // off, the spawner is parent again.
        Assert.Same(moving, player.transform.parent);
        Tap(0, 0);
        Run(2);
        Assert.Same(spawner.transform, player.transform.parent);
    }

    [Fact]
    public void Ice_pushes_the_player_along_the_way_it_moves()
    {
        Bare();
        // Kind 4 is the ice platform.
        Place(4, -2);
        StandOn(-2);
        body.velocity = new Vector2(0.5f, 0);
        Run(10);
        // A push of 0.5 either way grows to between 0.8 and 1 in ten frames.
        Assert.InRange(body.velocity.x, 0.8f, 1);
        body.velocity = new Vector2(-0.5f, 0);
        Run(10);
        Assert.InRange(body.velocity.x, -1, -0.8f);
    }

    [Fact]
    public void Leaving_the_screen_ends_the_round_and_the_scoreboard_keeps_the_best()
    {
        // Saved preferences are cleared so the best score starts empty.
        PlayerPrefs.DeleteAll();
        spawnbarrier_script.scorefloat = 3;
        player.transform.position = new Vector3(0, -7, 0);
        Run(1);
        // One frame after leaving the screen the player is off and the root's audio pitch drops to
        // 0.8.
        Assert.False(player.activeSelf);
        Assert.Equal(0.8f, root.GetComponent<AudioSource>().pitch);
        Run(34);
        Assert.False(Player_control_script.scoreboard.activeSelf);
        Run(1);
        Assert.True(Player_control_script.scoreboard.activeSelf);
        Assert.Equal(new[] { "3", "3" }, Scoreboard());
        Die(2);
        // A lower score shows as the last but leaves the best at 3; a higher one replaces both.
        Assert.Equal(new[] { "2", "3" }, Scoreboard());
        Die(5);
        Assert.Equal(new[] { "5", "5" }, Scoreboard());
    }

    [Fact]
    public void No_ad_after_the_first_death_and_one_after_many_that_starts_the_count_again()
    {
        Die(0);
        Assert.DoesNotContain("advertisement", printed.ToString());
        // The first death shows no ad and leaves the count at 1.
        Assert.Equal(1, Player_control_script.deadtime);
        // So many deaths that the chance rounds to 1 in float.
        Player_control_script.deadtime = 1000000000;
        Die(0);
        Assert.Contains("advertisement shown", printed.ToString());
        Assert.Equal(1, Player_control_script.deadtime);
    }

    [Fact]
    public void A_tap_on_restart_starts_a_fresh_round_and_a_second_tap_is_ignored()
    {
        Transform old = spawner.transform.GetChild(2);
        // Speed is raised so the restart can be seen setting it back to 1.
        spawnbarrier_script.speed = 2;
        Die(3);
        // A tap at (0, -2) hits restart; the second tap, five frames later, must not start another
        // round while the board is still up.
        Tap(0, -2);
        Run(5);
        Tap(0, -2);
        Assert.True(Player_control_script.scoreboard.activeSelf);
        Run(10);
        Assert.False(Player_control_script.scoreboard.activeSelf);
        Assert.Equal("0", Score());
        // Score, speed and pitch are all back to their values for a new round.
        Assert.Equal(new[] { 0, 1f, 1 }, new[] { spawnbarrier_script.scorefloat, spawnbarrier_script.speed, root.GetComponent<AudioSource>().pitch });
        Assert.True(player.activeSelf);
        Assert.InRange(player.transform.position.y, -4.5f, -4.35f);
        // The old platforms are gone and ten new children are laid out, with a new base at -5 that
        // survives 20 frames.
        Assert.False((bool)old);
        Assert.Equal(10, spawner.transform.childCount);
        Transform fresh = spawner.transform.GetChild(1);
        Assert.Equal(-5, fresh.position.y);
        Run(20);
        Assert.True((bool)fresh);
    }

    [Fact]
    public void Labels_draw_on_the_wall_sorting_layer()
    {
        // The first child of the root's second child must render on the wall sorting layer.
        Assert.Equal("wall", root.transform.GetChild(1).GetChild(0).GetComponent<MeshRenderer>().sortingLayerName);
    }
}

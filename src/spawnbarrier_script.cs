/*
 * Generates and scrolls the platforms. The spawner moves down at a speed that slowly rises, and
 * the score grows from the distance covered. firstspawn builds a starting platform and eight
 * random platforms. gamestart then adds one platform per random wait until the run ends, while
 * removing the oldest ones below y = -6. Platform type, size, rotation, block or crack state and
 * motion settings are drawn at random, with odds and ranges that depend on the current score. Each
 * platform is configured through its animation, move or loop script before that script's Start
 * runs.
 */
using UnityEngine;
using System.Collections;

public class spawnbarrier_script : MonoBehaviour
{

    public GameObject[] barrier;
    GameObject spawned;

    Vector2 spawnvect;
    bool spawncrack;
    float scalemax = 3f;
    public static float speed = 1, scorefloat;

    int spawnint()
    {

        // This probability equals (s+20)/(3(s+20)), so it is always 1/3 and type 0 is picked with
        // chance 2/3. The inner test (s+10)/(30+2s) rises from 1/3 at s = 0 toward 1/2. When it
        // passes, the result is type 1 or 4; otherwise type 2 or 3, since the int Range excludes
        // 4.
        if (Random.Range(0.0f, 1.0f) > (score() + 20) / (60.0f + score() * 3))
        {
            return 0;
        }
        else if (Random.Range(0.0f, 1.0f) > (score() + 10) / (30.0f + score() * 2))
        {
            if (Random.Range(0, 2) == 0)
            {
                return 1;
            }
            else
            {
                return 4;
            }

        }
        else
        {
            return Random.Range(2, 4);
        }
    }

    Quaternion spawnrotation()
    {
        // Chance of a tilt is s/(120+4s): 0 at s = 0, 0.2 at s = 120, never reaching 1/4.
        if (Random.Range(0.0f, 1.0f) > score() / (120.0f + score() * 4))
        {
            return Quaternion.identity;
        }
        else
        {
            return Quaternion.Euler(0, 0, Random.Range(-45, 45));
        }
    }
    Vector2 spawnscale()
    {
        // Also sets spawnvect.x so the platform stays inside ±3.1; for example, width 3 allows
        // centers from -1.6 to 1.6.
        Vector2 spawnscalevect = new Vector2(Random.Range(scalemin(), scalemax), 0.55f);
        spawnvect.x = Random.Range(3.1f - spawnscalevect.x / 2, -3.1f + spawnscalevect.x / 2);
        return spawnscalevect;

    }

    bool spawnblock()
    {
        // Same 1/3 odds as spawnint, split evenly between block and crack, so each has chance 1/6.
        // spawncrack is set here for the caller to read next.
        if (Random.Range(0.0f, 1.0f) < (score() + 20) / (60.0f + score() * 3))
        {

            if (Random.Range(0, 2) == 0)
            {
                spawncrack = false;
                return true;
            }
            else
            {
                spawncrack = true;
                return false;
            }


        }
        else
        {
            spawncrack = false;
            return false;
        }
    }

    float spawnfloat1()
    {
        // Speed upper bound rises from 2 toward 6; for example, s = 30 gives 4.
        float max = 4.0f * (score() / (30.0f + score())) + 2;
        return Random.Range(2f, max);
    }
    /// <summary>
    /// 1 gives a wait time that is 0 a third of the time and otherwise up to 2. 2 gives a loop
    /// spacing from 1 up to 1 + 3s/(30+s). Any other value gives 1.5.
    /// </summary>
    float spawnfloat2(int i)
    {
        if (i == 1)
        {
            if (Random.Range(0.0f, 1.0f) < 0.33f)
            {
                return 0;
            }
            else
            {
                return Random.Range(0.0f, 2.0f);

            }
        }
        else if (i == 2)
        {
            float max = 3.0f * (score() / (30.0f + score())) + 1;
            return Random.Range(1f, max);
        }

        else
        {
            return 1.5f;
        }
    }

    int spawndirection()
    {
        if (Random.Range(0, 2) == 0)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    int score()
    {
        return Mathf.RoundToInt(scorefloat);
    }

    float scalemin()
    {
        // Drops from 2 toward 1 as the score rises; for example, s = 30 gives 1.5.
        float min = 2 - score() / (30.0f + score());
        return Random.Range(2f, min);
    }




    void Start()
    {
        firstspawn();



    }

    void FixedUpdate()
    {
        if (Player_control_script.isgaming == true)
        {
            // Moves the whole spawner with its children down, so platforms fall past the player.
            transform.Translate(Vector2.down * speed * Time.deltaTime);
            scorefloat += Time.deltaTime * speed / 2;
            Player_control_script.scoreobject.GetComponent<TextMesh>().text = score().ToString();
            // Speed grows by deltaTime squared each step; at 0.02 s per step that is 0.0004 per
            // step, or 0.02 per second.
            speed += Time.deltaTime * Time.deltaTime;
        }


    }

    public void firstspawn()
    {
        // Starting platform at y = -5 and width 4, with the player placed 0.6 above it.
        spawnvect.y = -5;
        spawned = Instantiate(barrier[0], spawnvect, Quaternion.identity, transform);
        spawned.transform.localScale = new Vector2(4f, 0.55f);
        spawnvect.y += 0.6f;
        Player_control_script.player.transform.position = spawnvect;
        spawnvect.y += Random.Range(0.6f, 4.2f);
        for (int i = 0; i < 8; i++)
        {
            // Arguments are evaluated left to right, so spawnscale sets spawnvect.x before
            // spawnvect is copied.
            spawn(spawnint(), Quaternion.identity, spawnscale(), spawnvect);
            spawnvect.y += Random.Range(1.2f, 4.8f);
        }

    }
    public IEnumerator gamestart()
    {


        // The first y continues from the last platform placed by firstspawn.
        spawnvect.y = spawned.transform.position.y + Random.Range(1.2f, 4.8f);
        while (Player_control_script.isgaming == true)
        {
            // spawnvect.y is not advanced here. The spawner scrolls at speed for a wait of
            // r/speed, so consecutive platforms still end up r apart, with r between 1.2 and 4.8
            // as in firstspawn.
            spawn(spawnint(), spawnrotation(), spawnscale(), spawnvect);
            if (transform.GetChild(0).position.y < -6)
            {
                // Child 0 is the oldest spawned object; at most one is removed per spawn.
                Destroy(transform.GetChild(0).gameObject);
            }

            yield return new WaitForSeconds(Random.Range(1.2f, 4.8f) / speed);
        }

    }


    void spawn(int i, Quaternion sr, Vector2 ss, Vector2 sv)
    {


        // Height is capped at half the width.
        if (ss.y * 2 > ss.x)
        {
            ss.y = ss.x / 2;
        }


        if (spawned != null)
        {
            // When the new platform is within 2.5 units above the previous one and on the same
            // side, its x is mirrored to alternate sides.
            if (sv.y - spawned.transform.position.y < 2.5)
            {
                if (sv.x > 0 && spawned.transform.position.x > 0 || sv.x < 0 && spawned.transform.position.x < 0)
                {
                    sv.x *= -1;
                }
            }
        }

        if (i == 0)
        {
            // spawnblock runs before spawncrack is read, since C# evaluates arguments left to
            // right.
            spawn0(sv, sr, ss, spawnblock(), spawncrack);
        }
        if (i == 1)
        {
            spawn1(sv, ss, spawnblock(), spawnfloat1());
        }
        if (i == 2)
        {
            spawn2(sv, ss, spawnblock(), spawncrack, spawnfloat1(), spawnfloat2(1), spawndirection());
        }
        if (i == 3)
        {
            spawn3(sv, ss, spawnblock(), spawncrack, spawnfloat1(), spawnfloat2(2), spawndirection());
        }
        if (i == 4)
        {
            spawn4(sv, sr, ss);
        }




    }

    void spawn0(Vector2 sv, Quaternion sr, Vector2 ss, bool block, bool crack)
    {
        // Tilted platforms never crack.
        if (sr != Quaternion.identity && crack == true)
        {
            crack = false;
        }
        spawned = Instantiate(barrier[0], sv, Quaternion.identity, transform);
        spawned.transform.rotation = sr;
        spawned.transform.localScale = ss;
        spawned.GetComponent<animation_control_script>().block = block;
        spawned.GetComponent<animation_control_script>().crack = crack;

    }
    void spawn1(Vector2 sv, Vector2 ss, bool block, float float1)
    {

        spawned = Instantiate(barrier[1], sv, Quaternion.identity, transform);
        spawned.transform.localScale = ss;

        spawned.GetComponent<animation_control_script>().block = block;
        spawned.GetComponent<animation_control_script>().float1 = float1;
        if (sv.x > 0)
        {
            // A platform in the right half animates in the other direction.
            spawned.GetComponent<animation_control_script>().left_mode = true;
        }


    }
    void spawn2(Vector2 sv, Vector2 ss, bool block, bool crack, float speed, float waitime, int direction)
    {

        // Moving and looping platforms are always centered at x = 0.
        sv.x = 0;
        spawned = Instantiate(barrier[2], sv, Quaternion.identity, transform);





        spawned.transform.localScale = ss;
        spawned.GetComponent<move_control_script>().block = block;
        spawned.GetComponent<move_control_script>().crack = crack;
        spawned.GetComponent<move_control_script>().speed = speed;
        spawned.GetComponent<move_control_script>().waitime = waitime;
        spawned.GetComponent<move_control_script>().direction = direction;
    }

    void spawn3(Vector2 sv, Vector2 ss, bool block, bool crack, float speed, float distance, int direction)
    {
        sv.x = 0;
        spawned = Instantiate(barrier[3], sv, Quaternion.identity, transform);


        // Scale goes on the template child, which loop_move_script copies and measures for
        // spacing.
        spawned.transform.GetChild(0).localScale = ss;



        spawned.GetComponent<loop_move_script>().block = block;
        spawned.GetComponent<loop_move_script>().crack = crack;
        spawned.GetComponent<loop_move_script>().speed = speed;
        spawned.GetComponent<loop_move_script>().distance = distance;
        spawned.GetComponent<loop_move_script>().direction = direction;
    }
    void spawn4(Vector2 sv, Quaternion sr, Vector2 ss)
    {
        // Type 4 gets only rotation and scale, with no block or crack.
        spawned = Instantiate(barrier[4], sv, Quaternion.identity, transform);
        spawned.transform.rotation = sr;
        spawned.transform.localScale = ss;
    }
}

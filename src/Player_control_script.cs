/*
 * Runs the player: tilt steers it sideways, a touch while grounded jumps, and leaving the ±6
 * vertical band ends the run. The first jump of a run sets the shared isgaming flag and starts the
 * spawner's gamestart coroutine. isground also handles cracked platforms, moving platforms and
 * ice. Game over saves the high score, hides the player and, 0.7 s later, may show an ad and opens
 * the scoreboard. The static fields let the button and spawner scripts reach the player, score
 * text, scoreboard and shine object.
 */
using UnityEngine;
using System.Collections;

public class Player_control_script : MonoBehaviour
{

    private Rigidbody2D rigi;
    public LayerMask groundlayer;
    public float speed = 1;
    public float speed2 = 1;
    public static GameObject scoreobject, scoreboard, shineobject;
    private GameObject crackobject, crackparticle;

    public static bool isgaming;
    /// <summary>
    /// Counts deaths since the last ad; ADS.showad sets it back to 0.
    /// </summary>
    public static int deadtime;
    bool firststart;
    public Transform parent;

    public static GameObject player;
    /// <summary>
    /// Ad probability grows with deaths since the last ad: 0 deaths gives 0, 8 gives 8/16 = 0.5, 24
    /// gives 0.75.
    /// </summary>
    float adschance()
    {
        return deadtime / (deadtime + 8.0f);
    }
    /// <summary>
    /// Maps device tilt to a steering value in [-1, 1], reaching full strength at a third of the
    /// tilt range; for example x = 0.2 gives 0.6.
    /// </summary>
    float acceleration()
    {
        if (Input.acceleration.x > 0.33333334f)
        {
            return 1;
        }
        else if (Input.acceleration.x < -0.33333334f)
        {
            return -1;
        }
        else
        {
            return Input.acceleration.x * 3;
        }
    }
    /// <summary>
    /// Casts 0.2 units down from a point 0.2 below the player against groundlayer, and applies
    /// platform effects as a side effect.
    /// </summary>
    public bool isground()
    {
        Vector2 trans = transform.position;
        Vector2 origin = new Vector2(trans.x, trans.y - 0.2f);
        RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, 0.2f, groundlayer);
        bool result = hit.collider;

        if (result == true)
        {


            // An active child at index 1 is the crack marker enabled by the platform scripts; the
            // platform is remembered only once the player rests on it with zero vertical speed.
            if (hit.transform.childCount >= 2 && hit.transform.GetChild(1).gameObject.activeSelf == true)
            {
                if (rigi.velocity.y == 0)
                {
                    crackobject = hit.transform.gameObject;
                }

            }

            // Parenting to a "Move" platform makes the player ride along with it.
            if (hit.transform.gameObject.CompareTag("Move"))
            {
                transform.SetParent(hit.transform);
            }

            // On ice, a small extra force in the current direction of travel keeps the player
            // sliding.
            if (hit.transform.gameObject.CompareTag("Ice"))
            {
                if (rigi.velocity.x > 0)
                {
                    rigi.AddForce(Vector2.right * 2);
                }
                if (rigi.velocity.x < 0)
                {
                    rigi.AddForce(Vector2.right * -2);
                }
            }

            return true;

        }

        // Off the ground, the player goes back under its original parent, and a remembered cracked
        // platform breaks as it is left.
        transform.SetParent(parent);
        if (crackobject != null)
        {
            crackparticle.transform.position = crackobject.transform.position;
            crackparticle.GetComponent<ParticleSystem>().Emit(Random.Range(3, 6));
            crackparticle.GetComponent<AudioSource>().Play();

            Destroy(crackobject);
            crackobject = null;
        }
        // Zero vertical speed also counts as grounded, even when the ray hits nothing.
        if (rigi.velocity.y == 0)
        {
            return true;
        }

        return result;

    }





    /// <summary>
    /// The first jump of a run starts the game; the jump speed is then held for up to 25 fixed
    /// steps while a touch stays down, so holding the touch jumps higher.
    /// </summary>
    IEnumerator playerjump()
    {
        if (firststart == false)
        {
            firststart = true;
            isgaming = true;
            StartCoroutine(transform.parent.GetComponent<spawnbarrier_script>().gamestart());

        }
        GetComponent<AudioSource>().Play();
        rigi.velocity = new Vector2(rigi.velocity.x, speed2);

        int i = 0;
        while (Input.touchCount > 0 && i < 25)
        {
            rigi.velocity = new Vector2(rigi.velocity.x, speed2);
            i++;
            yield return new WaitForFixedUpdate();
        }
    }
    void Start()
    {
        rigi = this.gameObject.GetComponent<Rigidbody2D>();
        player = gameObject;
        parent = transform.parent;
        crackparticle = GameObject.FindWithTag("crackparticle");
        scoreobject = GameObject.FindWithTag("Score");
        // The scoreboard and shine objects are children 1 and 2 of the player's grandparent.
        scoreboard = transform.parent.parent.GetChild(1).gameObject;
        shineobject = transform.parent.parent.GetChild(2).gameObject;


    }

    // Update is called once per frame
    void Update()
    {



        if (isground() == true && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                StartCoroutine(playerjump());
            }
        }

        if (transform.position.y > 6 || transform.position.y < -6)
        {
            gameover();
        }



    }




    void FixedUpdate()
    {
        // The x force is tilt times speed; the y component passes the current vertical velocity.
        rigi.AddForce(new Vector2(acceleration() * speed, rigi.velocity.y));


    }

    void gameover()
    {
        // Re-parenting here releases the player from any moving platform before it is hidden.
        transform.parent = parent;
        parent.parent.GetComponent<AudioSource>().pitch = 0.8f;
        firststart = false;
        isgaming = false;
        int score = Mathf.RoundToInt(spawnbarrier_script.scorefloat);
        // The stored high score is only ever raised; the first game simply writes it.
        if (PlayerPrefs.HasKey("highestscore"))
        {
            if (score > PlayerPrefs.GetInt("highestscore"))
            {
                PlayerPrefs.SetInt("highestscore", score);
            }
        }
        else
        {
            PlayerPrefs.SetInt("highestscore", score);
        }
        scoreobject.GetComponent<AudioSource>().Play();
        scoreboard.transform.GetChild(4).GetComponent<TextMesh>().text = score.ToString();
        scoreboard.transform.GetChild(5).GetComponent<TextMesh>().text = PlayerPrefs.GetInt("highestscore").ToString();
        // The player is deactivated at once, and the scoreboard appears after 0.7 s.
        Invoke("gameover2", 0.7f);
        gameObject.SetActive(false);
    }

    void gameover2()
    {
        // The chance uses the count before this death is added, so the first death never shows an
        // ad.
        if (Random.Range(0.0f, 1.0f) < adschance())
        {
            ADS.showad();
        }
        deadtime++;
        scoreboard.gameObject.SetActive(true);

        scoreboard.GetComponent<AudioSource>().Play(8000);
    }
}

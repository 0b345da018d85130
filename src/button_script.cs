/*
 * Restart button on the scoreboard: hover greys it and plays a sound. A click replays the shine
 * effect, then after 0.3 s resets score and speed, clears the spawner's platforms, respawns the
 * first set and hides the scoreboard.
 */
using UnityEngine;

public class button_script : MonoBehaviour
{

    /// <summary>
    /// Blocks repeat clicks and hover effects until clickon has run.
    /// </summary>
    bool clicked;
    public AudioClip clip1, clip2;
    void OnMouseUpAsButton()
    {

        if (clicked == false)
        {
            clicked = true;
            GetComponent<Renderer>().material.color = Color.white;
            GetComponent<AudioSource>().clip = clip2;
            GetComponent<AudioSource>().Play();

            // Turning the shine object off and on again restarts its effect.
            Player_control_script.shineobject.SetActive(false);
            Player_control_script.shineobject.SetActive(true);
            Invoke("clickon", 0.3f);

        }
    }
    void OnMouseEnter()
    {
        if (clicked == false)
        {
            GetComponent<Renderer>().material.color = Color.gray;
            GetComponent<AudioSource>().clip = clip1;
            GetComponent<AudioSource>().Play();
        }
    }
    void OnMouseExit()
    {
        if (clicked == false)
        {
            GetComponent<Renderer>().material.color = Color.white;
        }

    }

    void clickon()
    {
        GameObject spawner = GameObject.FindWithTag("spawner");
        // Restores the pitch that gameover lowered to 0.8.
        spawner.transform.parent.GetComponent<AudioSource>().pitch = 1.0f;





        // The player is reactivated before firstspawn, which then moves it onto the starting
        // platform.
        Player_control_script.player.SetActive(true);
        spawnbarrier_script.scorefloat = 0;
        spawnbarrier_script.speed = 1f;
        Player_control_script.scoreobject.GetComponent<TextMesh>().text = "0";
        // Destroy only takes effect after the current frame, so child indices stay valid during
        // this loop; the player child is kept.
        for (int i = 0; i < spawner.transform.childCount; i++)
        {
            if (!spawner.transform.GetChild(i).gameObject.CompareTag("Player"))
            {
                Destroy(spawner.transform.GetChild(i).gameObject);
            }
        }
        spawner.GetComponent<spawnbarrier_script>().firstspawn();
        clicked = false;
        transform.parent.gameObject.SetActive(false);
    }
}

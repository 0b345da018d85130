/*
 * Moves a platform sideways until a line across its width hits the wall layer. It then pauses for
 * waitime and reverses direction. It moves only while its y lies strictly between -6 and 6. Block
 * and crack show child 0 or child 1, as set by the spawner.
 */
using UnityEngine;
using System.Collections;

public class move_control_script : MonoBehaviour
{
    public float speed = 2;
    public int direction = 1;
    public float waitime = 2;
    public bool block, crack;
    public LayerMask walllayer;

    bool hitwall()
    {

        Vector2 trans = transform.position;
        // The line reaches 0.01 past each edge, so a wall touching either side counts.
        Vector2 start = new Vector2(trans.x + transform.localScale.x / 2 + 0.01f, trans.y);
        Vector2 end = new Vector2(trans.x - transform.localScale.x / 2 - 0.01f, trans.y);
        return Physics2D.Linecast(start, end, walllayer);




    }
    void Start()
    {
        if (block == true)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            GetComponent<Collider2D>().usedByEffector = false;
            if (crack == true)
            {
                crack = false;
            }
        }

        if (crack == true)
        {
            transform.GetChild(1).gameObject.SetActive(true);
        }




    }

    void FixedUpdate()
    {
        if (transform.position.y > -6)
        {
            if (transform.position.y < 6)
            {
                transform.Translate(Vector2.right * speed * direction * Time.deltaTime);
            }
        }
        // Direction is 0 during a pause, which stops a second turn from starting while still at
        // the wall.
        if (hitwall() && direction != 0)
        {
            StartCoroutine(turn());
        }
    }

    IEnumerator turn()
    {
        // The reversed direction is saved before direction is zeroed to pause movement.
        int tempdir = direction * -1;
        direction = 0;
        yield return new WaitForSeconds(waitime);
        direction = tempdir;

    }


}

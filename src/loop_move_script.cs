/*
 * Makes a conveyor of copies of child 0 that scroll sideways. Child 0 acts as a template moved off
 * to the side. Eight copies are laid out spaced by distance plus the template's width. Each time
 * the row has moved about one spacing, one copy is added ahead and the oldest copy is removed once
 * past x = ±8.
 */
using UnityEngine;

public class loop_move_script : MonoBehaviour
{
    public float speed;
    public int direction = 1;
    public float distance;
    public bool block, crack;
    float interval;
    float distance2;
    float countdown;
    int count;
    GameObject barrier;
    Vector2 spawnvect;

    void Start()
    {
        if (block == true)
        {
            // Block wins over crack: when both are set, crack is cleared.
            transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            transform.GetChild(0).GetComponent<Collider2D>().usedByEffector = false;
            if (crack == true)
            {
                crack = false;
            }
        }

        if (crack == true)
        {
            transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
        }



        barrier = transform.GetChild(0).gameObject;
        // Moves the template to x = -10·direction in world space so it stays off screen.
        barrier.transform.position = Vector2.left * 10 * direction;
        spawnvect = transform.position;
        distance2 = distance + barrier.transform.localScale.x;
        // Interval in fixed steps, at 50 steps per second, for the row to cover one spacing. For
        // example, distance 1.5 and width 2 give 3.5; at speed 2 that is 1.75 s, or 87.5 steps.
        interval = distance2 / speed * 50;
        for (int i = 0; i < 8; i++)
        {
            Instantiate(barrier, spawnvect, Quaternion.identity, transform);
            spawnvect += Vector2.right * distance2 * direction;
        }
        transform.Translate(Vector2.left * 5 * direction);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        transform.Translate(Vector2.left * speed * direction * Time.deltaTime);
        countdown++;

        if (countdown >= interval)
        {

            countdown = 0;
            count++;
            spawnvect = transform.position;
            // The new copy goes count + 7 spacings ahead of the current position, in the direction
            // of travel.
            spawnvect += Vector2.right * distance2 * direction * (count + 7);
            Instantiate(barrier, spawnvect, Quaternion.identity, transform);

            // Child 0 is the template, so child 1 is the oldest copy.
            if (transform.GetChild(1).position.x < -8 || transform.GetChild(1).position.x > 8)
            {
                Destroy(transform.GetChild(1).gameObject);
            }
        }



    }
}

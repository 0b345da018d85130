/*
 * Sets up a platform's look from fields the spawner fills before Start: an Animator float and
 * direction, a block child or a crack child. Block takes precedence, clearing crack, and turns off
 * the collider's effector use.
 */
using UnityEngine;

public class animation_control_script : MonoBehaviour
{

    public bool block, crack;
    public float float1;
    public bool left_mode;

    void Start()
    {
        if (float1 != 0)
        {
            GetComponent<Animator>().SetFloat("float1", float1);
        }
        if (left_mode == true)
        {
            GetComponent<Animator>().SetBool("direction", true);
        }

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
}

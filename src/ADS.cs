/*
 * Shows a Unity ad when one is ready, resetting the death counter.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class ADS : MonoBehaviour
{

    public static void showad()
    {
        if (Advertisement.IsReady())
        {
            Player_control_script.deadtime = 0;
            Advertisement.Show();
        }
    }
}

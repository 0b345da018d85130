// A plain stand-in for the Unity engine's ad service, not the service: no ad network is contacted; an ad
// is always ready, and showing one prints a line.
namespace UnityEngine.Advertisements;

public static class Advertisement
{
    public static bool IsReady() => true;

    public static void Show()
    {
        System.Console.WriteLine("advertisement shown");
    }
}

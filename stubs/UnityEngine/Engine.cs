// A plain stand-in for the Unity engine, not the engine: the frame loop that the host runs, time, the
// phone's input as the host sets it, and PlayerPrefs kept in a small file beside the program.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Engine
{
    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public bool always;
        public object wait;
        public float due;
    }

    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static List<GameObject> destroying = new List<GameObject>();
    static List<Routine> routines = new List<Routine>();
    static GameObject hover, pressed;

    // One fixed frame of Time.deltaTime with one FixedUpdate.
    public static void RunFrame()
    {
        Time.frames++;
        for (int i = 0; i < behaviours.Count; i++)
        {
            if (!behaviours[i].started && behaviours[i].gameObject.activeInHierarchy)
            {
                behaviours[i].started = true;
                behaviours[i].Call("Start");
            }
        }
        Send("FixedUpdate");
        Physics2D.Step();
        Continue(r => r.wait is WaitForFixedUpdate);
        Send("Update");
        Mouse();
        Continue(r => !(r.wait is WaitForFixedUpdate) && r.due <= Time.time + 0.001f);
        foreach (GameObject gone in destroying)
        {
            gone.transform.SetParent(null);
            Forget(gone);
        }
        destroying.Clear();
        behaviours.RemoveAll(b => b.destroyed);
        routines.RemoveAll(r => r.owner.destroyed);
        Input.touch.phase = TouchPhase.Stationary;
    }

    // Empties the scene for a fresh start.
    public static void Clear()
    {
        objects.Clear();
        behaviours.Clear();
        destroying.Clear();
        routines.Clear();
        hover = pressed = null;
        Time.frames = 0;
        Input.acceleration = new Vector3();
        Input.EndTouch();
    }

    static void Send(string methodName)
    {
        foreach (MonoBehaviour behaviour in behaviours.ToArray())
        {
            if (behaviour.started && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.Call(methodName);
            }
        }
    }

    static void Send(GameObject target, string methodName)
    {
        if (target != null && target.activeInHierarchy)
        {
            target.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => behaviour.Call(methodName));
        }
    }

    // A touch acts as the mouse on the object whose collider lies under it.
    static void Mouse()
    {
        GameObject under = Input.touchCount > 0 ? Physics2D.Under(Input.touch.position) : null;
        if (Input.touchCount == 0 && pressed != null && pressed == hover)
        {
            Send(pressed, "OnMouseUpAsButton");
        }
        if (under != hover)
        {
            Send(hover, "OnMouseExit");
            Send(under, "OnMouseEnter");
        }
        if (Input.touchCount == 0 || Input.touch.phase == TouchPhase.Began)
        {
            pressed = under;
        }
        hover = under;
    }

    static void Continue(System.Predicate<Routine> due)
    {
        foreach (Routine routine in routines.FindAll(due))
        {
            routines.Remove(routine);
            Resume(routine);
        }
    }

    // Runs the routine up to its next yield; it stops when its object goes inactive, unless it is an invoke.
    internal static void Resume(Routine routine)
    {
        if ((routine.always || routine.owner.gameObject.activeInHierarchy) && routine.steps.MoveNext())
        {
            routine.wait = routine.steps.Current;
            routine.due = Time.time + (routine.wait is WaitForSeconds w ? w.seconds : Time.deltaTime);
            routines.Add(routine);
        }
    }

    static void Forget(GameObject gone)
    {
        gone.destroyed = gone.transform.destroyed = true;
        objects.Remove(gone);
        gone.components.ForEach(c => c.destroyed = true);
        gone.transform.children.ForEach(child => Forget(child.gameObject));
    }
}

public static class Time
{
    internal static int frames;

    /// <summary>
    /// This stub fixes deltaTime at 0.02 s for every frame, unlike Unity, where deltaTime follows
    /// the real frame time.
    /// </summary>
    public static float deltaTime => 0.02f;
    public static float time => frames * deltaTime;
}

/// <summary>
/// Only Began and Stationary exist here. Unity also has Moved, Ended and Canceled, so in this stub
/// a release is seen only as touchCount dropping to 0.
/// </summary>
public enum TouchPhase
{
    Began,
    Stationary
}

// Positions are in world units: there is no camera.
public struct Touch
{
    public TouchPhase phase;
    public Vector2 position;
}

public static class Input
{
    /// <summary>
    /// This is a settable field in this stub, where Unity's Input.acceleration is read-only and
    /// comes from the device.
    /// </summary>
    public static Vector3 acceleration;
    internal static Touch touch;
    static bool held;

    public static int touchCount => held ? 1 : 0;

    /// <summary>
    /// This stub ignores the index and returns the last touch even when touchCount is 0, where
    /// Unity throws for an index out of range.
    /// </summary>
    public static Touch GetTouch(int index) => touch;

    public static void BeginTouch(Vector2 position)
    {
        touch = new Touch { phase = TouchPhase.Began, position = position };
        held = true;
    }

    public static void EndTouch()
    {
        held = false;
    }
}

public static class PlayerPrefs
{
    /// <summary>
    /// This stub keeps ints only, as key=value lines in a text file beside the program. Unity uses
    /// the platform's own store and also keeps floats and strings.
    /// </summary>
    static readonly string file = Path.Combine(System.AppContext.BaseDirectory, "playerprefs.txt");

    static Dictionary<string, int> Load()
    {
        string[] lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        return lines.Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));
    }

    static void Save(Dictionary<string, int> values)
    {
        File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
    }

    public static bool HasKey(string key) => Load().ContainsKey(key);

    public static int GetInt(string key) => Load().GetValueOrDefault(key);

    public static void SetInt(string key, int value)
    {
        Dictionary<string, int> values = Load();
        values[key] = value;
        Save(values);
    }

    public static void DeleteAll()
    {
        Save(new Dictionary<string, int>());
    }
}

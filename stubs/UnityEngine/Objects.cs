// A plain stand-in for the Unity engine, not the engine: objects, components, transforms and behaviours
// with coroutines and invokes. Positions are kept in world units; a child follows its parent's moves.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

    // Copies the object with its children and components, under parent, at that place and rotation.
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
    {
        int first = Engine.behaviours.Count;
        GameObject copy = Copy(original as GameObject, parent);
        copy.name += "(Clone)";
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        // This stub runs Awake for every copied behaviour, even on inactive objects, where Unity
        // waits until the object is activated.
        for (int i = first; i < Engine.behaviours.Count; i++)
        {
            Engine.behaviours[i].Call("Awake");
        }
        return copy as T;
    }

    static GameObject Copy(GameObject original, Transform parent)
    {
        GameObject copy = new GameObject(original.name);
        copy.tag = original.tag;
        copy.layer = original.layer;
        copy.SetActive(original.activeSelf);
        copy.transform.position = original.transform.position;
        copy.transform.rotation = original.transform.rotation;
        copy.transform.localScale = original.transform.localScale;
        copy.transform.SetParent(parent);
        foreach (Component component in original.components)
        {
            // Clone is a shallow copy, so reference fields of the copied components still point at
            // what the original's point to, including objects inside the original hierarchy. Unity
            // redirects references within the copied hierarchy to the copies.
            copy.Add(component.Clone());
        }
        foreach (Transform child in original.transform.children)
        {
            Copy(child.gameObject, copy.transform);
        }
        return copy;
    }

    // Takes effect at the end of the frame.
    public static void Destroy(Object obj)
    {
        // This stub handles only a GameObject and takes no delay, while Unity's Destroy also
        // removes a single component.
        Engine.destroying.Add(obj as GameObject);
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }

    public GameObject gameObject => this;
    internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// This stub sends no OnEnable or OnDisable, unlike Unity.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
    }

    public bool CompareTag(string other) => tag == other;

    public T GetComponent<T>()
    {
        foreach (Component component in components)
        {
            if (component is T found)
            {
                return found;
            }
        }
        return default;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        Add(component);
        (component as MonoBehaviour)?.Call("Awake");
        return component;
    }

    internal void Add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        if (component is MonoBehaviour behaviour)
        {
            Engine.behaviours.Add(behaviour);
        }
    }

    public static GameObject FindWithTag(string tag)
    {
        return Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal virtual Component Clone() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    Vector3 place;
    Transform above;
    internal List<Transform> children = new List<Transform>();
    /// <summary>
    /// In this stub, rotation and scale apply to this transform alone, so a parent's rotation or
    /// scale does not turn or size its children, unlike Unity. Only position changes pass down.
    /// </summary>
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);

    public Vector3 position
    {
        get { return place; }
        set { Move(value - place); }
    }

    void Move(Vector3 by)
    {
        place += by;
        foreach (Transform child in children)
        {
            child.Move(by);
        }
    }

    public Transform parent
    {
        get { return above; }
        set { SetParent(value); }
    }

    // Keeps the world position and puts this child last, even under the same parent.
    public void SetParent(Transform parent)
    {
        above?.children.Remove(this);
        above = parent;
        parent?.children.Add(this);
    }

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    public void Translate(Vector3 translation)
    {
        position += rotation * translation;
    }
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        Engine.Resume(new Engine.Routine { owner = this, steps = routine });
    }

    // Runs even when the object has been made inactive meanwhile.
    public void Invoke(string methodName, float time)
    {
        Engine.Resume(new Engine.Routine { owner = this, steps = Later(methodName, time), always = true });
    }

    IEnumerator Later(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        Call(methodName);
    }

    internal void Call(string methodName)
    {
        MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    internal override Component Clone()
    {
        MonoBehaviour copy = (MonoBehaviour)base.Clone();
        copy.started = false;
        return copy;
    }
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public class WaitForFixedUpdate
{
}

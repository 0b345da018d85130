// A plain stand-in for the Unity engine, not the engine: sound, particles, animator, text and renderers
// are plain records. There is no speaker, renderer or animation clip: a sound played and particles
// emitted each print one short line, as the phone would make them heard or seen.
using System.Collections.Generic;

namespace UnityEngine;

public class AudioClip : Object
{
}

public class AudioSource : Component
{
    public AudioClip clip;
    public float pitch = 1;

    public void Play()
    {
        System.Console.WriteLine("sound " + (clip == null ? "" : clip.name + " ") + "from " + gameObject.name);
    }

    // The delay is counted in audio samples.
    public void Play(ulong delay)
    {
        Play();
    }
}

public class ParticleSystem : Component
{
    public void Emit(int count)
    {
        System.Console.WriteLine(count + " particles from " + gameObject.name);
    }
}

public class Animator : Component
{
    Dictionary<string, float> values = new Dictionary<string, float>();

    public void SetFloat(string name, float value)
    {
        values[name] = value;
    }

    public float GetFloat(string name) => values.GetValueOrDefault(name);

    public void SetBool(string name, bool value)
    {
        values[name] = value ? 1 : 0;
    }

    public bool GetBool(string name) => GetFloat(name) != 0;

    internal override Component Clone()
    {
        Animator copy = (Animator)base.Clone();
        copy.values = new Dictionary<string, float>(values);
        return copy;
    }
}

public class TextMesh : Component
{
    public string text;
}

public class Material
{
    public Color color = Color.white;
}

public class Renderer : Component
{
    public Material material = new Material();
    public string sortingLayerName = "Default";
}

public class MeshRenderer : Renderer
{
}

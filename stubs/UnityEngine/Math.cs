// A plain stand-in for the Unity engine, not the engine: the vectors, rotation, colour, layer mask and
// number helpers that the game's scripts use.
namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 left => new Vector2(-1, 0);
    public static Vector2 right => new Vector2(1, 0);
    public static Vector2 down => new Vector2(0, -1);

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

// Only a rotation about z is modelled, kept as its angle in degrees.
public struct Quaternion
{
    float z;

    public static Quaternion identity => new Quaternion();
    /// <summary>
    /// This stub returns the angle as stored, so Euler(0, 0, -30) reports -30, where Unity gives
    /// 330.
    /// </summary>
    public Vector3 eulerAngles => new Vector3(0, 0, z);

    public static Quaternion Euler(float x, float y, float z)
    {
        return new Quaternion { z = z };
    }

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        double angle = q.z * System.Math.PI / 180;
        float cos = (float)System.Math.Cos(angle), sin = (float)System.Math.Sin(angle);
        return new Vector3(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
    }

    public static bool operator ==(Quaternion a, Quaternion b) => a.z == b.z;
    public static bool operator !=(Quaternion a, Quaternion b) => a.z != b.z;
    public override bool Equals(object other) => other is Quaternion q && q == this;
    public override int GetHashCode() => z.GetHashCode();
}

public static class Mathf
{
    // Math.Round rounds halves to even, as the engine does.
    public static int RoundToInt(float f) => (int)System.Math.Round(f);
}

public static class Random
{
    /// <summary>
    /// The float Range below never returns max, since NextDouble stays under 1, while Unity's float
    /// Range can return either bound.
    /// </summary>
    static readonly System.Random generator = new System.Random();

    // The bounds may come in either order.
    public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);

    // max is left out.
    public static int Range(int min, int max) => min + (int)(generator.NextDouble() * (max - min));
}

public struct Color
{
    public float r, g, b, a;

    public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    public static Color gray => new Color { r = 0.5f, g = 0.5f, b = 0.5f, a = 1 };
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

/*
 * Stand-in for the Unity engine: what the plugin calls, with no rotation; the scene is boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Imitates the Unity types in use: vectors, transforms whose scale multiplies down from parents,
/// components found by type, box and capsule bounds, and raycasts against box tops.
/// </summary>
public record struct Vector3(float x, float y, float z)
{
    public static Vector3 one = new(1, 1, 1), up = new(0, 1, 0), down = -up;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1f;
    public static Vector3 operator *(Vector3 a, float f) => Scale(a, new(f, f, f));
    public static Vector3 operator /(Vector3 a, float f) => a * (1f / f);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static float Distance(Vector3 a, Vector3 b) => Mathf.Sqrt(Dot(a - b, a - b));
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Max(float a, float b) => Math.Max(a, b);
}

public record struct Ray(Vector3 origin, Vector3 direction);

public record struct RaycastHit(float distance, Vector3 normal);

public record struct LayerMask(int value)
{
    public static implicit operator int(LayerMask mask) => mask.value;
}

public enum QueryTriggerInteraction { Ignore }

public record struct Bounds(Vector3 center, Vector3 extents)
{
    public Vector3 min => center - extents;
}

public class GameObject
{
    public Transform transform = new();
    private readonly List<Component> components = new();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        c.Run("Awake");
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Transform
{
    public Vector3 position, localScale = Vector3.one;
    /// <summary>
    /// Here only lossyScale follows the parent; unlike Unity, a child's position does not move with
    /// its parent.
    /// </summary>
    public Transform parent;
    public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(localScale, parent.lossyScale);
    public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    // The engine's frame loop, private methods too.
    public void Run(string method) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class MonoBehaviour : Component { }

public class Camera : Component
{
    public static Camera main;
    /// <summary>
    /// Here any camera's Awake makes it main, while Unity's Camera.main is the first enabled camera
    /// tagged MainCamera.
    /// </summary>
    private void Awake() => main = this;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public ref Vector3 position => ref transform.position;
}

public abstract class Collider : Component
{
    public abstract Bounds bounds { get; }
}

public class BoxCollider : Collider
{
    internal static List<BoxCollider> scene = new();
    private void Awake() => scene.Add(this);
    public override Bounds bounds => new(transform.position, transform.lossyScale / 2f);
}

public class CapsuleCollider : Collider
{
    public Vector3 center;
    public float height = 2f, radius = 0.5f;
    public override Bounds bounds => new(transform.TransformPoint(center),
        Vector3.Scale(transform.lossyScale, new(radius, height / 2f, radius)));
}

public static class Physics
{
    /// <summary>
    /// Empty here, while Unity pushes transform changes into physics; these raycasts read the
    /// transforms directly.
    /// </summary>
    public static void SyncTransforms() { }

    public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query) =>
        Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask, query);

    // Meets the nearest box top on any layer; a ray from inside a box misses it.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query)
    {
        hit = new(float.MaxValue, Vector3.up);
        foreach (Bounds b in BoxCollider.scene.Select(box => box.bounds))
        {
            float t = (b.center.y + b.extents.y - origin.y) / direction.y;
            Vector3 p = origin + direction * t - b.center;
            if (t >= 0f && t < hit.distance && Math.Abs(p.x) <= b.extents.x && Math.Abs(p.z) <= b.extents.z) hit.distance = t;
        }
        return hit.distance <= maxDistance;
    }
}

// Stand-in for the Unity engine, which can't run here: what the scripts call, and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

// == also takes a destroyed object for null; Equals stays by reference.
#pragma warning disable CS0660, CS0661
public class Object
{
    internal bool dead;
    internal virtual bool Alive => !dead;
    static bool Null(Object o) => o is null || !o.Alive;
    public static bool operator ==(Object a, Object b) => Null(a) && Null(b) || ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static void Destroy(Object obj) => Engine.Doomed.Add(obj);

    /// <summary>
    /// Copies only the top object's components, shallowly, into a new active object: children are
    /// not cloned, active state is not copied, and Awake waits for the next frame, whereas Unity
    /// clones the whole hierarchy and runs Awake during the call.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject g = new(original.name + "(Clone)") { tag = original.tag };
        g.transform.position = position;
        g.transform.localRotation = rotation;
        foreach (Component c in original.Components.Skip(1)) { g.Add((Component)c.MemberwiseClone()); }
        return g;
    }
}

public class GameObject : Object
{
    public string name;
    public string tag = "Untagged";
    public bool activeSelf = true;
    public List<Component> Components = new();
    public GameObject(string name)
    {
        this.name = name;
        Add(new Transform());
        Engine.Objects.Add(this);
    }
    public bool activeInHierarchy => activeSelf && !dead && transform.parent?.gameObject.activeInHierarchy != false;
    public Transform transform => (Transform)Components[0];
    /// <summary>
    /// Only sets the flag; Unity would also call OnEnable or OnDisable on the object's scripts.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new() => Add(new T());
    internal T Add<T>(T c) where T : Component
    {
        c.gameObject = this;
        Components.Add(c);
        return c;
    }
    public static GameObject Find(string name) => Engine.Shown().FirstOrDefault(g => g.name == name);
    /// <summary>
    /// A tag no object carries gives an empty array here; Unity throws for a tag that is not
    /// defined.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Shown().Where(g => g.tag == tag).ToArray();
}

public class Component : Object
{
    public GameObject gameObject;
    internal override bool Alive => !dead && gameObject.Alive;
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    public bool enabled = true;
    internal int stage;
    public void StartCoroutine(IEnumerator routine)
    {
        Routine r = new() { Owner = this, Body = routine };
        Engine.Routines.Add(r);
        r.Step();
    }
    public void StopAllCoroutines() => Engine.Routines.RemoveAll(r => r.Owner == this);
    internal void Send(string message, params object[] args) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class Transform : Component
{
    /// <summary>
    /// A plain field that a parent's movement never changes, unlike Unity, where position is
    /// world-space and children follow their parent.
    /// </summary>
    public Vector3 position;
    public Quaternion localRotation = Quaternion.identity;
    public Transform parent;
    List<Transform> children = new();
    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }
    public Vector3 up => rotation * Vector3.up;
    public Vector3 forward => rotation * Vector3.forward;
    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// The transform is not removed from a previous parent's children, as Unity would do.
    /// </summary>
    public void SetParent(Transform p)
    {
        parent = p;
        p?.children.Add(this);
    }
}

public class WaitForSeconds
{
    internal float Seconds;
    public WaitForSeconds(float seconds) => Seconds = seconds;
}

class Routine
{
    public MonoBehaviour Owner;
    public IEnumerator Body;
    public float Due;
    public void Step()
    {
        if (Body.MoveNext() && Engine.Routines.Contains(this)) { Due = Time.time + (Body.Current is WaitForSeconds w ? w.Seconds : Time.deltaTime) - 0.001f; }
        else { Engine.Routines.Remove(this); }
    }
}

// The host's part: the scene and its frames.
public static class Engine
{
    public static List<GameObject> Objects = new();
    internal static List<Routine> Routines = new();
    internal static List<Object> Doomed = new();
    static HashSet<(Collider, Collider)> Touching = new();

    internal static IEnumerable<GameObject> Shown() => Objects.Where(g => g.activeInHierarchy);
    public static List<T> Shown<T>() => Shown().SelectMany(g => g.Components.OfType<T>()).ToList();

    public static void Run(float seconds)
    {
        for (float t = Time.deltaTime / 2; t < seconds; t += Time.deltaTime) { Frame(); }
    }

    public static void Frame()
    {
        var all = Shown<MonoBehaviour>();
        Each(all, 0, "Awake");
        Each(all, 1, "Start");
        Each(all, 2, "FixedUpdate");
        Triggers();
        Each(all, 2, "Update");
        foreach (Routine r in Routines.ToList().Where(r => Routines.Contains(r) && r.Owner.Alive && r.Due <= Time.time)) { r.Step(); }
        for (int i = 0; i < Doomed.Count; i++) { Destroyed(Doomed[i]); }
        Doomed.Clear();
        Objects.RemoveAll(g => !g.Alive);
        Input.Last = Input.Held;
        Time.time += Time.deltaTime;
        if (SceneManager.Next >= 0)
        {
            (Objects, Routines) = (new(), new());
            SceneManager.Builders[SceneManager.Next]();
            SceneManager.Next = -1;
        }
    }

    // Stages: 0 Awake, 1 Start once enabled, 2 the updates.
    static void Each(List<MonoBehaviour> all, int stage, string message)
    {
        foreach (MonoBehaviour b in all.Where(b => b.stage == stage && (stage == 0 || b.enabled && b.gameObject.activeInHierarchy)))
        {
            b.stage += stage < 2 ? 1 : 0;
            b.Send(message);
        }
    }

    // Spheres that begin to overlap.
    static void Triggers()
    {
        var cs = Shown<Collider>();
        var now = cs.SelectMany((a, i) => cs.Skip(i + 1).Where(b => Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius).Select(b => (a, b))).ToHashSet();
        foreach (var (a, b) in now.Except(Touching).ToList())
        {
            Send(a.gameObject, "OnTriggerEnter", b);
            Send(b.gameObject, "OnTriggerEnter", a);
        }
        Touching = now;
    }

    static void Send(GameObject g, string message, params object[] args) => g.Components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Send(message, args));

    static void Destroyed(Object o)
    {
        GameObject g = o as GameObject ?? ((Component)o).gameObject;
        foreach (MonoBehaviour b in g.Components.OfType<MonoBehaviour>().Where(b => b.stage > 0 && b.Alive && (o is GameObject || o == b)).ToList()) { b.Send("OnDestroy"); }
        o.dead = true;
        g.Components.Remove(o as Component);
    }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public float magnitude => MathF.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new();
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);
    Quaternion(Vector3 v, float w) : this(v.x, v.y, v.z, w) { }
    Vector3 xyz => new(x, y, z);
    public static Quaternion identity => new(0, 0, 0, 1);
    public static Quaternion Inverse(Quaternion q) => new(q.xyz * -1, q.w);
    public static Quaternion AngleAxis(float angle, Vector3 axis) => new(axis.normalized * MathF.Sin(angle * MathF.PI / 360), MathF.Cos(angle * MathF.PI / 360));
    public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
    {
        Vector3 a = fromDirection.normalized;
        float w = 1 + Vector3.Dot(a, toDirection.normalized);
        // Opposite: a half turn round a square axis.
        if (w < 1e-4f) { return AngleAxis(180, Vector3.Cross(a, MathF.Abs(a.x) < 0.9f ? new(1, 0, 0) : Vector3.up)); }
        return new(Vector3.Cross(a, toDirection.normalized) * (1 / MathF.Sqrt(2 * w)), MathF.Sqrt(2 * w) / 2);
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(b.xyz * a.w + a.xyz * b.w + Vector3.Cross(a.xyz, b.xyz), a.w * b.w - Vector3.Dot(a.xyz, b.xyz));
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 t = Vector3.Cross(q.xyz, v) * 2;
        return v + t * q.w + Vector3.Cross(q.xyz, t);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}

public static class Time
{
    /// <summary>
    /// Every frame is exactly 0.02 s and FixedUpdate runs once per frame; in Unity deltaTime varies
    /// and FixedUpdate may run zero or several times a frame.
    /// </summary>
    public static float time, deltaTime = 0.02f, fixedDeltaTime = 0.02f;
}

public static class Input
{
    public static Vector3 mousePosition;
    public static bool Held;
    public static float MoveX;
    internal static bool Last;
    /// <summary>
    /// The button number is ignored: every button reads as the one the host holds.
    /// </summary>
    public static bool GetMouseButton(int button) => Held;
    public static bool GetMouseButtonDown(int button) => Held && !Last;
    public static bool GetMouseButtonUp(int button) => !Held && Last;
    public static float GetAxis(string axisName) => axisName == "Mouse X" ? MoveX : 0;
}

// Orthographic: a screen point is an offset from the centre.
public class Camera : Component
{
    /// <summary>
    /// With no camera tagged MainCamera this throws, where Unity returns null.
    /// </summary>
    public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")[0].GetComponent<Camera>();
    public Ray ScreenPointToRay(Vector3 position) => new() { origin = transform.position + transform.rotation * new Vector3(position.x, position.y, 0), direction = transform.forward };
    public Vector3 WorldToScreenPoint(Vector3 position) => Quaternion.Inverse(transform.rotation) * (position - transform.position);
}

public struct Ray { public Vector3 origin, direction; }

public struct RaycastHit { public Collider collider; }

public class Collider : Component { public float radius = 0.5f; }

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);

    // The nearest sphere ahead, but not one holding the origin.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
    {
        hitInfo = new();
        float nearest = float.MaxValue;
        foreach (Collider c in Engine.Shown<Collider>())
        {
            Vector3 m = origin - c.transform.position;
            float b = Vector3.Dot(m, direction.normalized), q = Vector3.Dot(m, m) - c.radius * c.radius, t = -b - MathF.Sqrt(b * b - q);
            if (q > 0 && t >= 0 && t < nearest) { (nearest, hitInfo.collider) = (t, c); }
        }
        return hitInfo.collider != null;
    }
}

public static class PlayerPrefs
{
    static string path;
    static Dictionary<string, float> keys;
    static PlayerPrefs() => Load("PlayerPrefs.txt");
    // The host names the file: lines key=value.
    public static void Load(string file) => keys = File.Exists(path = file) ? File.ReadLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1])) : new();
    public static bool HasKey(string key) => keys.ContainsKey(key);
    public static float GetFloat(string key) => keys.GetValueOrDefault(key);
    public static int GetInt(string key) => (int)GetFloat(key);
    public static void SetFloat(string key, float value) => keys[key] = value;
    public static void SetInt(string key, int value) => keys[key] = value;
    public static void Save() => File.WriteAllLines(path, keys.Select(p => p.Key + "=" + p.Value));
}

public class Animator : Component
{
    public Dictionary<string, object> Parameters = new();
    /// <summary>
    /// Parameters are only recorded; no animation state machine runs, as one would in Unity.
    /// </summary>
    public void SetBool(string name, bool value) => Parameters[name] = value;
    public void SetInteger(string name, int value) => Parameters[name] = value;
}

public class Animation : Component
{
    public string Playing;
    public void Play(string animation) => Playing = animation;
}

// Stand-in for the Unity engine: the parts of UnityEngine that the game calls, with Unity's lifecycle and
// timer rules, and Engine, the host's frame loop and screen (it prints what would be drawn).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine;

public static class Engine
{
    public static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Job> jobs = new List<Job>();
    internal static double time;

    /// <summary>An Invoke timer (method, every repeat seconds, once when repeat is below 0) or a coroutine (steps).</summary>
    internal class Job
    {
        public MonoBehaviour owner;
        public string method;
        public float repeat;
        public IEnumerator steps;
        public double due;

        public void Run()
        {
            if (steps == null)
            {
                due += repeat;
                if (repeat < 0)
                {
                    jobs.Remove(this);
                }
                owner.Call(method);
            }
            else if (steps.MoveNext())
            {
                due = time + (steps.Current is WaitForSeconds w ? w.seconds : 0.01);
            }
            else
            {
                jobs.Remove(this);
            }
        }
    }

    public static void Print(string line) => Console.WriteLine(line);

    public static void Reset()
    {
        behaviours.Clear();
        jobs.Clear();
        LeanTween.tweens.Clear();
        PlayerPrefs.values.Clear();
        time = 0;
    }

    /// <summary>Runs frames of 0.1 s for the given time; 0 runs one frame.</summary>
    public static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Max(1, (int)Math.Round(seconds / Time.deltaTime)); frame++)
        {
            time += Time.deltaTime;
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            foreach (Job job in jobs.ToList())
            {
                if (jobs.Contains(job) && job.due <= time + 1e-4)
                {
                    job.Run();
                }
            }
            LeanTween.Update();
        }
    }

    /// <summary>Taps a button, only when it is interactable and shown.</summary>
    public static bool Click(UI.Button button)
    {
        if (!button.interactable || !button.gameObject.activeInHierarchy)
        {
            return false;
        }
        button.onClick.Invoke();
        return true;
    }

    internal static void Forget(GameObject obj)
    {
        foreach (MonoBehaviour b in obj.components.OfType<MonoBehaviour>())
        {
            behaviours.Remove(b);
            jobs.RemoveAll(j => j.owner == b);
        }
        obj.transform.children.ForEach(c => Forget(c.gameObject));
    }
}

public class Object
{
    public string name;

    /// <summary>Copies the whole object; fields that point inside the original point inside the copy.</summary>
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        Dictionary<object, object> map = new Dictionary<object, object>();
        GameObject copy = Copy(original, map);
        // Every field is copied and remapped here, private ones included. Unity copies only
        // serialized fields, and it also remaps references held in lists, which this stub leaves
        // pointing at the original.
        foreach (Component c in map.Values.OfType<Component>())
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value != null && map.TryGetValue(value, out object inside))
                    {
                        f.SetValue(c, inside);
                    }
                    else if (value is Object[] array && array.Any(map.ContainsKey))
                    {
                        f.SetValue(c, array.Select(o => o != null && map.ContainsKey(o) ? map[o] : o).ToArray());
                    }
                }
            }
        }
        copy.name += "(Clone)";
        // The copy always ends active, even from an inactive original, whereas Unity keeps the
        // original's active state.
        copy.activeSelf = false;
        copy.transform.SetParent(parent);
        copy.SetActive(true);
        return copy;
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Component
        => (T)Instantiate(original.gameObject, parent).components[original.gameObject.components.IndexOf(original)];

    static GameObject Copy(GameObject original, Dictionary<object, object> map)
    {
        GameObject copy = new GameObject(original.name, original.activeSelf);
        copy.components.Clear();
        map[original] = copy;
        foreach (Component c in original.components)
        {
            Component clone = c.Clone();
            map[c] = clone;
            copy.components.Add(clone);
            if (clone is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
            }
        }
        copy.transform.children = original.transform.children.Select(t => Copy(t.gameObject, map).transform).ToList();
        return copy;
    }

    /// <summary>
    /// Takes effect at once and calls no OnDestroy; Unity defers destruction to the end of the
    /// frame and calls OnDestroy.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is Component c)
        {
            // A removed MonoBehaviour keeps its timers, coroutines and pending Start here, whereas
            // Unity stops a destroyed script.
            c.gameObject.components.Remove(c);
            return;
        }
        GameObject go = (GameObject)obj;
        go.SetActive(false);
        go.transform.SetParent(null);
        Engine.Forget(go);
    }
}

public class GameObject : Object
{
    public readonly List<Component> components = new List<Component>();
    public bool activeSelf { get; internal set; }

    public GameObject(string name, bool active = true)
    {
        this.name = name;
        activeSelf = active;
        AddComponent<Transform>();
    }

    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public string path => transform.parent == null ? name : transform.parent.gameObject.path + "/" + name;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        Component c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        c.name = name;
        components.Add(c);
        if (c is MonoBehaviour b)
        {
            Engine.behaviours.Add(b);
            if (activeInHierarchy)
            {
                b.Enable(true);
            }
        }
        return c;
    }

    public void SetActive(bool value)
    {
        bool was = activeInHierarchy;
        activeSelf = value;
        if (was != activeInHierarchy)
        {
            Engine.Print((value ? "show " : "hide ") + path);
            Propagate(value);
        }
    }

    void Propagate(bool on)
    {
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
        {
            b.Enable(on);
        }
        foreach (Transform child in transform.children.ToList())
        {
            if (child.gameObject.activeSelf)
            {
                child.gameObject.Propagate(on);
            }
        }
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal virtual Component Clone() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Vector3 localEulerAngles;
    public Transform parent;
    public List<Transform> children = new List<Transform>();

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
    }
}

public class Behaviour : Component
{
    /// <summary>
    /// A plain field: setting it calls no OnEnable or OnDisable, unlike Unity's enabled property.
    /// </summary>
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool started;

    internal override Component Clone()
    {
        MonoBehaviour copy = (MonoBehaviour)base.Clone();
        copy.awoken = copy.started = false;
        return copy;
    }

    internal void Call(string method)
    {
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    /// <summary>Awake and OnEnable when the object becomes active; OnDisable, and its coroutines stop, when it is hidden.</summary>
    internal void Enable(bool on)
    {
        if (on && !awoken)
        {
            awoken = true;
            Call("Awake");
        }
        if (!on)
        {
            Engine.jobs.RemoveAll(j => j.owner == this && j.steps != null);
        }
        if (enabled)
        {
            Call(on ? "OnEnable" : "OnDisable");
        }
    }

    public void Invoke(string method, float time) => InvokeRepeating(method, time, -1);

    public void InvokeRepeating(string method, float time, float repeatRate)
    {
        Engine.jobs.Add(new Engine.Job { owner = this, method = method, due = Engine.time + time, repeat = repeatRate });
    }

    public void CancelInvoke(string method) => Engine.jobs.RemoveAll(j => j.owner == this && j.method == method);

    public bool IsInvoking(string method) => Engine.jobs.Exists(j => j.owner == this && j.method == method);

    public void StartCoroutine(IEnumerator routine)
    {
        Engine.Job job = new Engine.Job { owner = this, steps = routine };
        Engine.jobs.Add(job);
        job.Run();
    }
}

public class WaitForSeconds
{
    public float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Time
{
    public static float deltaTime = 0.1f;
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
}

public struct Rect
{
    /// <summary>
    /// The values are dropped; Unity's Rect keeps and exposes them.
    /// </summary>
    public Rect(float x, float y, float width, float height)
    {
    }
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);

    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Debug
{
    /// <summary>
    /// A null message throws here; Unity logs it as Null.
    /// </summary>
    public static void Log(object message) => Engine.Print(message.ToString());
}

public static class PlayerPrefs
{
    /// <summary>
    /// Kept in memory only and cleared by Engine.Reset; Unity stores PlayerPrefs persistently.
    /// </summary>
    internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;

    public static void SetInt(string key, int value) => values[key] = value;
}

public class Rigidbody : Component { }

public class AudioClip : Object { }

public class AudioSource : Component
{
    public void PlayOneShot(AudioClip clip)
    {
        Engine.Print("play " + gameObject.path + " " + clip.name);
    }
}

public class Texture2D : Object
{
    public int width, height;

    public Texture2D(int width, int height) => (this.width, this.height) = (width, height);

    /// <summary>Takes a PNG: reads its size from the header; false when the bytes are no PNG.</summary>
    public bool LoadImage(byte[] data)
    {
        // JPG data returns false here, whereas Unity's LoadImage also accepts JPG.
        if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
        {
            return false;
        }
        width = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
        height = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
        return true;
    }
}

public class Sprite : Object
{
    /// <summary>
    /// Rect and pivot are ignored.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
}

public static class JsonUtility
{
    /// <summary>
    /// Public properties are filled too, which Unity's JsonUtility leaves alone, since it reads
    /// only serialized fields.
    /// </summary>
    static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver
        {
            Modifiers = { info => info.Properties.Where(p => typeof(Delegate).IsAssignableFrom(p.PropertyType)).ToList().ForEach(p => info.Properties.Remove(p)) }
        }
    };

    public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
}

// Stand-in for the Unity engine, not the engine: objects, components and scenes kept in memory, and frames run
// as the engine player runs them, so that the game's scripts run without Unity. Nothing is drawn; Engine, at the
// end, is the player's side that the start program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using DG.Tweening;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }

    // Copies the whole object tree with its components' public fields; references inside the tree point at the copy.
    public static T Instantiate<T>(T original, Transform parent = null) where T : Object
    {
        GameObject source = original as GameObject ?? (original as Component).gameObject;
        var copies = new Dictionary<Object, Object>();
        Copy(source, parent, copies).name = source.name + "(Clone)";
        // Only public fields are copied here, while Unity also copies private fields marked
        // SerializeField. Array and list fields are shared with the original rather than copied,
        // and references inside them are not remapped.
        foreach (var pair in copies)
            if (pair.Key is Component)
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
        return (T)copies[original];
    }

    static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
    {
        var copy = new GameObject(source.name) { tag = source.tag };
        copy.SetActive(source.activeSelf);
        copy.transform.SetParent(parent);
        copies[source] = copy;
        copies[source.transform] = copy.transform;
        foreach (Component component in source.components.Skip(1))
            copies[component] = copy.AddComponent(component.GetType());
        foreach (Transform child in source.transform.children)
            Copy(child.gameObject, copy.transform, copies);
        return copy;
    }

    static object Remap(object value, Dictionary<Object, Object> copies) =>
        value is Object original && copies.TryGetValue(original, out Object copy) ? copy : value;

    // Takes effect at the end of the frame.
    public static void Destroy(Object obj) => Engine.toDestroy.Add((GameObject)obj);
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        // Every new object gets a RectTransform in this stub; in Unity, new GameObject gets a
        // plain Transform.
        AddComponent<RectTransform>();
        Engine.roots.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// Only the flag changes here: unlike Unity, no OnEnable or OnDisable is called.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public static GameObject FindGameObjectWithTag(string tag) => Engine.All().FirstOrDefault(g => g.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    // Runs the routine up to its first yield now, then on after each frame's Updates.
    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    /// <summary>
    /// A plain field here, not combined with the parent's rotation as Unity's world eulerAngles is.
    /// </summary>
    public Vector3 eulerAngles;
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    public Transform parent => parentTransform;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// Adds straight to localPosition, ignoring rotation and scale; Unity's Translate moves along
    /// the object's own axes by default.
    /// </summary>
    public void Translate(float x, float y, float z) => localPosition += new Vector3(x, y, z);

    public void SetParent(Transform parent)
    {
        // localPosition is kept as it is; Unity's SetParent(parent) keeps the world position and
        // so changes localPosition.
        if (parentTransform != null) parentTransform.children.Remove(this); else Engine.roots.Remove(gameObject);
        parentTransform = parent;
        if (parent != null) parent.children.Add(this); else Engine.roots.Add(gameObject);
    }
}

public class RectTransform : Transform
{
    public Vector2 sizeDelta;
    public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

    // Size is sizeDelta plus the parent's size times the spread of the anchors.
    public Rect rect
    {
        get
        {
            Rect outer = (parent as RectTransform)?.rect ?? default;
            return new Rect { width = sizeDelta.x + outer.width * (anchorMax.x - anchorMin.x), height = sizeDelta.y + outer.height * (anchorMax.y - anchorMin.y) };
        }
    }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1, 1);
    public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
    public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
    /// <summary>
    /// Prints up to two decimals with no prefix, unlike Unity's "RGBA(1.000, …)" with three
    /// decimals.
    /// </summary>
    public override string ToString() => $"({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
}

public struct Rect
{
    public float width, height;
}

public static class Mathf
{
    public static float Min(float a, float b) => Math.Min(a, b);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    // From min up to but not including max.
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
    // The last frame's time times timeScale.
    public static float deltaTime { get; internal set; }
    public static float timeScale = 1;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

// Kept in a file in the working directory, so values last from one run to the next.
public static class PlayerPrefs
{
    const string FileName = "PlayerPrefs.txt";
    static Dictionary<string, int> prefs;

    static Dictionary<string, int> Prefs => prefs ??= File.Exists(FileName)
        ? File.ReadAllLines(FileName).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int value) ? value : defaultValue;
    public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
    public static void DeleteAll() { Prefs.Clear(); Save(); }
    static void Save() => File.WriteAllLines(FileName, Prefs.Select(pair => pair.Key + "=" + pair.Value));
}

// Load reads Resources/PATH.json beside the program: component type names, each with its public fields.
public static class Resources
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new SpriteByName() } };

    /// <summary>
    /// A missing file throws FileNotFoundException in this stub, where Unity's Resources.Load
    /// returns null.
    /// </summary>
    public static Object Load(string path, Type type)
    {
        var asset = new GameObject(Path.GetFileName(path));
        Engine.roots.Remove(asset);
        using JsonDocument json = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")));
        foreach (JsonProperty entry in json.RootElement.EnumerateObject())
        {
            Type componentType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(entry.Name) ?? a.GetType("UnityEngine." + entry.Name)).First(t => t != null);
            Component component = asset.AddComponent(componentType);
            foreach (JsonProperty field in entry.Value.EnumerateObject())
            {
                FieldInfo info = componentType.GetField(field.Name);
                info.SetValue(component, field.Value.Deserialize(info.FieldType, options));
            }
        }
        return asset.components.First(type.IsInstanceOfType);
    }

    class SpriteByName : JsonConverter<Sprite>
    {
        public override Sprite Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => new Sprite { name = reader.GetString() };
        public override void Write(Utf8JsonWriter writer, Sprite value, JsonSerializerOptions options) => writer.WriteStringValue(value.name);
    }
}

public static class Application
{
    /// <summary>
    /// Only sets the flag, which ends Player's input loop and any wait in progress; the calling
    /// code keeps running.
    /// </summary>
    public static void Quit() => Engine.quit = true;
}

public enum KeyCode { Escape }

public static class Input
{
    public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
}

// A name and a length in seconds; no sound.
public class AudioClip : Object
{
    public float length;
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float pitch = 1;
    public bool isPlaying { get; private set; }
    /// <summary>
    /// No clip is needed, and isPlaying never turns false when the clip's length has passed, unlike
    /// Unity.
    /// </summary>
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    public void Pause() => isPlaying = false;
    public void UnPause() => isPlaying = true;
}

public class Animation : Behaviour
{
    public string lastPlayed { get; private set; }
    /// <summary>
    /// Always returns true and records the name, where Unity returns false for an animation it does
    /// not have.
    /// </summary>
    public bool Play(string animation) { lastPlayed = animation; return true; }
}

public class Sprite : Object { }

public class CanvasGroup : Behaviour
{
    public float alpha = 1;
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

// Not an engine class: the engine player's part, for the start program. Scenes are built by the builders
// registered under their names.
public static class Engine
{
    public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    public static readonly List<GameObject> roots = new List<GameObject>();
    public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
    public static bool quit;
    internal static readonly List<GameObject> toDestroy = new List<GameObject>();
    internal static string sceneToLoad;
    static readonly List<Routine> routines = new List<Routine>();

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public float wait;
    }

    public static void Reset()
    {
        roots.Clear();
        keys.Clear();
        toDestroy.Clear();
        routines.Clear();
        DOTween.tweens.Clear();
        sceneToLoad = null;
        quit = false;
        Time.timeScale = 1;
        Time.deltaTime = 0;
    }

    // Destroys the scene's objects, builds the named scene and starts it.
    public static void LoadScene(string name)
    {
        foreach (GameObject root in roots.ToList())
            Remove(root);
        scenes[name]();
        StartAll();
    }

    // One frame: Start, Update, coroutines and tweens, destroys and a scene load, then Start for what it created.
    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        StartAll();
        List<Routine> due = routines.ToList();
        foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
            if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                Call(behaviour, "Update");
        keys.Clear();
        foreach (Routine routine in due)
            if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
            else if ((routine.wait -= Time.deltaTime) <= 0) Advance(routine);
        DOTween.Step(Time.deltaTime);
        foreach (GameObject go in toDestroy.ToList())
            Remove(go);
        toDestroy.Clear();
        if (sceneToLoad != null)
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            LoadScene(name);
        }
        StartAll();
        // Input that comes before the next frame belongs to it, and sees its time.
        Time.deltaTime = seconds * Time.timeScale;
    }

    // The active objects of the scene, parents before their children.
    public static IEnumerable<GameObject> All() => roots.ToList().SelectMany(Active);

    static IEnumerable<GameObject> Active(GameObject go) =>
        go.activeSelf ? go.transform.children.ToList().SelectMany(child => Active(child.gameObject)).Prepend(go) : Enumerable.Empty<GameObject>();

    static List<MonoBehaviour> Behaviours() => All().SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();

    static void StartAll()
    {
        for (List<MonoBehaviour> fresh; (fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0;)
            foreach (MonoBehaviour behaviour in fresh)
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
    }

    static void Call(MonoBehaviour behaviour, string method) =>
        behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
            ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
    {
        var routine = new Routine { owner = owner, steps = steps };
        routines.Add(routine);
        Advance(routine);
    }

    static void Advance(Routine routine)
    {
        if (routine.steps.MoveNext()) routine.wait = (routine.steps.Current as WaitForSeconds)?.seconds ?? 0;
        else routines.Remove(routine);
    }

    static void Remove(GameObject go)
    {
        if (go.destroyed) return;
        Destroyed(go);
        if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        roots.Remove(go);
    }

    static void Destroyed(GameObject go)
    {
        foreach (Transform child in go.transform.children)
            Destroyed(child.gameObject);
        foreach (Component component in go.components)
        {
            if (component is MonoBehaviour behaviour && behaviour.started) Call(behaviour, "OnDestroy");
            component.destroyed = true;
        }
        go.destroyed = true;
    }
}

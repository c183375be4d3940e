/*
 * Reads commands from standard input, one per line, and drives the in-memory engine with them.
 * Main starts the Splash scene and then passes each line to Run until input ends or Engine.quit is
 * set. Start resets the engine and registers the three scene builders before it loads one, so it
 * must run before any command. Run finds objects by path with Find, sends pointer events through
 * Send and method calls through Click, and prints the live tree with Show and Describe. Send and
 * Click both look for a handler on the target first and then up through its parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The start program: it does the engine player's part. It builds the scenes, runs frames and hands on the
// commands read from standard input, one a line.
public static class Player
{
    /// <summary>
    /// A wait is cut into frames of this length: "wait 1" runs Math.Round(1 / 0.02) = 50 frames,
    /// and "wait 0.005" rounds to 0 and runs none.
    /// </summary>
    const float FrameTime = 0.02f;

    public static void Main()
    {
        Start("Splash");
        // The loop also ends as soon as Application.Quit sets Engine.quit, even with input left to
        // read.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
            Run(line);
    }

    // Starts afresh with the named scene.
    public static void Start(string scene)
    {
        Engine.Reset();
        Engine.scenes["Splash"] = Scenes.Splash;
        Engine.scenes["MainMenu"] = Scenes.MainMenu;
        Engine.scenes["GameScene"] = Scenes.GameScene;
        Engine.LoadScene(scene);
    }

    public static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces do not matter. A blank line gives no
        // words, so command is null and the usage text is printed.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault();
        // A wait with no number or a number that does not parse falls through the other branches
        // and prints the usage text, because "wait" is not in that list.
        if (command == "wait" && words.Length > 1 && float.TryParse(words[1], out float seconds))
            for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0 && !Engine.quit; frames--)
                Engine.Frame(FrameTime);
        else if (command == "key" && words.ElementAtOrDefault(1) == "escape")
            Engine.keys.Add(KeyCode.Escape);
        else if (command == "show" && words.Length == 1)
            Engine.roots.ToList().ForEach(root => Show(root, 0));
        else if (words.Length < 2 || !"tap down up click show".Split(' ').Contains(command))
            Console.WriteLine("commands: wait SECONDS, tap PATH, down PATH, up PATH, click PATH METHOD [NUMBER], key escape, show [PATH]");
        else if (Find(words[1]) is GameObject target)
        {
            // A tap sends down and then up, and each Send looks for its own handler, so the two
            // events can reach different objects on the way up.
            if (command == "tap" || command == "down") Send<IPointerDownHandler>(target, handler => handler.OnPointerDown(new PointerEventData()));
            if (command == "tap" || command == "up") Send<IPointerUpHandler>(target, handler => handler.OnPointerUp(new PointerEventData()));
            // Words after the method name become int arguments: "click Game/Row(Clone)/1 Foo 2"
            // passes 2. A word that is not an integer throws FormatException out of Run.
            if (command == "click" && words.Length > 2) Click(target, words[2], words.Skip(3).Select(word => (object)int.Parse(word)).ToArray());
            // An inactive target prints nothing, because Show returns at once.
            if (command == "show") Show(target, 0);
        }
    }

    // A path names objects from a scene root down, by name or by child index, as Game/row3/2.
    public static GameObject Find(string path)
    {
        GameObject found = null;
        foreach (string part in path.Split('/'))
        {
            List<GameObject> candidates = found == null ? Engine.roots.ToList()
                : Enumerable.Range(0, found.transform.childCount).Select(found.transform.GetChild).Select(child => child.gameObject).ToList();
            // A part that parses as an integer is always read as a child index, so an object named
            // with a number can only be reached by its index. An index out of range gives null,
            // and among equal names the first wins.
            found = int.TryParse(part, out int index) ? candidates.ElementAtOrDefault(index) : candidates.FirstOrDefault(go => go.name == part);
            if (found == null)
            {
                Console.WriteLine("no object at " + path);
                return null;
            }
        }
        return found;
    }

    // The object and its parents, as pointer events and button clicks look for their handler.
    static IEnumerable<GameObject> Up(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            yield return t.gameObject;
    }

    // Pointer events reach an active object only while the scene's EventSystem object is active.
    static void Send<T>(GameObject target, Action<T> handle) where T : class
    {
        // Only the first root named EventSystem is checked; if there is no such root, nothing is
        // sent.
        if (!target.activeInHierarchy || Engine.roots.FirstOrDefault(go => go.name == "EventSystem")?.activeInHierarchy != true)
            return;
        // Only the nearest handler is called, even if objects further up also have one.
        T handler = Up(target).Select(go => go.GetComponent<T>()).FirstOrDefault(h => h != null);
        if (handler != null) handle(handler);
    }

    static void Click(GameObject target, string method, object[] arguments)
    {
        foreach (MonoBehaviour script in Up(target).SelectMany(go => go.GetComponents<MonoBehaviour>()))
        {
            // This lookup finds public methods only, and a name with overloads throws
            // AmbiguousMatchException. It calls the first script that has the method, with no
            // check on whether the script is enabled or the object is active.
            MethodInfo found = script.GetType().GetMethod(method);
            if (found != null)
            {
                // With DoNotWrapExceptions, an exception from the called method comes out as
                // itself rather than as a TargetInvocationException.
                found.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                return;
            }
        }
        Console.WriteLine("nothing to call " + method + " on");
    }

    static void Show(GameObject go, int depth)
    {
        // An inactive object hides its whole subtree, because its children are never visited.
        if (!go.activeSelf) return;
        Console.WriteLine(new string(' ', 2 * depth) + Describe(go));
        for (int i = 0; i < go.transform.childCount; i++)
            Show(go.transform.GetChild(i).gameObject, depth + 1);
    }

    // What a player would see of an object.
    static string Describe(GameObject go)
    {
        var t = (RectTransform)go.transform;
        // Numbers keep at most one decimal here: a y of 12.34 prints as y=12.3.
        string seen = go.name + " y=" + t.localPosition.y.ToString("0.#");
        // Only values that differ from the default are shown. A height that comes only from
        // stretched anchors has a sizeDelta.y of 0, so it is not printed.
        if (t.sizeDelta.y != 0) seen += " height=" + t.sizeDelta.y.ToString("0.#");
        if (t.eulerAngles.z != 0) seen += " rotation=" + t.eulerAngles.z.ToString("0.#");
        if (t.localScale.x != 1) seen += " scale=" + t.localScale.x.ToString("0.##");
        if (go.GetComponent<Text>() is Text text) seen += " \"" + text.text + "\"";
        if (go.GetComponent<Image>() is Image image)
            seen += " image " + (image.enabled ? "on " : "off ") + image.color + (image.sprite != null ? " " + image.sprite.name : "")
                + (image.fillAmount < 1 ? " fill=" + image.fillAmount.ToString("0.##") : "");
        if (go.GetComponent<CanvasGroup>() is CanvasGroup group) seen += " alpha=" + group.alpha;
        if (go.GetComponent<Animation>()?.lastPlayed is string played) seen += " played " + played;
        return seen;
    }
}

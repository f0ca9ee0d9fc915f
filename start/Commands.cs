/*
 * Drives the game from typed text: Run splits each line into words and dispatches on the first, so
 * engine time moves forward (wait, and the frames of drag and hold), pointer input is simulated,
 * fields get text, keys are pressed, the screen is listed, or the session quits. Objects are
 * addressed by slash-separated name paths that Find resolves from the engine's scene roots. Shown
 * also requires each object on the path to be active itself. A tap goes to a Button's onClick if
 * there is one, otherwise to the pointer handler interfaces, otherwise to the OnMouse messages,
 * with engine pointer down and up around it. Boot has to run first, so that Run works on an engine
 * with the Idle3D scene loaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's typed commands (GUIDE.md, "The program"): one line each; game time moves only in
/// wait, drag and hold.
/// </summary>
public static class Commands
{
    /// <summary>
    /// The number of pointer moves and engine frames a drag is spread over: each step moves the
    /// pointer one tenth of the way and runs one frame.
    /// </summary>
    const int DragFrames = 10;

    /// <summary>
    /// A fresh engine on the given prefs file with the main scene loaded; used by Main and tests.
    /// </summary>
    public static void Boot(string prefsPath)
    {
        EngineHost.PrefsPath = prefsPath;
        EngineHost.Reset();
        // These static flags are cleared together with the engine, so a second Boot in the same
        // process starts the creators from the same flag state as the first.
        InstanceCreator.IsHaveUsed = false;
        TimerCreater.IsHaveUsed = false;
        // Registration has to come before LoadScene, which looks the scene up by the name Idle3D.
        Scenes.Register();
        EngineHost.LoadScene("Idle3D");
    }

    /// <summary>
    /// Runs one command line; false after quit.
    /// </summary>
    public static bool Run(string line, TextWriter output)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps
        // that repeated spaces would leave.
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines, and lines starting with #, count as comments and keep the session running.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    // A missing argument throws IndexOutOfRangeException and a bad number
                    // FormatException. The catch below prints either one as an error line, and Run
                    // still returns true.
                    EngineHost.Run(Seconds(words[1]));
                    break;
                case "tap":
                    Tap(Shown(words[1]));
                    break;
                case "drag":
                    Drag(Shown(words[1]), Find(words[2]));
                    break;
                case "hold":
                    Hold(Shown(words[1]), Seconds(words[2]));
                    break;
                case "type":
                    // Splitting into at most three parts keeps everything after the path as one
                    // piece, so the text may contain spaces. For example, "type Canvas/Cheat/gold
                    // 12 34" sets the field to "12 34". Find is used here rather than Shown, so a
                    // field inside an inactive panel can still be filled.
                    Find(words[1]).GetComponent<InputField>().text = line.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries)[2].Trim();
                    break;
                case "key":
                    // The key name is parsed without regard to case, so "space" and "Space" give
                    // the same KeyCode. One frame then runs, so the game sees the press.
                    EngineHost.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    EngineHost.Frame();
                    break;
                case "screen":
                    // With no argument every scene root is listed. The argument goes through Find,
                    // so it may name an inactive object, and List then prints nothing for it.
                    Screen(words.Length > 1 ? Find(words[1]).transform : null, output);
                    break;
                case "quit":
                    EngineHost.Quit();
                    return false;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // A mistyped line, or the game failing in a handler (the engine logs it and goes on)
            output.WriteLine("error: " + line.Trim() + ": " + e.GetType().Name + ": " + e.Message);
        }
        return true;
    }

    static float Seconds(string text)
    {
        // The invariant culture keeps "0.5" meaning half a second whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The first object whose names from the root down match the path; inactive ones too.
    /// </summary>
    public static GameObject Find(string path, bool shown = false)
    {
        string[] names = path.Split('/');
        // Roots are tried in the engine's order and the first complete match wins. Among siblings
        // with the same name, earlier ones are searched depth first before later ones.
        foreach (GameObject root in EngineHost.Roots())
        {
            Transform found = Find(root.transform, names, 0, shown);
            if (found != null)
            {
                return found.gameObject;
            }
        }
        // Throwing instead of returning null lets Run report a bad path as an error line.
        throw new ArgumentException((shown ? "nothing shown at " : "no object ") + path);
    }

    /// <summary>
    /// An object the player can touch: active in the hierarchy (of copies with one name, the
    /// first shown).
    /// </summary>
    static GameObject Shown(string path)
    {
        return Find(path, true);
    }

    static Transform Find(Transform t, string[] names, int i, bool shown)
    {
        // A node fails if its name differs from the path element at depth i, or if shown is set
        // and the node is inactive itself. Every object on the path is checked this way, so a
        // shown match is active in the hierarchy.
        if (t.name != names[i] || (shown && !t.gameObject.activeSelf))
        {
            return null;
        }
        // When the last name is reached, the match is complete and nothing deeper is searched.
        if (i == names.Length - 1)
        {
            return t;
        }
        foreach (Transform child in t)
        {
            Transform found = Find(child, names, i + 1, shown);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static string PathOf(Transform t)
    {
        // Rebuilds the path that Find accepts. For example, a Text named star under commonStar
        // under Canvas gives "Canvas/commonStar/star".
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// Where the object is on the screen: a UI object's world position is its screen point.
    /// </summary>
    public static Vector3 ScreenPoint(GameObject go)
    {
        if (go.transform is RectTransform)
        {
            return go.transform.position;
        }
        // Non-UI objects are projected through Camera.main, so an object tagged MainCamera has to
        // exist.
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    static void Tap(GameObject go)
    {
        Vector3 point = ScreenPoint(go);
        EngineHost.PointerDown(point);
        // A Button on the object or on an ancestor comes first. Its onClick is invoked directly,
        // and no pointer event data is built for it.
        Button button = Handler<Button>(go);
        if (button != null)
        {
            button.onClick.Invoke();
        }
        else if (Handler<IEventSystemHandler>(go) != null)
        {
            // One PointerEventData serves down, up and click. Each one goes to the nearest enabled
            // handler of its own interface, and these may sit on different objects along the
            // ancestor chain.
            PointerEventData data = Pointer(point);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }
        else
        {
            // An object with no UI handler gets the mouse messages in press order: down, up, then
            // up-as-button.
            Message(go, "OnMouseDown");
            Message(go, "OnMouseUp");
            Message(go, "OnMouseUpAsButton");
        }
        EngineHost.PointerUp(point);
    }

    /// <summary>
    /// Press and Release are the halves that drag and hold share. They send both the pointer
    /// interface call and the OnMouse message, and they never invoke a Button's onClick.
    /// </summary>
    static void Press(GameObject go, Vector3 point)
    {
        EngineHost.PointerDown(point);
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer(point)));
        Message(go, "OnMouseDown");
    }

    static void Release(GameObject go, Vector3 point)
    {
        EngineHost.PointerUp(point);
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(Pointer(point)));
        Message(go, "OnMouseUp");
    }

    static void Drag(GameObject go, GameObject to)
    {
        Vector3 from = ScreenPoint(go);
        Vector3 end = ScreenPoint(to);
        Press(go, from);
        // Step i moves the pointer to the fraction i/10 of the way, so the last move lands exactly
        // on the target. For example, from x 100 to x 300 the pointer visits 120, 140 and so on up
        // to 300, with one frame each.
        for (int i = 1; i <= DragFrames; i++)
        {
            EngineHost.PointerMove(Vector3.Lerp(from, end, i / (float)DragFrames));
            Message(go, "OnMouseDrag");
            EngineHost.Frame();
        }
        // The release happens at the target's point, not at the pressed object's point.
        Release(go, end);
    }

    static void Hold(GameObject go, float seconds)
    {
        Vector3 point = ScreenPoint(go);
        Press(go, point);
        // The number of frames is seconds divided by the engine's frame time, rounded to the
        // nearest whole number. A hold shorter than half a frame runs no frames at all and is just
        // a press and a release.
        for (int i = 0; i < Mathf.RoundToInt(seconds / EngineHost.FrameTime); i++)
        {
            Message(go, "OnMouseDrag");
            EngineHost.Frame();
        }
        Release(go, point);
    }

    static PointerEventData Pointer(Vector3 point)
    {
        // The press position and the current position are the same point, because a tap does not
        // move.
        return new PointerEventData(EventSystem.current) { position = point, pressPosition = point };
    }

    /// <summary>
    /// The handler the event system would pick: on the object or the nearest parent, active and
    /// enabled (a Button only when interactable).
    /// </summary>
    static T Handler<T>(GameObject go) where T : class
    {
        // The search climbs from the object to its root. On each level it checks the components in
        // GetComponents order and returns the first one that matches.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            foreach (MonoBehaviour b in t.GetComponents<MonoBehaviour>())
            {
                // A disabled Button, or one that is not interactable, is passed over for every T.
                // A tap on it then falls through to an ancestor's handler or to the other branches
                // of Tap.
                if (b is T found && b.isActiveAndEnabled && !(b is Button button && !button.IsInteractable()))
                {
                    return found;
                }
            }
        }
        return null;
    }

    static void Send<T>(GameObject go, Action<T> call) where T : class
    {
        T handler = Handler<T>(go);
        if (handler != null)
        {
            call(handler);
        }
    }

    static void Message(GameObject go, string name)
    {
        // Inactive objects get no message. For example, an object that a handler hid during a drag
        // stops receiving OnMouseDrag.
        if (go.activeInHierarchy)
        {
            go.SendMessage(name, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    static string Number(float value)
    {
        // Shows at most one decimal, and none for whole numbers: 3 prints as "3" and 12.5 as
        // "12.5".
        return value.ToString("0.#", CultureInfo.InvariantCulture);
    }

    static bool Tappable(MonoBehaviour b)
    {
        // A method named OnMouseDown of any visibility counts, which matches the messages Tap
        // sends to non-UI objects. This lookup does not see private methods declared on a base
        // class.
        return b is Button || b is IPointerDownHandler || b is IPointerClickHandler
            || b.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null;
    }

    /// <summary>
    /// Lists what the player sees under root (or everywhere): texts, bars and tappable objects.
    /// </summary>
    static void Screen(Transform root, TextWriter output)
    {
        List<Transform> tops = new List<Transform>();
        if (root != null)
        {
            tops.Add(root);
        }
        else
        {
            foreach (GameObject go in EngineHost.Roots())
            {
                tops.Add(go.transform);
            }
        }
        foreach (Transform top in tops)
        {
            List(top, output);
        }
    }

    static void List(Transform t, TextWriter output)
    {
        // An object scaled to nothing (a closed panel) shows nothing.
        if (!t.gameObject.activeInHierarchy || t.localScale == Vector3.zero)
        {
            return;
        }
        Text text = t.GetComponent<Text>();
        TextMesh mesh = t.GetComponent<TextMesh>();
        // A Text is listed only while the component is enabled, but a TextMesh is listed
        // regardless. Line breaks become spaces so that each entry stays on one output line.
        if (text != null && text.enabled)
        {
            output.WriteLine(PathOf(t) + ": " + text.text.Replace("\n", " "));
        }
        else if (mesh != null)
        {
            output.WriteLine(PathOf(t) + ": " + mesh.text.Replace("\n", " "));
        }
        Slider slider = t.GetComponent<Slider>();
        if (slider != null && slider.enabled)
        {
            // Printed as value/max, for example "3/10" for a bar three tenths full.
            output.WriteLine(PathOf(t) + ": " + Number(slider.value) + "/" + Number(slider.maxValue));
        }
        foreach (MonoBehaviour b in t.GetComponents<MonoBehaviour>())
        {
            if (b.enabled && Tappable(b))
            {
                // Only the first tappable behaviour is reported for each object. "(off)" marks a
                // Selectable that is not interactable.
                output.WriteLine(PathOf(t) + " [button]" + (b is Selectable s && !s.IsInteractable() ? " (off)" : ""));
                break;
            }
        }
        // Children are visited only after the parent has passed the active and scale checks, so
        // nothing under a hidden or closed panel is listed.
        foreach (Transform child in t)
        {
            List(child, output);
        }
    }
}

// The start: Unity's part for the game's scripts. It opens the main menu, then turns typed lines into
// frames, key presses and button clicks (see the README).
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        // The loop stops on a quit line, at the end of input, or once Application.Quit has set
        // Engine.HasQuit. A failing line prints its innermost exception, so a
        // TargetInvocationException from reflection does not hide the cause, and the loop goes on.
        while (!Engine.HasQuit && (line = System.Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try { Step(line); }
            catch (System.Exception e) { System.Console.WriteLine("error: " + e.GetBaseException().Message); }
        }
    }

    /// <summary>Opens the main menu and runs its first frame.</summary>
    public static void Start()
    {
        // Register has to come before Load, which looks the level up by name. The first Frame then
        // runs Start, Update and OnGUI once.
        Levels.Register();
        Engine.Load("MainMenu");
        Engine.Frame();
    }

    /// <summary>Does one console line.</summary>
    public static void Step(string line)
    {
        // The line splits into at most four parts, so the fourth keeps its spaces: "click Obj
        // Method a b" gives the argument "a b".
        var words = line.Trim().Split(' ', 4, System.StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "frames":
                // A missing or non-numeric count throws and is reported by Main. The loop also
                // stops early if a frame quits.
                for (int i = int.Parse(words[1]); i > 0 && !Engine.HasQuit; i--) Engine.Frame();
                break;
            case "key":
                Engine.Press(System.Enum.Parse<KeyCode>(words[1]));
                break;
            case "click":
                Click(Find(words[1]), words[2], words.Length > 3 ? words[3] : null);
                break;
            case "gui":
                // Takes the trimmed line after "gui" and its space, so a label may hold spaces.
                Engine.ClickGui(line.Trim().Substring(4));
                break;
            case "show":
                if (words.Length > 1) { Show(Find(words[1]), ""); break; }
                // Root objects are listed in creation order with their children indented, followed
                // by the lines the last frame's OnGUI drew.
                foreach (var g in Engine.Scene.Where(g => g.transform.parent == null).ToList()) Show(g, "");
                Engine.Drawing.ForEach(System.Console.WriteLine);
                break;
            case null:
                break;
            default:
                System.Console.WriteLine("lines: frames N | key KEY | click OBJECT METHOD [ARG] | gui LABEL | show [OBJECT] | quit");
                break;
        }
    }

    /// <summary>
    /// Searches inactive objects too and returns the first match in creation order. Prefabs taken
    /// out by Engine.Asset are never found.
    /// </summary>
    public static GameObject Find(string name) =>
        Engine.Scene.FirstOrDefault(g => g.name == name) ?? throw new System.ArgumentException("no object " + name);

    /// <summary>What a UI button's OnClick does: a method of one of the object's components, or SetActive.</summary>
    static void Click(GameObject target, string method, string arg)
    {
        if (method == "SetActive") { target.SetActive(bool.Parse(arg)); return; }
        foreach (var c in target.GetComponents<Component>())
        {
            var m = c.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (m == null) continue;
            var type = m.GetParameters().Select(p => p.ParameterType).FirstOrDefault();
            object value = type == null ? null
                : typeof(Component).IsAssignableFrom(type) ? Find(arg).GetComponents<Component>().First(type.IsInstanceOfType)
                : System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            m.Invoke(c, type == null ? null : new[] { value });
            return;
        }
        throw new System.ArgumentException(target.name + " has no " + method);
    }

    static void Show(GameObject g, string indent)
    {
        // Prints one line per object: its name, "(off)" if inactive, its world position, then a
        // word per component from Describe.
        System.Console.WriteLine(indent + g.name + (g.activeSelf ? "" : " (off)") + " " + g.transform.position + string.Concat(g.GetComponents<Component>().Select(Describe)));
        for (int i = 0; i < g.transform.childCount; i++) Show(g.transform.GetChild(i).gameObject, indent + "  ");
    }

    static string Describe(Component c) => c switch
    {
        Text t => " text=\"" + t.text.Replace("\n", "\\n") + "\"",
        InputField f => " input=\"" + f.text + "\"",
        Button b => b.interactable ? " button:on" : " button:off",
        Image i => " sprite=" + i.sprite?.name,
        RawImage r => " image=" + r.texture?.name,
        AudioSource a => a.isPlaying ? " sound:playing" : " sound:paused",
        Animation a => " animation",
        MonoBehaviour m => " " + m.GetType().Name + "{" + string.Join(" ", m.GetType().GetFields()
            .Where(f => f.FieldType.IsPrimitive || f.FieldType == typeof(string)).Select(f => f.Name + "=" + f.GetValue(f.IsStatic ? null : m))) + "}",
        _ => "",
    };
}

// The host's part: reads the player's commands (a file or standard input), one a line, and
// turns them into frames, calls, clicks, keys and printed values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public static class Player
{
    /// <summary>
    /// Each line is trimmed, and blank lines and lines starting with # are skipped. Every other
    /// line is echoed as "&gt; " plus the command before it runs, so each result or error in the
    /// output follows its command. A failing command prints "! " and a message, and the loop goes
    /// on to the next line. Reflection wraps errors from invoked methods, so those are unwrapped to
    /// show the called method's own message. Reading stops at end of input, or once
    /// Application.quitRequested is set after a command.
    /// </summary>
    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            output.WriteLine("> " + line);
            try { Do(line, output); }
            catch (Exception e) { output.WriteLine("! " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
            if (Application.quitRequested) { output.WriteLine("(the game quit)"); return; }
        }
    }

    static void Do(string line, TextWriter output)
    {
        // The first word picks the command and the second, if any, becomes arg. Commands that need
        // a third word read words[2] directly, so leaving it out throws, and Run reports that like
        // any other error.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait": Wait(Float(arg)); break;
            // "frames N" calls Engine.Step N times; zero or a negative count steps nothing.
            case "frames": for (int i = int.Parse(arg); i > 0; i--) Engine.Step(); break;
            case "call": Call(words.Skip(1).ToArray(), output); break;
            case "click": Click(Named(arg)); break;
            case "enter": Hover(Named(arg), true); break;
            case "exit": Hover(Named(arg), false); break;
            // Takes world X and Y, and the main camera converts them to a screen position.
            case "mouse": Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(Float(arg), Float(words[2])))); break;
            case "down": Input.SetMouseButton(int.Parse(arg), true); Engine.Step(); break;
            case "up": Input.SetMouseButton(int.Parse(arg), false); Engine.Step(); break;
            // The key is set down for one Engine.Step and up for the next, so code that polls
            // input sees one press followed by one release.
            case "key": Input.SetKey(Key(arg), true); Engine.Step(); Input.SetKey(Key(arg), false); Engine.Step(); break;
            case "hold": Input.SetKey(Key(arg), true); Engine.Step(); break;
            case "release": Input.SetKey(Key(arg), false); Engine.Step(); break;
            case "scroll": Input.SetMouseScroll(Float(arg)); Engine.Step(); break;
            case "set": Set(Named(arg), words[2]); break;
            case "print": Print(arg, output); break;
            // Any argument other than "off", including none, turns echo on.
            case "log": UnityEngine.Debug.echo = arg != "off"; break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under any machine locale.
    /// </summary>
    static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// Key names are matched ignoring case, so "space" and "Space" give the same KeyCode.
    /// </summary>
    static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);

    /// <summary>Runs the game for that much game time (real frames while it is paused).</summary>
    static void Wait(float seconds)
    {
        // The loop stops once Time.time is within 1E-4 of end, which absorbs float rounding. It is
        // also capped at 50 steps per 0.02 s requested, so it ends even if Time.time never
        // advances; seconds = 1 gives most = 50 * 50 = 2500. If timeScale is zero or below at any
        // check, the whole duration goes to Engine.Run instead.
        float end = Time.time + seconds;
        int frames = 0, most = Mathf.CeilToInt(seconds / 0.02f) * 50;
        while (Time.time < end - 1E-4f && frames++ < most)
        {
            if (Time.timeScale <= 0f) { Engine.Run(seconds); return; }
            Engine.Step();
        }
    }

    /// <summary>
    /// A new event record on each call, at the current mouse position, with the number cast to
    /// InputButton (0 is the left button).
    /// </summary>
    static PointerEventData Pointer(int button) => new PointerEventData(EventSystem.current)
        { button = (PointerEventData.InputButton)button, position = Input.mousePosition };

    /// <summary>The pointer enters or leaves a UI object: its handlers, and what the EventSystem's raycast finds.</summary>
    static void Hover(GameObject target, bool over)
    {
        // The EventSystem learns of the hover before the handlers run, and one step follows. Each
        // handler gets its own fresh Pointer(0).
        EventSystem.current.SetPointerOver(target, over);
        if (over) foreach (var h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(Pointer(0));
        else foreach (var h in target.GetComponents<IPointerExitHandler>()) h.OnPointerExit(Pointer(0));
        Engine.Step();
    }

    static void Click(GameObject target)
    {
        // One event record is shared by the down, up and click handlers, called in that order
        // within one frame, and one step follows.
        PointerEventData data = Pointer(0);
        foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        Engine.Step();
    }

    /// <summary>A user sets a slider, dropdown or toggle: its value changes and its onValueChanged runs.</summary>
    static void Set(GameObject target, string value)
    {
        // Slider is tried first, then TMP_Dropdown, then Toggle. Only the first one found is set,
        // and the value string is parsed as float, int or bool to match it.
        if (target.GetComponent<UnityEngine.UI.Slider>() is UnityEngine.UI.Slider slider) slider.value = Float(value);
        else if (target.GetComponent<TMPro.TMP_Dropdown>() is TMPro.TMP_Dropdown dropdown) dropdown.value = int.Parse(value);
        else if (target.GetComponent<UnityEngine.UI.Toggle>() is UnityEngine.UI.Toggle toggle) toggle.isOn = bool.Parse(value);
        else throw new ArgumentException("no slider, dropdown or toggle on " + target.name);
        Engine.Step();
    }

    /// <summary>The live object of that name; NAME#i is the i-th of several (from 0); NAME/Child/… is an active
    /// object under it, so that a hidden part of a UI object is not found.</summary>
    static GameObject Named(string path)
    {
        // Example "Panel#1/Button" gives name "Panel", index 1 and below "Button": the second
        // object named Panel, then its child path Button. Only the first slash splits; the rest
        // stays in below as a transform.Find path. A # is only looked for before that slash. A
        // slash or # at position 0 is not treated as a separator.
        string name = path;
        int slash = name.IndexOf('/');
        string below = slash > 0 ? name.Substring(slash + 1) : null;
        if (slash > 0) name = name.Substring(0, slash);
        int hash = name.LastIndexOf('#'), index = hash > 0 ? int.Parse(name.Substring(hash + 1)) : 0;
        if (hash > 0) name = name.Substring(0, hash);
        GameObject found = Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).Skip(index).FirstOrDefault();
        if (found != null && below != null) found = found.transform.Find(below)?.gameObject;
        // An object is rejected if it is not active in the hierarchy, which covers a child found
        // under an active parent.
        return found != null && found.activeInHierarchy ? found
            : throw new ArgumentException("no live object named " + path);
    }

    /// <summary>
    /// Each assembly is first asked for the exact name and for the name with "UnityEngine."
    /// prepended. Failing that, non-dynamic assemblies are searched for the first exported type
    /// whose short name matches.
    /// </summary>
    static Type FindType(string name) =>
        AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null)
        ?? AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes()).FirstOrDefault(t => t.Name == name)
        ?? throw new ArgumentException("no type " + name);

    /// <summary>The live objects of a type: active ones, else inactive ones, else a static class.</summary>
    static IList<object> Live(Type type)
    {
        // A type not derived from UnityEngine.Object yields one null entry, which Call and Print
        // take to mean static members. Inactive objects are searched only when no active ones
        // exist.
        if (!typeof(Object).IsAssignableFrom(type)) return new object[] { null };
        Object[] found = Object.FindObjectsOfType(type);
        if (found.Length == 0) found = Object.FindObjectsOfType(type, true);
        if (found.Length == 0) throw new ArgumentException("no live " + type.Name);
        return found;
    }

    static void Call(string[] words, TextWriter output)
    {
        // The split is at the last dot, so a namespaced type name stays whole: "A.B.Run" gives
        // type "A.B" and method "Run".
        int dot = words[0].LastIndexOf('.');
        Type type = FindType(words[0].Substring(0, dot));
        string name = words[0].Substring(dot + 1);
        string[] args = words.Skip(1).ToArray();
        // Only the first live instance is used; any others are ignored.
        object target = Live(type)[0];
        // Picks the first public method of that name whose parameters beyond the given arguments
        // all have defaults, so among matching overloads the one reflection lists first wins.
        // Example: Foo(int a, int b = 2) matches "call T.Foo 5" and runs with (5, 2).
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length
                && m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue))
            ?? throw new ArgumentException($"no method {name} with {args.Length} arguments on {type.Name}");
        object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object result = method.Invoke(method.IsStatic ? null : target, values);
        // A returned IEnumerator is started as a coroutine when the target is a MonoBehaviour.
        // Otherwise any non-void result is printed through Show.
        if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
        else if (method.ReturnType != typeof(void)) output.WriteLine(Show(result));
        Engine.Step();
    }

    /// <summary>
    /// Strings pass through unchanged and enums match ignoring case. Unity object types are loaded
    /// from Resources by path. Everything else goes through Convert.ChangeType in invariant
    /// culture.
    /// </summary>
    static object Parse(string s, Type type)
    {
        if (type == typeof(string)) return s;
        if (type.IsEnum) return Enum.Parse(type, s, true);
        if (type == typeof(bool)) return bool.Parse(s);
        if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(s, type) ?? throw new ArgumentException("no asset " + s);
        return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    /// <summary>print Type.member.member…: through fields, properties, [index] and Count;
    /// one line for each live object of the type.</summary>
    static void Print(string path, TextWriter output)
    {
        string[] parts = path.Split('.');
        Type type = FindType(parts[0]);
        IList<object> live = Live(type);
        // One line per live object. When there are several, each line starts with that object's
        // name, e.g. three enemies give three "Name: Enemy.Health = …" lines.
        foreach (object obj in live)
        {
            object value = obj;
            // A type with no instance uses staticType for the first member only; after that, each
            // value's own type is used.
            Type staticType = obj == null ? type : null;
            foreach (string part in parts.Skip(1)) { value = Member(value, part, staticType); staticType = null; }
            string prefix = live.Count > 1 ? $"{((Object)obj).name}: " : "";
            output.WriteLine(prefix + path + " = " + Show(value));
        }
    }

    static object Member(object value, string part, Type staticType)
    {
        string index = null;
        int open = part.IndexOf('[');
        // "items[2]" splits into member "items" and index "2", while a bare "[2]" indexes the
        // current value itself.
        if (open >= 0) { index = part.Substring(open + 1, part.Length - open - 2); part = part.Substring(0, open); }
        if (part.Length > 0)
        {
            Type t = staticType ?? value?.GetType() ?? throw new ArgumentException("null before ." + part);
            // Non-public members are included. When there is no instance only statics are
            // searched, otherwise both statics and instance members.
            var flags = BindingFlags.Public | BindingFlags.NonPublic | (staticType != null ? BindingFlags.Static : BindingFlags.Instance | BindingFlags.Static);
            // Count and Length give the count of any ICollection, which covers arrays as well.
            if (value is ICollection c && (part == "Count" || part == "Length")) value = c.Count;
            else
            {
                MemberInfo m = null;
                for (Type b = t; b != null && m == null; b = b.BaseType)
                    m = (MemberInfo)b.GetField(part, flags | BindingFlags.DeclaredOnly) ?? b.GetProperty(part, flags | BindingFlags.DeclaredOnly);
                // The search walks up the base types one declared level at a time, so private
                // fields of a base class are found. A field is preferred to a property at each
                // level.
                value = m is FieldInfo f ? f.GetValue(value) : m is PropertyInfo p ? p.GetValue(value)
                    : throw new ArgumentException($"no member {part} on {t.Name}");
            }
        }
        if (index == null) return value;
        if (value is IList list) return list[int.Parse(index)];
        if (value is IDictionary dict)
        {
            // Dictionary keys lose surrounding quotes and are parsed to the first generic
            // argument, so a dictionary keyed by strings takes ["abc"] and one keyed by ints takes
            // [3].
            Type keyType = dict.GetType().GetGenericArguments()[0];
            return dict[Parse(index.Trim('"'), keyType)];
        }
        throw new ArgumentException("cannot index " + value);
    }

    /// <summary>
    /// Floats show at most three decimals. A destroyed Unity object compares false, so it shows
    /// "null (destroyed)". Dictionaries and collections are shown recursively with their elements.
    /// </summary>
    static string Show(object v) => v switch
    {
        null => "null",
        string s => s,
        float f => f.ToString("0.###", CultureInfo.InvariantCulture),
        Object o when !o => "null (destroyed)",
        IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Show(k) + ": " + Show(d[k]))) + "}",
        ICollection c => "[" + string.Join(", ", c.Cast<object>().Select(Show)) + "]",
        _ => v.ToString()
    };
}

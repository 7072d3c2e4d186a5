// Does the engine's part for the scripts: registers the scenes, loads the one named on the command
// line, then reads commands from standard input and turns them into frames, clicks and contacts.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.Load(args.Length > 0 ? args[0] : "Offroad Buggy Racing");
        string line;
        while ((line = Console.ReadLine()?.Trim()) != null)
            if (line.Length > 0 && !line.StartsWith("#"))
                Do(line);
    }

    /// <summary>Runs one command line; a scene load that it asks for happens when it ends.</summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        string[] args = rest.Split(' ', 3);
        try
        {
            switch (words[0])
            {
                case "load": Engine.Load(rest); break;
                case "run": Engine.Run(float.Parse(rest)); break;
                case "click": Click(args[0], args[1], args.Length > 2 ? args[2] : null); break;
                case "touch":
                    var (a, b) = (Find(args[0]), Find(args[1]));
                    a.SendMessage("OnTriggerEnter", b.GetComponent<Collider>());
                    b.SendMessage("OnTriggerEnter", a.GetComponent<Collider>());
                    break;
                case "hit": Find(args[0]).SendMessage("OnCollisionEnter", new Collision(Find(args[1]))); break;
                case "show":
                    foreach (var g in rest.Length > 0 ? new[] { Find(rest) } : Engine.objects.Where(o => o.transform.parent == null).ToArray())
                        Show(g, 0);
                    break;
                case "get": Get(args[0], args[1]); break;
                default: Console.WriteLine("no command " + words[0]); break;
            }
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
        Engine.EndFrame();
    }

    static GameObject Find(string path) => Engine.Find(path, true) ?? throw new ArgumentException("no object " + path);

    /// <summary>The component named TYPE of TYPE.MEMBER on the object at path, or the object itself.</summary>
    static object Target(string path, string typeDotMember)
    {
        var g = Find(path);
        string type = typeDotMember.Split('.')[0];
        return type == "GameObject" ? g : g.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == type)
            ?? throw new ArgumentException("no " + type + " on " + path);
    }

    /// <summary>What a UI button does: calls a public method with ARG as its parameter.</summary>
    static void Click(string path, string typeDotMethod, string arg)
    {
        object target = Target(path, typeDotMethod);
        string name = typeDotMethod.Split('.').Last();
        var method = target.GetType().GetMethod(name) ?? throw new ArgumentException("no method " + typeDotMethod);
        var parameters = method.GetParameters();
        method.Invoke(target, parameters.Length == 0 ? null : new[] { Convert.ChangeType(arg, parameters[0].ParameterType) });
    }

    static void Get(string path, string typeDotMember)
    {
        object target = Target(path, typeDotMember);
        string name = typeDotMember.Split('.').Last();
        var field = target.GetType().GetField(name, Members);
        var property = target.GetType().GetProperty(name, Members);
        if (field == null && property == null)
            throw new ArgumentException("no member " + typeDotMember);
        object value = field != null ? field.GetValue(target) : property.GetValue(target);
        Console.WriteLine(value is Array array ? string.Join(" ", array.Cast<object>()) : value ?? "null");
    }

    /// <summary>Prints the active objects under g, indented by depth, an enabled Text with its text.</summary>
    static void Show(GameObject g, int depth)
    {
        if (!g.activeInHierarchy)
            return;
        var text = g.GetComponent<Text>();
        Console.WriteLine(new string(' ', 2 * depth) + g.name + (text != null && text.enabled ? " \"" + text.text + "\"" : ""));
        foreach (Transform child in g.transform)
            Show(child.gameObject, depth + 1);
    }
}

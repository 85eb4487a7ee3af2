// The host: plays Unity's part. Starts the game server stand-in from a state file, sets the platform stand-in,
// builds the scene as the inspector would have and runs frames, then replays taps read from standard input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Game;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    static readonly string[] shownPanels = { "mainUI", "lowBar", "homeUI" };

    /// <summary>Starts the server with the state, sets Platform, loads the scene and runs its first frame.</summary>
    public static GameServer Start(string stateJson)
    {
        GameServer server = new GameServer(stateJson, MySentManager.GetInstance().serverUrl);
        Platform.settings = server.state["platform"].DeepClone().AsObject();
        GameObject[] roots = new[] { typeof(ObjectPool), typeof(HelpUI), typeof(AudioCtrl), typeof(GameCtrl), typeof(GameMain), typeof(Energy) }
            .Select(type => Make(type.Name, type, null, false)).ToArray();
        roots[5].AddComponent<Rigidbody>();
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
        Engine.Run(0);
        return server;
    }

    static GameObject Make(string name, Type type, Transform parent, bool active)
    {
        GameObject obj = new GameObject(name, active);
        obj.transform.SetParent(parent);
        Component component = type == typeof(GameObject) || type == typeof(Transform) ? obj.transform : obj.AddComponent(type);
        if (component is Button)
        {
            obj.AddComponent<Image>();
        }
        foreach (FieldInfo field in component is MonoBehaviour ? type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) : new FieldInfo[0])
        {
            Type fieldType = field.FieldType.GetElementType() ?? field.FieldType;
            if (typeof(UnityEngine.Object).IsAssignableFrom(fieldType))
            {
                Array values = Array.CreateInstance(fieldType, field.FieldType.IsArray ? 6 : 1);
                for (int i = 0; i < values.Length; i++)
                {
                    values.SetValue(Fill(component, field.Name + (field.FieldType.IsArray ? "[" + i + "]" : ""), fieldType, obj.transform), i);
                }
                field.SetValue(component, field.FieldType.IsArray ? values : values.GetValue(0));
            }
        }
        return obj;
    }

    /// <summary>What the inspector holds for one field: a blank asset, or a child object named after the field.</summary>
    static object Fill(Component owner, string name, Type type, Transform parent)
    {
        if (type == typeof(Sprite) || type == typeof(AudioClip))
        {
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        bool prefab = name == "barrageItem" || name == "friendItem";
        bool hidden = prefab || name == "panel" || owner is GameCtrl && (type == typeof(GameObject) || typeof(MonoBehaviour).IsAssignableFrom(type)) && !shownPanels.Contains(name);
        GameObject obj = Make(name, name == "barrageItem" ? typeof(BarrageItem) : type, prefab ? null : parent, !hidden);
        if (owner is AccelerateUI && name == "accelerateVideoBtn")
        {
            obj.AddComponent<ButtonClickInterval>();
        }
        return type == typeof(GameObject) ? obj : obj.components.First(type.IsInstanceOfType);
    }

    /// <summary>
    /// One tap: "click Type.field", "click Type#n.field" (the n-th live one, from 1), "click Type.field[i]",
    /// or "wait seconds"; "#" starts a comment. Runs one frame after a click.
    /// </summary>
    public static void Tap(string line)
    {
        int comment = (" " + line).IndexOf(" #");
        string[] words = (comment < 0 ? line : line.Substring(0, comment)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length < 2)
        {
            return;
        }
        Console.WriteLine("> " + line);
        if (words[0] == "wait")
        {
            Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
            return;
        }
        string[] target = words[1].Split('.', 2);
        string[] typeAndIndex = target[0].Split('#');
        string[] fieldAndIndex = target[1].TrimEnd(']').Split('[');
        MonoBehaviour owner = Engine.behaviours.Where(b => b.GetType().Name == typeAndIndex[0] && b.gameObject.activeInHierarchy)
            .ElementAtOrDefault(typeAndIndex.Length > 1 ? int.Parse(typeAndIndex[1]) - 1 : 0);
        object value = owner?.GetType().GetField(fieldAndIndex[0], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(owner);
        Button button = (fieldAndIndex.Length > 1 ? (value as Button[])?[int.Parse(fieldAndIndex[1])] : value) as Button;
        if (button == null || !Engine.Click(button))
        {
            Console.WriteLine("  (nothing to tap there)");
        }
        Engine.Run(0);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        using GameServer server = Scene.Start(File.ReadAllText(args[0]));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Scene.Tap(line);
        }
    }
}

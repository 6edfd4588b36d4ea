// Does what Unity does for the game and no more: builds each scene that the code loads from
// data/game.json (the objects, the inspector's values, the fields wired as in the scene),
// runs the player loop, and takes the commands of a player (wait, send, pause, resume, show, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

public static class Host
{
    static JsonElement data;
    static Dictionary<Type, Component> shared;
    static Dictionary<string, GameObject> named;
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    static readonly Dictionary<Type, List<FieldInfo>> serialized = new Dictionary<Type, List<FieldInfo>>();

    // widgets and engine parts get an object of their own for every field; game components are
    // one object a type, shared by every field that refers to that type
    static readonly Type[] ownPerField = { typeof(UIRect), typeof(UIButton), typeof(UITweener), typeof(UIProgressBar),
        typeof(UIScrollView), typeof(UIGrid), typeof(UITable), typeof(UICenterOnChild), typeof(UISpriteAnimation) };

    public static void Boot()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "data", "game.json");
        data = JsonDocument.Parse(File.ReadAllText(path)).RootElement;
        Engine.Reset();
        shared = new Dictionary<Type, Component>();
        Application.levels = data.GetProperty("levels").EnumerateArray().Select(e => e.GetString()).ToList();
        Application.sceneBuilder = BuildScene;
        foreach (JsonProperty product in data.GetProperty("store").EnumerateObject()) GoogleIAB.catalog[product.Name] = product.Value.GetString();
        Engine.BeginBuild();
        BuildScene(Application.levels[0]);
        Engine.EndBuild();
        Engine.Step();
    }

    public static bool Command(string line, TextWriter output)
    {
        string[] word = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0) return true;
        switch (word[0])
        {
            case "wait":
                Engine.Run(float.Parse(word[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "send":
                // an object's name may hold spaces ("Game Manager"): the longest name found wins
                string[] part = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                int k = part.Length - 1;
                GameObject target = null;
                while (k > 1 && (target = GameObject.Find(string.Join(" ", part, 1, k - 1))) == null) k--;
                if (target == null || k >= part.Length) output.WriteLine("no object in: " + line);
                else if (!Tappable(target, part[k])) output.WriteLine("no tap reaches " + part[k] + " on " + target.name);
                else target.SendMessage(part[k], k + 1 < part.Length ? Argument(string.Join(" ", part, k + 1, part.Length - k - 1)) : null);
                Engine.Step();
                break;
            case "pause":
            case "resume":
                // the game goes to the background or comes back: Unity tells every active object
                Engine.SendToAll("OnApplicationPause", word[0] == "pause");
                Engine.Step();
                break;
            case "show":
                Show(output);
                break;
            case "quit":
                PlayerPrefs.Save();
                return false;
            default:
                output.WriteLine("commands: wait SECONDS | send OBJECT METHOD [ARG] | pause | resume | show | quit");
                break;
        }
        return true;
    }

    // a tap reaches a public method of a screen or widget (the game's UI classes, NGUI's widgets)
    // and the header's buy-cash button, which sits on the game manager
    static bool Tappable(GameObject target, string method)
    {
        if (target.name == "Game Manager" && method == "OnBuyDollarsButton") return true;
        return target.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name.StartsWith("UI") && c.GetType().GetMethods()
            .Any(m => m.Name == method && m.DeclaringType.IsSubclassOf(typeof(MonoBehaviour))));
    }

    static object Argument(string text)
    {
        if (int.TryParse(text, out int i)) return i;
        if (float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f)) return f;
        if (bool.TryParse(text, out bool b)) return b;
        return text;
    }

    // the screen: every open root object and the text of its labels (a dimmed one with its alpha)
    public static void Show(TextWriter output)
    {
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            var labels = root.GetComponentsInChildren<UILabel>().Where(l => l.enabled && !string.IsNullOrEmpty(l.text)).ToList();
            if (labels.Count == 0) continue;
            output.WriteLine("[" + root.name + "]");
            foreach (UILabel label in labels)
                output.WriteLine("  " + PathOf(label.transform, root) + ": " + label.text.Replace("\n", " / ")
                    + (label.alpha < 1f ? "  (alpha " + label.alpha.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + ")" : ""));
        }
    }

    static string PathOf(Transform t, Transform root)
    {
        return t == root || t.parent == null ? t.name : PathOf(t.parent, root) + "/" + t.name;
    }

    // builds the objects that data/game.json lists for the scene, then wires their fields
    static void BuildScene(string scene)
    {
        named = new Dictionary<string, GameObject>();
        if (!data.GetProperty("scenes").TryGetProperty(scene, out JsonElement objects)) return;
        // a scene given as another scene's name is built as a copy of that scene
        if (objects.ValueKind == JsonValueKind.String) objects = data.GetProperty("scenes").GetProperty(objects.GetString());
        var created = new List<(Component, JsonElement?)>();
        foreach (JsonElement spec in objects.EnumerateArray()) Create(spec, null, created);
        foreach (var (c, own) in created) Wire(c, own.HasValue ? Merge(Values(c.GetType()), own.Value) : Values(c.GetType()));
        // the main scene holds the game's screens and managers, which live on through every scene
        if (scene == "main")
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                UnityEngine.Object.DontDestroyOnLoad(root.gameObject);
    }

    // an object of the scene; its "values" (by component type) go over the values of the types
    static void Create(JsonElement spec, Transform parent, List<(Component, JsonElement?)> created)
    {
        var go = new GameObject(spec.GetProperty("name").GetString());
        if (parent != null) go.transform.parent = parent;
        named[go.name] = go;
        if (spec.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
        bool hasValues = spec.TryGetProperty("values", out JsonElement values);
        if (spec.TryGetProperty("components", out JsonElement components))
            foreach (JsonElement name in components.EnumerateArray())
            {
                Component c = go.AddComponent(GameType(name.GetString()));
                if (!shared.ContainsKey(c.GetType())) shared[c.GetType()] = c;
                JsonElement own = default;
                bool hasOwn = hasValues && values.TryGetProperty(name.GetString(), out own);
                created.Add((c, hasOwn ? own : (JsonElement?)null));
            }
        // the object's own Transform values (localPosition, localRotation as [x,y,z,w], localScale)
        if (hasValues && values.TryGetProperty("Transform", out JsonElement place)) created.Add((go.transform, place));
        if (spec.TryGetProperty("children", out JsonElement children))
            foreach (JsonElement child in children.EnumerateArray()) Create(child, go.transform, created);
        if (spec.TryGetProperty("inactive", out JsonElement inactive) && inactive.GetBoolean()) go.SetActive(false);
        if (spec.TryGetProperty("prefab", out JsonElement prefab) && prefab.GetBoolean()) Engine.MakePrefab(go);
    }

    static Type GameType(string name)
    {
        if (!types.TryGetValue(name, out Type type))
            types[name] = type = typeof(gameManager).Assembly.GetTypes().First(t => t.FullName == name || t.Name == name);
        return type;
    }

    static JsonElement? Values(Type type)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            if (data.GetProperty("values").TryGetProperty(t.Name, out JsonElement v)) return v;
        return null;
    }

    // the fields the inspector shows: public or [SerializeField], not hidden, not static
    static IEnumerable<FieldInfo> Serialized(Type type)
    {
        if (serialized.TryGetValue(type, out List<FieldInfo> fields)) return fields;
        fields = new List<FieldInfo>();
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                    fields.Add(f);
        serialized[type] = fields;
        return fields;
    }

    // fills an object's fields from its values in the data, then gives every field still empty
    // what Unity's serializer or the scene would: widgets, shared components, empty arrays
    static void Wire(object target, JsonElement? values, int depth = 0)
    {
        var component = target as Component;
        var taken = new HashSet<Type>();
        if (component != null && values.HasValue && values.Value.TryGetProperty("$components", out JsonElement extra))
            foreach (JsonElement name in extra.EnumerateArray())
                if (component.GetComponent(GameType(name.GetString())) == null) component.gameObject.AddComponent(GameType(name.GetString()));
        foreach (FieldInfo f in Serialized(target.GetType()))
        {
            if (values.HasValue && values.Value.TryGetProperty(f.Name, out JsonElement v))
            {
                f.SetValue(target, Convert(v, f.FieldType, component, f.Name, depth));
                continue;
            }
            if (f.GetValue(target) != null) continue;
            // a hidden field is saved by Unity but set by no one in the scene: plain defaults only
            object made = Default(f.FieldType, f.IsDefined(typeof(HideInInspector)) ? null : component, f.Name, depth, taken);
            if (made != null) f.SetValue(target, made);
        }
    }

    static object Default(Type type, Component owner, string name, int depth, HashSet<Type> taken)
    {
        if (type == typeof(string)) return "";
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        if (owner == null || depth > 6) return Serializable(type) ? Make(type, null, depth) : null;
        if (type == typeof(GameObject)) return Child(owner, name).gameObject;
        if (type == typeof(Transform)) return Child(owner, name);
        if (typeof(Texture).IsAssignableFrom(type) || typeof(Material).IsAssignableFrom(type)) return Activator.CreateInstance(type);
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            if (ownPerField.Any(w => w.IsAssignableFrom(type)) || type.Namespace == "UnityEngine")
                return Child(owner, name).gameObject.AddComponent(type);
            // a second field of the same type on one object is another object of the scene
            bool twin = !taken.Add(type);
            if (!twin && shared.TryGetValue(type, out Component one)) return one;
            var go = new GameObject(twin ? name : type.Name);
            go.AddComponent<doNotDestroyOnLoad>();
            Component c = go.AddComponent(type);
            if (!twin) shared[type] = c;
            Wire(c, Values(type), depth + 1);
            return c;
        }
        return Serializable(type) ? Make(type, null, depth) : null;
    }

    static bool Serializable(Type type)
    {
        return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type);
    }

    static Transform Child(Component owner, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = owner.transform;
        return go.transform;
    }

    static object Make(Type type, JsonElement? values, int depth)
    {
        object o = Activator.CreateInstance(type, true);
        Wire(o, values, depth + 1);
        return o;
    }

    // a value of the data as the field's type
    static object Convert(JsonElement v, Type type, Component owner, string name, int depth)
    {
        if (v.ValueKind == JsonValueKind.Null) return null;
        if (v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("@"))
        {
            GameObject go = named[v.GetString().Substring(1)];
            return type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (object)go.GetComponent(type);
        }
        if ((type == typeof(GameObject) || type == typeof(Transform)) && v.ValueKind == JsonValueKind.Object)
        {
            Transform child = Child(owner, name);
            foreach (JsonElement c in v.GetProperty("$components").EnumerateArray()) child.gameObject.AddComponent(GameType(c.GetString()));
            return type == typeof(GameObject) ? child.gameObject : (object)child;
        }
        if (type == typeof(string)) return v.GetString();
        if (type == typeof(int)) return v.GetInt32();
        if (type == typeof(float)) return v.GetSingle();
        if (type == typeof(bool)) return v.GetBoolean();
        if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
        MethodInfo implicitFrom = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsPrimitive);
        if (implicitFrom != null && v.ValueKind != JsonValueKind.Object && v.ValueKind != JsonValueKind.Array)
            return implicitFrom.Invoke(null, new[] { Convert(v, implicitFrom.GetParameters()[0].ParameterType, owner, name, depth) });
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var items = v.EnumerateArray().Select((e, i) => Convert(e, element, owner, name + i, depth)).ToList();
            IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < items.Count; i++) { if (type.IsArray) list[i] = items[i]; else list.Add(items[i]); }
            return list;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            Component c = Child(owner, name).gameObject.AddComponent(type);
            Wire(c, Merge(Values(type), v), depth + 1);
            return c;
        }
        if (type.IsValueType && v.ValueKind == JsonValueKind.Array)
        {
            object boxed = Activator.CreateInstance(type);
            var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            int i = 0;
            foreach (JsonElement e in v.EnumerateArray()) fields[i].SetValue(boxed, Convert(e, fields[i++].FieldType, owner, name, depth));
            return boxed;
        }
        if (type.IsValueType)
        {
            object boxed = Activator.CreateInstance(type);
            foreach (JsonProperty p in v.EnumerateObject())
            {
                FieldInfo f = type.GetField(p.Name);
                f.SetValue(boxed, Convert(p.Value, f.FieldType, owner, name, depth));
            }
            return boxed;
        }
        object o = Activator.CreateInstance(type, true);
        Wire(o, v, depth + 1);
        return o;
    }

    // an array element's own values over the values of its type
    static JsonElement? Merge(JsonElement? typeValues, JsonElement own)
    {
        if (!typeValues.HasValue) return own;
        var merged = new Dictionary<string, JsonElement>();
        foreach (JsonProperty p in typeValues.Value.EnumerateObject()) merged[p.Name] = p.Value;
        foreach (JsonProperty p in own.EnumerateObject()) merged[p.Name] = p.Value;
        return JsonSerializer.SerializeToElement(merged);
    }
}

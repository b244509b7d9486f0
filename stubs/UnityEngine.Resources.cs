// Stand-in for the Unity engine (assets), written for this project: Resources.Load from a Resources
// folder, the plain-text view format that stands in for prefabs (*.prefab, with persistent calls on
// events), and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets from a Resources folder under the program's directory, keyed by type and path,
    /// building text-described views as prefabs. Instantiate copies an object tree with references
    /// into it remapped.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string Root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Only a GameObject and then a TextAsset are tried here. Unity returns the first asset of
        /// any type found at the path.
        /// </summary>
        public static Object Load(string path) { return (Object)Load<GameObject>(path) ?? Load<TextAsset>(path); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object)) return Load(path);
            if (typeof(Component).IsAssignableFrom(type)) return Load<GameObject>(path)?.GetComponent(type);
            string key = Root + "|" + type.Name + "|" + path;
            if (cache.TryGetValue(key, out Object o) && o) return o;
            string file = Path.Combine(Root, path), name = Path.GetFileName(path);
            o = null;
            if (type == typeof(GameObject) && File.Exists(file + ".prefab"))
            {
                o = Views.Build(file + ".prefab", name);
            }
            else if (type == typeof(TextAsset))
            {
                // Only these three extensions are looked for. Unity also accepts other text
                // extensions as TextAssets.
                string found = new[] { ".json", ".txt", ".bytes" }.Select(e => file + e).FirstOrDefault(File.Exists);
                if (found != null) o = new TextAsset(File.ReadAllBytes(found));
            }
            else if (type == typeof(Sprite)) o = new Sprite();
            else if (type == typeof(Texture2D)) o = new Texture2D(1, 1);
            else if (type == typeof(AudioClip)) o = new AudioClip();
            // A Sprite, Texture2D or AudioClip gets here for any path, whether a file exists or
            // not, as a blank new object. Unity returns null when no such asset exists.
            if (o == null) return null;
            if (!(o is GameObject)) o.name = name;
            return cache[key] = o;
        }
    }

    // Reads a view: "path | Component Component | field=value; ..." one object a line.
    static class Views
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Build(string file, string rootName)
        {
            GameObject root = new GameObject(rootName, true);
            List<(GameObject go, string fields)> wiring = new List<(GameObject, string)>();
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                List<string> parts = Split(line, '|');
                string path = parts[0].Trim();
                bool inactive = path.StartsWith("!");
                if (inactive) path = path.Substring(1).Trim();
                string[] comps = parts.Count > 1 ? parts[1].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                string nested = comps.FirstOrDefault(c => c.StartsWith("@"));
                GameObject go = nested != null ? PlaceCopy(root, path, nested.Substring(1), file) : Ensure(root, path);
                if (inactive) go.active = false;
                foreach (string c in comps.Where(c => !c.StartsWith("@")))
                {
                    Type t = FindType(c);
                    if (t == null) Debug.LogError("View " + file + ": unknown component " + c);
                    else go.AddComponent(t);
                }
                if (parts.Count > 2) wiring.Add((go, string.Join("|", parts.Skip(2))));
            }
            foreach (var w in wiring)
            {
                foreach (string assign in Split(w.fields, ';'))
                {
                    int eq = assign.IndexOf('=');
                    if (eq > 0) Assign(root, w.go, assign.Substring(0, eq).Trim(), assign.Substring(eq + 1).Trim(), file);
                }
            }
            return root;
        }

        static GameObject Ensure(GameObject root, string path)
        {
            GameObject go = root;
            foreach (string seg in path.Split('/').Where(s => s != "." && s != ""))
            {
                Transform child = go.transform.kids.FirstOrDefault(k => k.go.name == seg);
                if (child == null)
                {
                    child = new GameObject(seg, true).transform;
                    child.SetParent(go.transform, false);
                }
                go = child.go;
            }
            return go;
        }

        static GameObject PlaceCopy(GameObject root, string path, string prefab, string file)
        {
            GameObject src = Resources.Load<GameObject>(prefab);
            if (src == null)
            {
                Debug.LogError("View " + file + ": no prefab " + prefab);
                return Ensure(root, path);
            }
            int cut = path.LastIndexOf('/');
            GameObject copy = Copier.Copy(src, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = path.Substring(cut + 1);
            copy.transform.SetParent(Ensure(root, cut < 0 ? "." : path.Substring(0, cut)).transform, false);
            return copy;
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            IEnumerable<Type> engine = typeof(GameObject).Assembly.GetTypes().Where(x => x.Namespace != null && x.Namespace.StartsWith("UnityEngine"));
            IEnumerable<Type> all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
            });
            t = engine.Concat(all).FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
            if (t != null) types[name] = t;
            return t;
        }

        static void Assign(GameObject root, GameObject go, string member, string value, string file)
        {
            foreach (Component c in go.components)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    FieldInfo f = t.GetField(member, all);
                    PropertyInfo p = f == null ? t.GetProperty(member, all) : null;
                    if (f == null && (p == null || !p.CanWrite)) continue;
                    try
                    {
                        object v = Convert(root, value, f != null ? f.FieldType : p.PropertyType, file);
                        if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("View " + file + ": cannot set " + member + "=" + value + ": " + e.Message);
                    }
                    return;
                }
            }
            Debug.LogError("View " + file + ": no member " + member + " on " + go.name);
        }

        static object Convert(GameObject root, string text, Type type, string file)
        {
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || isList)
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = Split(text, ',').Select(x => Convert(root, x.Trim(), et, file)).ToList();
                IList list = type.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
                }
                return list;
            }
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') return ChangeType(text.Substring(1, text.Length - 2), type);
            if (text.StartsWith("@") && type == typeof(Sprite)) return Resources.Load<Sprite>(text.Substring(1));
            if (text.StartsWith("@")) return FromObject(Resources.Load<GameObject>(text.Substring(1)), type, text, file);
            if (text == "true" || text == "false" || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
            {
                return type.IsEnum ? Enum.ToObject(type, int.Parse(text, CultureInfo.InvariantCulture)) : ChangeType(text, type);
            }
            if (type == typeof(string)) return text;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type)) return Call(root, text, type, file);
            if (type == typeof(EventSystems.EventTrigger.Entry))
            {
                int sp = text.IndexOf(' ');
                return new EventSystems.EventTrigger.Entry
                {
                    eventID = Enum.Parse<EventSystems.EventTriggerType>(text.Substring(0, sp)),
                    callback = (EventSystems.EventTrigger.TriggerEvent)Call(root, text.Substring(sp + 1).Trim(), typeof(EventSystems.EventTrigger.TriggerEvent), file)
                };
            }
            GameObject target = At(root, text);
            if (target == null && type.IsEnum) return Enum.Parse(type, text);
            return FromObject(target, type, text, file);
        }

        static GameObject At(GameObject root, string path)
        {
            return path == "." ? root : root.transform.Find(path.StartsWith("./") ? path.Substring(2) : path)?.go;
        }

        // "path:Component.Method(arg)": an event with that persistent call (a trigger entry is
        // "EventId path:Component.Method()").
        static Events.UnityEventBase Call(GameObject root, string text, Type type, string file)
        {
            Events.UnityEventBase ev = (Events.UnityEventBase)Activator.CreateInstance(type, true);
            Match m = Regex.Match(text, @"^(.+):(\w+)\.(\w+)\((.*)\)$");
            Type ct = m.Success ? FindType(m.Groups[2].Value) : null;
            Component target = ct == null ? null : At(root, m.Groups[1].Value)?.GetComponent(ct);
            string arg = m.Success ? m.Groups[4].Value.Trim() : "";
            MethodInfo method = target == null ? null : ct.GetMethods().FirstOrDefault(x => x.Name == m.Groups[3].Value && x.GetParameters().Length == (arg == "" ? 0 : 1));
            if (method == null) Debug.LogError("View " + file + ": no call " + text);
            else ev.persistent.Add((target, method, arg == "" ? null : new[] { Convert(root, arg, method.GetParameters()[0].ParameterType, file) }));
            return ev;
        }

        static object ChangeType(string text, Type type)
        {
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static object FromObject(GameObject g, Type type, string text, string file)
        {
            object v = g == null ? null
                : type == typeof(GameObject) || type == typeof(Object) ? g
                : typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
            if (v == null) Debug.LogError("View " + file + ": '" + text + "' gives no " + type.Name);
            return v;
        }

        // Splits on sep outside double quotes.
        internal static List<string> Split(string s, char sep)
        {
            List<string> r = new List<string>();
            bool quoted = false;
            int start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '"') quoted = !quoted;
                else if (s[i] == sep && !quoted)
                {
                    r.Add(s.Substring(start, i - start));
                    start = i + 1;
                }
            }
            r.Add(s.Substring(start));
            return r;
        }
    }

    // Instantiate: copies a tree, components field by field, references into the tree remapped.
    static class Copier
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.Clone();
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(src, map);
            copy.name = src.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.up = parent;
                parent.kids.Add(copy.transform);
            }
            else GameObject.roots.Add(copy);
            foreach (object o in map.Values) if (o is GameObject g) g.asset = false;
            if (copy.activeInHierarchy) copy.ActivationChanged(true);
            return (Object)map[original];
        }

        // The copy is made out of the scene (as an asset): no messages run on it.
        internal static GameObject Copy(GameObject src, Dictionary<object, object> map)
        {
            GameObject root = Build(src, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            return root;
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.name, true) { layer = src.layer, tag = src.tag, active = src.active };
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.kids)
            {
                Transform t = Build(child.go, map).transform;
                t.up = g.transform;
                g.transform.kids.Add(t);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field not marked NonSerialized is copied, private ones included.
                    // Unity's Instantiate copies only public or SerializeField fields of
                    // serializable types.
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, CopyValue(f.GetValue(from), f.GetValue(to), map));
                }
            }
        }

        // Engine objects are remapped, events made fresh, lists copied; other classes keep what the
        // new component's constructor gave them.
        static object CopyValue(object v, object fresh, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (v is Events.UnityEventBase e)
            {
                Events.UnityEventBase n = fresh != null && fresh != v ? (Events.UnityEventBase)fresh : (Events.UnityEventBase)Activator.CreateInstance(v.GetType(), true);
                foreach (var p in e.persistent) n.persistent.Add(((Object)CopyValue(p.target, null, map), p.method, p.args));
                return n;
            }
            if (v is EventSystems.EventTrigger.Entry en)
            {
                return new EventSystems.EventTrigger.Entry { eventID = en.eventID, callback = (EventSystems.EventTrigger.TriggerEvent)CopyValue(en.callback, null, map) };
            }
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), a.GetValue(i), map), i);
                return n;
            }
            if (v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in (IList)v) n.Add(CopyValue(x, x, map));
                return n;
            }
            return fresh;
        }
    }
}

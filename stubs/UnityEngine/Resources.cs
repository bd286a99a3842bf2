// Stands in for UnityEngine.Resources and prefab instantiation: a prefab is a JSON description under
// EngineHost.resourcesPath (<path>.json) built into GameObjects; other files load as TextAsset; art is a blank
// placeholder of the asked type named after the asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets by path and builds GameObjects from JSON descriptions. It fills each field that
    /// a description names and gives the project's empty serialized fields blank values.
    /// Instantiate makes a clone by building it again. Unlike Unity, art asked for at a path with
    /// no file still comes back as a placeholder rather than null. Instantiate also copies no
    /// component field values: a prefab instance is rebuilt from its description, and an object
    /// made in code keeps only its names, component types, active state and children.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path) => Prefabs.Load(path, null);
        public static T Load<T>(string path) where T : Object => Prefabs.Load(path, typeof(T)) as T;
    }

    /// <summary>Builds GameObjects from prefab descriptions (see the contract's "Prefabs" section) and clones them.</summary>
    internal static class Prefabs
    {
        /// <summary>How to build an object again: its description (if any), its name and the component type it was made for.</summary>
        internal sealed class Recipe
        {
            public readonly JsonElement desc;
            public readonly string name;
            public readonly Type type;

            public Recipe(JsonElement desc, string name, Type type)
            {
                this.desc = desc;
                this.name = name;
                this.type = type;
            }
        }

        private const int MaxBlankDepth = 10;
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(string, Type), Object> s_Art = new Dictionary<(string, Type), Object>();
        private static Dictionary<string, Type> s_Types;
        private static int s_AssemblyCount;

        internal static void ClearCache()
        {
            s_Prefabs.Clear();
            s_Art.Clear();
        }

        #region Loading

        internal static Object Load(string path, Type type)
        {
            string full = Path.Combine(EngineHost.resourcesPath, path);
            bool wantsObject = type == null || type == typeof(Object);
            if (wantsObject || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (File.Exists(full + ".json"))
                {
                    GameObject prefab = LoadPrefab(path, full + ".json");
                    return wantsObject || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
                }
                string dataFile = wantsObject ? FindDataFile(full) : null;
                if (dataFile != null)
                {
                    return new TextAsset(File.ReadAllBytes(dataFile)) { name = Path.GetFileName(path) };
                }
                return null;
            }
            if (type == typeof(TextAsset))
            {
                string dataFile = FindDataFile(full) ?? (File.Exists(full + ".json") ? full + ".json" : null);
                if (dataFile == null)
                {
                    Debug.LogWarning("Resources.Load: no file at " + path);
                    return null;
                }
                return new TextAsset(File.ReadAllBytes(dataFile)) { name = Path.GetFileName(path) };
            }
            // Unity returns null when no asset of the asked type exists at the path. Here a path
            // with no file still yields a placeholder, and that same instance comes back for every
            // later load of the path and type until ClearCache.
            if (!s_Art.TryGetValue((path, type), out Object art))
            {
                art = NewPlaceholder(type, Path.GetFileName(path));
                s_Art[(path, type)] = art;
            }
            return art;
        }

        /// <summary>A file named exactly so, or the file name with any extension other than .json.</summary>
        private static string FindDataFile(string full)
        {
            if (File.Exists(full))
            {
                return full;
            }
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                if (!f.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                {
                    return f;
                }
            }
            return null;
        }

        private static GameObject LoadPrefab(string path, string file)
        {
            if (s_Prefabs.TryGetValue(path, out GameObject prefab))
            {
                return prefab;
            }
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            JsonElement desc;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
            {
                desc = doc.RootElement.Clone();
            }
            var recipe = new Recipe(desc, Path.GetFileName(path), null);
            prefab = new GameObject(recipe.name, false) { m_Recipe = recipe };
            // Cached before it is filled, so a prefab that refers to itself gets this same asset.
            s_Prefabs[path] = prefab;
            Fill(prefab, recipe, 0, new List<Type>());
            return prefab;
        }

        private static Object NewPlaceholder(Type type, string name)
        {
            if (type.IsAbstract)
            {
                return null;
            }
            var art = (Object)Activator.CreateInstance(type, nonPublic: true);
            art.name = name;
            return art;
        }

        #endregion

        #region Instantiate

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null)
            {
                // Unity copies an asset's data when it is instantiated. Here the copy is a new
                // placeholder in its default state, and only a TextAsset keeps its bytes.
                Object copy = NewPlaceholder(original.GetType(), original.name + "(Clone)");
                if (original is TextAsset text)
                {
                    copy = new TextAsset(text.bytes) { name = copy.name };
                }
                return copy;
            }
            // Unity copies the source's current state. Here a clone of a prefab instance is
            // rebuilt from the prefab's description, so field values changed at run time and
            // components or children added or removed since building are not carried over. An
            // object made in code goes through CloneStructure instead.
            GameObject clone = source.m_Recipe != null ? Build(source.m_Recipe, 0, new List<Type>()) : CloneStructure(source);
            clone.name = source.name + "(Clone)";
            clone.SetActive(source.activeSelf);
            // Only the root's position, scale, angles and sizeDelta are copied from the source. A
            // pivot changed on the source stays as built, unlike Unity, which copies the whole
            // transform.
            CopyLocal(source.m_Transform, clone.m_Transform);
            if (parent != null)
            {
                clone.m_Transform.SetParent(parent, false);
            }
            if (parent == null || parent.m_GameObject.m_Live)
            {
                PlayerLoop.MakeLive(clone);
            }
            if (original is Component comp)
            {
                int index = Object.IndexOfRef(source.m_Components, comp);
                if (index >= 0 && index < clone.m_Components.Count && clone.m_Components[index].GetType() == comp.GetType())
                {
                    return clone.m_Components[index];
                }
                return clone.GetComponent(comp.GetType());
            }
            return clone;
        }

        private static void CopyLocal(RectTransform from, RectTransform to)
        {
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localEulerAngles = from.localEulerAngles;
            to.sizeDelta = from.sizeDelta;
        }

        /// <summary>For objects made in code: the same names, component types and children, built anew.</summary>
        private static GameObject CloneStructure(GameObject source)
        {
            var clone = new GameObject(source.name, false);
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform) && !c.m_Destroyed)
                {
                    clone.AddComponent(c.GetType());
                }
            }
            clone.SetActive(source.activeSelf);
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childClone = CloneStructure(child.m_GameObject);
                CopyLocal((RectTransform)child, childClone.m_Transform);
                childClone.m_Transform.SetParent(clone.m_Transform);
            }
            return clone;
        }

        #endregion

        #region Building

        private static GameObject Build(Recipe recipe, int depth, List<Type> path)
        {
            var go = new GameObject(recipe.name, false) { m_Recipe = recipe };
            Fill(go, recipe, depth, path);
            return go;
        }

        private static bool Has(JsonElement desc, string key, out JsonElement value)
        {
            value = default;
            return desc.ValueKind == JsonValueKind.Object && desc.TryGetProperty(key, out value);
        }

        private static void Fill(GameObject go, Recipe recipe, int depth, List<Type> path)
        {
            JsonElement desc = recipe.desc;
            if (Has(desc, "name", out JsonElement name) && name.ValueKind == JsonValueKind.String)
            {
                go.name = name.GetString();
            }
            if (Has(desc, "active", out JsonElement active) && active.ValueKind == JsonValueKind.False)
            {
                go.SetActive(false);
            }
            if (Has(desc, "components", out JsonElement components))
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    Type t = FindComponentType(c.GetString());
                    if (t == null)
                    {
                        Debug.LogWarning("Prefab " + go.name + ": unknown component " + c.GetString());
                        continue;
                    }
                    go.AddComponent(t);
                }
            }
            if (recipe.type != null && typeof(Component).IsAssignableFrom(recipe.type) && !recipe.type.IsAbstract && go.GetComponent(recipe.type) == null)
            {
                go.AddComponent(recipe.type);
            }
            var here = new List<Type>(path);
            foreach (Component c in go.m_Components)
            {
                if (c.GetType().Assembly != typeof(Object).Assembly)
                {
                    here.Add(c.GetType());
                }
            }

            var described = new HashSet<(Component, string)>();
            if (Has(desc, "fields", out JsonElement fields))
            {
                foreach (JsonProperty field in fields.EnumerateObject())
                {
                    if (!FindMember(go, field.Name, out Component owner, out MemberInfo member, out Type memberType))
                    {
                        Debug.LogWarning("Prefab " + go.name + ": no component has a field " + field.Name);
                        continue;
                    }
                    described.Add((owner, field.Name));
                    object value = Convert(field.Value, memberType, go, field.Name, depth, here);
                    if (member is FieldInfo f)
                    {
                        f.SetValue(owner, value);
                    }
                    else
                    {
                        ((PropertyInfo)member).SetValue(owner, value);
                    }
                }
            }
            if (Has(desc, "children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    GameObject childGo = Build(new Recipe(child, "Child", null), depth + 1, here);
                    childGo.m_Transform.SetParent(go.m_Transform);
                }
            }
            FillBlanks(go, described, depth, here);
        }

        /// <summary>The first component with a field of that name (private and inherited ones too), else a settable property.</summary>
        private static bool FindMember(GameObject go, string name, out Component owner, out MemberInfo member, out Type memberType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Component c in go.m_Components)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, flags);
                    if (f != null)
                    {
                        owner = c;
                        member = f;
                        memberType = f.FieldType;
                        return true;
                    }
                }
            }
            foreach (Component c in go.m_Components)
            {
                PropertyInfo p = c.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.CanWrite)
                {
                    owner = c;
                    member = p;
                    memberType = p.PropertyType;
                    return true;
                }
            }
            owner = null;
            member = null;
            memberType = null;
            return false;
        }

        /// <summary>Serialized fields of the project's components that are still empty get blank values.</summary>
        private static void FillBlanks(GameObject go, HashSet<(Component, string)> described, int depth, List<Type> path)
        {
            // Unity leaves an unassigned object reference null. Here a GameObject or component
            // field gets a newly built child holding it, and other asset types get a placeholder.
            // Nothing is built at MaxBlankDepth, for an abstract component type, or for a
            // component type already on the path above.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Component c in go.m_Components.ToArray())
            {
                for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
                        if (!serialized || described.Contains((c, f.Name)) || f.GetValue(c) != null)
                        {
                            continue;
                        }
                        Type ft = f.FieldType;
                        if (typeof(Object).IsAssignableFrom(ft))
                        {
                            f.SetValue(c, Blank(ft, f.Name, go, depth, path));
                        }
                        else if (ft == typeof(string))
                        {
                            f.SetValue(c, "");
                        }
                        else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                        {
                            f.SetValue(c, MakeCollection(ft, new List<object>()));
                        }
                    }
                }
            }
        }

        /// <summary>A blank value for an undescribed field: a child holding the component, a child object, or a placeholder.</summary>
        private static object Blank(Type type, string name, GameObject owner, int depth, List<Type> path)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                bool isComponent = type != typeof(GameObject);
                if (depth >= MaxBlankDepth || (isComponent && (type.IsAbstract || path.Contains(type))))
                {
                    return null;
                }
                GameObject child = Build(new Recipe(default, name, isComponent ? type : null), depth + 1, path);
                child.m_Transform.SetParent(owner.m_Transform);
                return isComponent ? child.GetComponent(type) : child;
            }
            return type == typeof(Object) ? null : NewPlaceholder(type, name);
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static object MakeCollection(Type t, List<object> items)
        {
            Type element = ElementType(t);
            if (t.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            var list = (IList)Activator.CreateInstance(t);
            foreach (object item in items)
            {
                list.Add(item);
            }
            return list;
        }

        /// <summary>Turns a described field value into a value of the field's type.</summary>
        private static object Convert(JsonElement value, Type type, GameObject owner, string name, int depth, List<Type> path)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.Object:
                    if (value.TryGetProperty("prefab", out JsonElement prefabPath))
                    {
                        return Load(prefabPath.GetString(), type == typeof(Object) ? null : type);
                    }
                    if (value.TryGetProperty("count", out JsonElement count))
                    {
                        Type element = ElementType(type);
                        bool hasElement = value.TryGetProperty("element", out JsonElement elementDesc);
                        var items = new List<object>();
                        for (int i = 0; i < count.GetInt32(); i++)
                        {
                            string itemName = name + " (" + i + ")";
                            items.Add(hasElement
                                ? Convert(elementDesc, element, owner, itemName, depth, path)
                                : (typeof(Object).IsAssignableFrom(element) ? Blank(element, itemName, owner, depth, path)
                                    : (element == typeof(string) ? "" : (element.IsValueType ? Activator.CreateInstance(element) : null))));
                        }
                        return MakeCollection(type, items);
                    }
                    if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
                    {
                        bool isComponent = typeof(Component).IsAssignableFrom(type);
                        GameObject child = Build(new Recipe(value, name, isComponent ? type : null), depth + 1, path);
                        child.m_Transform.SetParent(ParentOf(value, owner));
                        return isComponent ? child.GetComponent(type) : child;
                    }
                    Debug.LogWarning("Prefab " + owner.name + ": cannot build a " + type.Name + " for " + name);
                    return null;
                case JsonValueKind.Array:
                    if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
                    {
                        var n = new List<float>();
                        foreach (JsonElement e in value.EnumerateArray())
                        {
                            n.Add(e.GetSingle());
                        }
                        while (n.Count < 4)
                        {
                            n.Add(type == typeof(Color) ? 1f : 0f);
                        }
                        return type == typeof(Vector2) ? new Vector2(n[0], n[1]) : type == typeof(Vector3) ? (object)new Vector3(n[0], n[1], n[2]) : new Color(n[0], n[1], n[2], n[3]);
                    }
                    Type itemType = ElementType(type);
                    var list = new List<object>();
                    int index = 0;
                    foreach (JsonElement e in value.EnumerateArray())
                    {
                        list.Add(Convert(e, itemType, owner, name + " (" + index++ + ")", depth, path));
                    }
                    return MakeCollection(type, list);
                case JsonValueKind.String:
                    if (type.IsEnum)
                    {
                        return Enum.Parse(type, value.GetString());
                    }
                    return type == typeof(string) ? value.GetString() : System.Convert.ChangeType(value.GetString(), type, System.Globalization.CultureInfo.InvariantCulture);
                case JsonValueKind.Number:
                    if (type.IsEnum)
                    {
                        return Enum.ToObject(type, value.GetInt64());
                    }
                    return System.Convert.ChangeType(value.GetDecimal(), type, System.Globalization.CultureInfo.InvariantCulture);
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>The owner, or the object of the owner's field that the description names as "parent" (described before it).</summary>
        private static Transform ParentOf(JsonElement desc, GameObject owner)
        {
            if (Has(desc, "parent", out JsonElement parent) && FindMember(owner, parent.GetString(), out Component c, out MemberInfo member, out Type _))
            {
                object held = member is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)member).GetValue(c);
                return (held as Component)?.m_GameObject.m_Transform ?? (held as GameObject)?.m_Transform ?? owner.m_Transform;
            }
            return owner.m_Transform;
        }

        /// <summary>A component type by simple or full name, over the loaded assemblies.</summary>
        private static Type FindComponentType(string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_Types == null || assemblies.Length != s_AssemblyCount || !s_Types.ContainsKey(name))
            {
                foreach (AssemblyName reference in Assembly.GetEntryAssembly()?.GetReferencedAssemblies() ?? new AssemblyName[0])
                {
                    try
                    {
                        Assembly.Load(reference);
                    }
                    catch (Exception)
                    {
                        // A reference that cannot load holds no components we can build.
                    }
                }
                assemblies = AppDomain.CurrentDomain.GetAssemblies();
                s_AssemblyCount = assemblies.Length;
                s_Types = new Dictionary<string, Type>();
                foreach (Assembly asm in assemblies)
                {
                    Type[] types;
                    try
                    {
                        types = asm.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                        {
                            s_Types.TryAdd(t.Name, t);
                            s_Types.TryAdd(t.FullName, t);
                        }
                    }
                }
            }
            return s_Types.TryGetValue(name, out Type found) ? found : null;
        }

        #endregion
    }
}

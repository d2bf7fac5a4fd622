// Stand-in for UnityEngine.Resources, with the blank placeholders that take the place of the missing prefabs and art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Load caches each path and type pair and builds a new asset when none is cached or the cached
    /// one was destroyed; Unity gives null for a path with no asset, but here only a TextAsset can
    /// come back null. Placeholders, which has no Unity counterpart, fills a placeholder's empty or
    /// destroyed serialized fields with new child objects, blank assets and arrays of ArraySize
    /// items, nesting at most nine levels, and CopyFields points references into the cloned tree at
    /// the copies.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        // A GameObject is a blank placeholder object named after the last part of the path; a TextAsset is read from the file of that
        // name (any extension) in the Resources folder beside the program, or null; other types are blank assets.
        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue((path, typeof(T)), out Object asset) || !asset)
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                if (typeof(T) == typeof(TextAsset))
                {
                    string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                    string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
                    if (file == null) return null;
                    asset = new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
                }
                else if (typeof(T) == typeof(GameObject))
                {
                    var go = new GameObject(name) { placeholder = true, asset = true };
                    Host.Refresh(go);
                    asset = go;
                }
                else asset = Placeholders.Blank(typeof(T), name);
                loaded[(path, typeof(T))] = asset;
            }
            return (T)asset;
        }

        internal static void Clear() => loaded.Clear();
    }

    // Fills the empty serialized fields of components added to placeholder objects, and copies them for Instantiate.
    internal static class Placeholders
    {
        // Covers the per-seat arrays (four seats) and a suit's thirteen card sprites.
        internal const int ArraySize = 13;
        static int depth;

        internal static Component Add(GameObject go, Type type) =>
            typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? go.AddComponent(type) : null;

        internal static Object Blank(Type type, string name)
        {
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name) { placeholder = true };
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // Public fields and [SerializeField] ones, as Unity serializes them.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static bool IsSerializableClass(Type t) => t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

        internal static void Fill(object target, GameObject go)
        {
            if (depth > 8) return;
            depth++;
            try
            {
                foreach (FieldInfo f in SerializedFields(target.GetType()))
                {
                    object value = f.GetValue(target);
                    if (value == null || value is Object o && !o)
                    {
                        value = Make(f.FieldType, f.Name, go);
                        if (value != null) f.SetValue(target, value);
                    }
                }
            }
            finally { depth--; }
        }

        static object Make(Type t, string name, GameObject go)
        {
            if (t == typeof(string)) return "";
            if (t == typeof(GameObject)) return Child(name, go);
            if (typeof(Transform).IsAssignableFrom(t)) return Child(name, go).transform;
            if (typeof(Component).IsAssignableFrom(t)) return t.IsAbstract ? null : Child(name, go).AddComponent(t);
            if (typeof(Object).IsAssignableFrom(t)) return t.IsAbstract ? null : Blank(t, name);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                bool filled = typeof(Object).IsAssignableFrom(e) || IsSerializableClass(e);
                var items = Enumerable.Range(0, filled ? ArraySize : 0).Select(i => Make(e, $"{name}[{i}]", go)).ToList();
                IList list = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                    if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            if (!IsSerializableClass(t)) return null;
            object instance = Activator.CreateInstance(t, true);
            Fill(instance, go);
            return instance;
        }

        // Copies the serialized fields of an instantiated component; references into the copied tree point at the copies.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in l) list.Add(Copy(item, map));
                    return list;
            }
            if (!IsSerializableClass(v.GetType())) return v;
            object copy = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}

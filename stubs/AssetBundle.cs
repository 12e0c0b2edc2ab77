/*
 * Stand-in for Unity's AssetBundle (UnityEngine): LoadFromFile reads a plain text layout in place
 * of a built bundle. Each line is one object, indented two spaces under its parent: its name, then
 * component type names, each followed by Member=value settings for that component (settings
 * before any type go to the object's RectTransform). A value is a number, a bool, an enum member,
 * "x,y" for a Vector2, "r,g,b,a" for a Color, a sprite name (a blank placeholder), or "@path" for
 * an object found from the line's own object. The word "inactive" leaves the object inactive.
 * Prefabs are assets: nothing in them wakes or updates until Instantiate copies them. Not Unity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            var bundle = new AssetBundle();
            var chain = new List<Transform>();
            var references = new List<Action>();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.TrimEnd();
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var go = new GameObject(words[0], typeof(RectTransform));
                if (depth == 0) bundle._prefabs[go.name] = go;
                chain.RemoveRange(depth, chain.Count - depth);
                if (depth == 0) go._asset = true;
                else go.transform.SetParent(chain[depth - 1], false);
                chain.Add(go.transform);
                object target = go.transform;
                foreach (string word in words.Skip(1))
                {
                    int eq = word.IndexOf('=');
                    if (word == "inactive") go._activeSelf = false;
                    else if (eq < 0) target = go.AddComponent(FindType(word));
                    else Set(target, word.Substring(0, eq), word.Substring(eq + 1), go.transform, references);
                }
            }
            references.ForEach(r => r());
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => _prefabs.TryGetValue(name, out GameObject go) ? go as T : null;

        private static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes())
                .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

        private static void Set(object target, string member, string text, Transform at, List<Action> references)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = target.GetType().GetField(member, flags);
            PropertyInfo property = target.GetType().GetProperty(member, flags);
            Type type = field?.FieldType ?? property.PropertyType;
            void Assign(object v) { if (field != null) field.SetValue(target, v); else property.SetValue(target, v); }
            if (text.StartsWith("@"))
            {
                references.Add(() =>
                {
                    Transform found = at.Find(text.Substring(1));
                    Assign(type == typeof(GameObject) ? found.gameObject : typeof(Transform).IsAssignableFrom(type) ? found : found.gameObject.GetComponent(type));
                });
                return;
            }
            float[] n = type == typeof(Vector2) || type == typeof(Color)
                ? text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray() : null;
            Assign(type == typeof(Vector2) ? new Vector2(n[0], n[1])
                : type == typeof(Color) ? new Color(n[0], n[1], n[2], n[3])
                : type == typeof(Sprite) ? new Sprite { name = text }
                : type.IsEnum ? Enum.Parse(type, text)
                : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
        }
    }
}

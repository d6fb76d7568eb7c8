// Plain stand-in for the engine's UnityEngine.Resources, written from the scripts' calls. Assets are
// files under StandInHost.ResourcesPath:
//  - TextAsset: <path>.txt, .xml, .json or .bytes;
//  - ScriptableObject: <path>.json, a JSON object of its serialized fields;
//  - GameObject (prefab): <path>.json = {"components":[{"type":"Name","fields":{...}}],
//    "children":[{"name":"x","components":[...],"children":[...]}]}, an inactive template outside the scene
//    (an object may also give "active", "tag" and "layer"; a "Transform" entry sets localPosition,
//    localRotation and localScale);
//  - anything else (mesh, material, sprite, sound, font, plain prefab): a blank placeholder named after the path.
// In the JSON, a field of an engine object type holds the Resources path of that asset (null stays null).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes" };
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path;
            lock (cache)
            {
                if (cache.TryGetValue(key, out Object cached) && !cached.destroyed)
                {
                    return cached;
                }
            }
            Object asset = LoadUncached(path, systemTypeInstance, key);
            if (!(asset is null))
            {
                lock (cache)
                {
                    cache[key] = asset;
                }
            }
            return asset;
        }

        /// <summary>Every asset of the type in the folder and its subfolders, by file path order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(StandInHost.ResourcesPath, path);
            List<T> result = new List<T>();
            if (!Directory.Exists(folder))
            {
                return result.ToArray();
            }
            List<string> assetPaths = new List<string>();
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(StandInHost.ResourcesPath.Length).TrimStart(Path.DirectorySeparatorChar, '/');
                string assetPath = Path.ChangeExtension(relative, null).Replace(Path.DirectorySeparatorChar, '/');
                if (!assetPaths.Contains(assetPath))
                {
                    assetPaths.Add(assetPath);
                }
            }
            assetPaths.Sort(StringComparer.Ordinal);
            foreach (string assetPath in assetPaths)
            {
                try
                {
                    // Outside TextAsset, only paths with a .json file are kept, so assets this
                    // stub loads as placeholders (meshes, sprites, sounds and the like) never
                    // appear in the result, while Unity's LoadAll returns such assets.
                    if (Load(assetPath, typeof(T)) is T asset && (typeof(T) == typeof(TextAsset) || FileFor(assetPath, ".json") != null))
                    {
                        result.Add(asset);
                    }
                }
                catch (JsonException)
                {
                    // Not an asset of this type.
                }
            }
            return result.ToArray();
        }

        internal static void ClearCache()
        {
            lock (cache)
            {
                cache.Clear();
            }
        }

        private static Object LoadUncached(string path, Type type, string key)
        {
            string json = FileFor(path, ".json");
            if (type == typeof(Object))
            {
                if (json != null && JToken.Parse(File.ReadAllText(json)) is JObject prefab && prefab["components"] != null)
                {
                    return Load(path, typeof(GameObject));
                }
                return Load(path, typeof(TextAsset));
            }
            if (type == typeof(TextAsset))
            {
                foreach (string extension in TextExtensions)
                {
                    string file = FileFor(path, extension);
                    if (file != null)
                    {
                        return new TextAsset(File.ReadAllBytes(file)) { name = LastPart(path) };
                    }
                }
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (json is null)
                {
                    return null;
                }
                ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
                asset.name = LastPart(path);
                lock (cache)
                {
                    cache[key] = asset;
                }
                Fill(asset, JObject.Parse(File.ReadAllText(json)));
                return asset;
            }
            if (type == typeof(GameObject))
            {
                EngineLoop.creatingTemplates++;
                try
                {
                    GameObject template = new GameObject(LastPart(path));
                    template.activeSelfField = false;
                    lock (cache)
                    {
                        cache[key] = template;
                    }
                    if (json != null)
                    {
                        BuildObject(template, JObject.Parse(File.ReadAllText(json)));
                    }
                    template.activeSelfField = true;
                    return template;
                }
                finally
                {
                    EngineLoop.creatingTemplates--;
                }
            }
            // Load<GameObject> returns a template even when there is no file, so a component type
            // that has no prefab JSON comes back as a new component on an empty template in this
            // stub, where Unity gives null.
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject template = Load<GameObject>(path);
                Component component = template.GetComponent(type);
                if (component is null && json is null && !type.IsAbstract)
                {
                    component = template.AddComponent(type);
                }
                return component;
            }
            // A path with no matching file still gives a blank placeholder of the asked type in
            // this stub, unlike Unity's Resources.Load, which gives null for a missing asset.
            return Placeholder(type, LastPart(path));
        }

        /// <summary>A blank object of the asked type named after the path, or null for a type that cannot be made.</summary>
        private static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract)
            {
                return null;
            }
            Object placeholder;
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is null)
            {
                placeholder = (Object)FormatterServices.GetUninitializedObject(type);
                placeholder.InitializeID();
            }
            else
            {
                placeholder = (Object)Activator.CreateInstance(type, true);
            }
            placeholder.name = name;
            return placeholder;
        }

        private static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        /// <summary>The file of an asset path with the extension, matching names without regard to case.</summary>
        private static string FileFor(string path, string extension)
        {
            string exact = Path.Combine(StandInHost.ResourcesPath, path + extension);
            if (File.Exists(exact))
            {
                return exact;
            }
            string current = StandInHost.ResourcesPath;
            string[] parts = (path + extension).Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(current))
                {
                    return null;
                }
                bool last = i == parts.Length - 1;
                IEnumerable<string> entries = last ? Directory.GetFiles(current) : Directory.GetDirectories(current);
                string match = entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase));
                if (match is null)
                {
                    return null;
                }
                current = match;
            }
            return current;
        }

        // ---- prefabs ----

        private static void BuildObject(GameObject go, JObject description)
        {
            if (description["active"] != null)
            {
                go.activeSelfField = description.Value<bool>("active");
            }
            if (description["tag"] != null)
            {
                go.tag = description.Value<string>("tag");
            }
            if (description["layer"] != null)
            {
                go.layer = description.Value<int>("layer");
            }
            if (description["components"] is JArray components)
            {
                foreach (JObject entry in components.OfType<JObject>())
                {
                    string typeName = entry.Value<string>("type");
                    Type type = FindComponentType(typeName);
                    if (type is null)
                    {
                        Debug.LogWarning("Resources: no component type '" + typeName + "' (prefab " + go.name + ")");
                        continue;
                    }
                    Component component = typeof(Transform).IsAssignableFrom(type) && type == go.transformField.GetType()
                        ? go.transformField
                        : go.AddComponent(type);
                    if (entry["fields"] is JObject fields && !(component is null))
                    {
                        Fill(component, fields);
                    }
                }
            }
            if (description["children"] is JArray children)
            {
                foreach (JObject childDescription in children.OfType<JObject>())
                {
                    GameObject child = new GameObject(childDescription.Value<string>("name") ?? "GameObject");
                    child.transformField.SetParent(go.transformField, false);
                    BuildObject(child, childDescription);
                }
            }
        }

        private static Type FindComponentType(string typeName)
        {
            lock (componentTypes)
            {
                if (componentTypes.TryGetValue(typeName, out Type known))
                {
                    return known;
                }
            }
            Type found = null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                found = types.FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == typeName || t.Name == typeName));
                if (found != null)
                {
                    break;
                }
            }
            lock (componentTypes)
            {
                componentTypes[typeName] = found;
            }
            return found;
        }

        // ---- JSON fields ----

        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new SerializedFieldsResolver(),
            Converters = { new AssetReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        });

        private static void Fill(object target, JObject fields)
        {
            using (JsonReader reader = fields.CreateReader())
            {
                Serializer.Populate(reader, target);
            }
        }

        /// <summary>The engine's serialized members: public and [SerializeField] fields; for engine types
        /// also their public settable properties (a transform's local pose, enabled ...).</summary>
        private sealed class SerializedFieldsResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                // A transform enumerates its children, but is filled as an object.
                return typeof(Object).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; !(t is null) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    if (t == typeof(Object) || t == typeof(Component) || t == typeof(ScriptableObject) || t == typeof(MonoBehaviour))
                    {
                        continue;
                    }
                    bool engineType = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (Cloner.IsSerialized(field))
                        {
                            members.Add(field);
                        }
                    }
                    if (engineType && typeof(Object).IsAssignableFrom(t))
                    {
                        foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        {
                            if (property.CanWrite && property.GetIndexParameters().Length == 0)
                            {
                                members.Add(property);
                            }
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        /// <summary>Reads a field of an engine object type from the asset's Resources path.</summary>
        private sealed class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                if (reader.TokenType != JsonToken.String)
                {
                    throw new JsonSerializationException("An asset reference must be a Resources path, not " + reader.TokenType);
                }
                return Load((string)reader.Value, objectType);
            }

            public override bool CanWrite => false;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}

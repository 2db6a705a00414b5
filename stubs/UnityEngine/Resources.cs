// Stand-in for the Unity engine: Resources.Load of the game's assets, kept as JSON under
// src/Assets/Resources/ (a ScriptableObject or a prefab a file; see the README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static string root;
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The folder of the asset files: src/Assets/Resources found above the program's folder.</summary>
        public static string Root
        {
            get
            {
                if (root != null) return root;
                // Root is not part of Unity's Resources. It is looked up once, climbing from the
                // program's folder to the first parent that holds src/Assets/Resources, and it
                // falls back to that path under the working directory when no parent has it.
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "src", "Assets", "Resources");
                    if (Directory.Exists(candidate)) return root = candidate;
                }
                return root = Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets", "Resources");
            }
            set => root = value;
        }

        internal static void Reset() => loaded.Clear();

        /// <summary>An asset is known by its path before its fields are read, so prefabs may refer to each other.</summary>
        internal static void Register(string path, Object obj) => loaded[path] = obj;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (!loaded.TryGetValue(path, out Object obj))
            {
                string file = Path.Combine(Root, path + ".json");
                // Unity's Resources.Load returns null for any path that has no asset. Here a
                // missing file still gives a new empty object, cached under the path, when the
                // asked type is none of GameObject, ScriptableObject, Component or Object and has
                // a parameterless constructor; any other type logs an error and gives null.
                if (File.Exists(file)) obj = AssetReader.Read(JObject.Parse(File.ReadAllText(file)), path);
                else if (AssetReader.IsPlaceholderType(type)) obj = (Object)Activator.CreateInstance(type, true);
                else { Debug.LogError($"Resources.Load: no asset at {path}"); return null; }
                obj.name = Path.GetFileName(path);
                loaded[path] = obj;
            }
            if (type == typeof(Object) || type.IsInstanceOfType(obj)) return obj;
            if (obj is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }
    }

    /// <summary>Turns an asset's JSON into a ScriptableObject or an inactive prefab template.</summary>
    static class AssetReader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static bool IsPlaceholderType(Type t) =>
            !typeof(GameObject).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t)
            && !typeof(Component).IsAssignableFrom(t) && t != typeof(Object) && t.GetConstructor(Type.EmptyTypes) != null;

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .Where(x => x.Name == name && typeof(Object).IsAssignableFrom(x))
                .OrderBy(x => x.Namespace == null ? 0 : 1).FirstOrDefault();
            return types[name] = t ?? throw new InvalidDataException("Unknown asset type " + name);
        }

        [ThreadStatic] static GameObject prefabRoot;

        internal static Object Read(JObject json, string path)
        {
            string typeName = (string)json["type"];
            if (typeName == "GameObject")
            {
                GameObject saved = prefabRoot;
                var pending = new List<(Component, JObject, GameObject)>();
                GameObject go = Build(json, null, pending, null);
                Resources.Register(path, go);
                try { foreach (var (c, data, root) in pending) { prefabRoot = root; Populate(c, data); } }
                finally { prefabRoot = saved; }
                return go;
            }
            var so = ScriptableObject.CreateInstance(FindType(typeName));
            Populate(so, json);
            return so;
        }

        /// <summary>An object and its children; <c>"prefab": PATH</c> makes it an instance of that prefab
        /// (its own "./" paths), with the name, place, state, components and children given beside it.</summary>
        static GameObject Build(JObject json, Transform parent, List<(Component, JObject, GameObject)> pending, GameObject root)
        {
            if (json["prefab"] != null)
            {
                JObject source = JObject.Parse(File.ReadAllText(Path.Combine(Resources.Root, (string)json["prefab"] + ".json")));
                foreach (var p in json.Properties().Where(p => p.Name != "prefab" && p.Name != "components" && p.Name != "children")) source[p.Name] = p.Value;
                GameObject instance = Build(source, parent, pending, null);
                foreach (JObject c in json["components"] ?? new JArray())
                {
                    Type type = FindType((string)c["type"]);
                    pending.Add((instance.GetComponent(type) ?? instance.AddComponentInactive(type), c, root ?? instance));
                }
                foreach (JObject child in json["children"] ?? new JArray()) Build(child, instance.transform, pending, root ?? instance);
                return instance;
            }
            var go = new GameObject((string)json["name"] ?? "GameObject", json["rect"]?.Value<bool>() == true) { isAsset = true };
            root ??= go;
            Engine.objects.Remove(go);
            if (json["layer"] != null) go.layer = json["layer"].Type == JTokenType.String ? LayerMask.NameToLayer((string)json["layer"]) : (int)json["layer"];
            if (json["tag"] != null) go.tag = (string)json["tag"];
            if (json["active"]?.Value<bool>() == false) go.SetActive(false);
            go.transform.SetParent(parent, false);
            if (json["position"] != null) go.transform.localPosition = json["position"].ToObject<Vector3>(Serializer);
            if (json["scale"] != null) go.transform.localScale = json["scale"].ToObject<Vector3>(Serializer);
            foreach (JObject c in json["components"] ?? new JArray())
            {
                Type type = FindType((string)c["type"]);
                Component comp = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponentInactive(type);
                pending.Add((comp, c, root));
            }
            foreach (JObject child in json["children"] ?? new JArray()) Build(child, go.transform, pending, root);
            return go;
        }

        static void Populate(object target, JObject data)
        {
            var copy = (JObject)data.DeepClone();
            copy.Remove("type");
            using (JsonReader reader = copy.CreateReader()) Serializer.Populate(reader, target);
        }

        static JsonSerializer serializer;
        static JsonSerializer Serializer => serializer ??= JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new ObjectReferenceConverter(), new LayerMaskConverter(), new Newtonsoft.Json.Converters.StringEnumConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        /// <summary>Unity's serialization: public and [SerializeField] fields, no properties.</summary>
        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type) =>
                Cloner.SerializedFields(type).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                JsonProperty p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>A UnityEngine.Object field holds the path of another asset, or "./a/b" for an
        /// object inside the same prefab (its component of the field's type for a component field).</summary>
        class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
            public override object ReadJson(JsonReader reader, Type type, object existing, JsonSerializer s)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                string path = (string)reader.Value;
                if (path == "." || path.StartsWith("./"))
                {
                    Transform t = path == "." ? prefabRoot.transform : prefabRoot.transform.Find(path.Substring(2));
                    if (t == null) throw new InvalidDataException("No object " + path + " in prefab " + prefabRoot.name);
                    return type.IsAssignableFrom(typeof(GameObject)) ? t.gameObject : (object)t.gameObject.GetComponent(type);
                }
                return Resources.Load(path, type);
            }
        }

        class LayerMaskConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(LayerMask);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
            public override object ReadJson(JsonReader reader, Type type, object existing, JsonSerializer s)
            {
                JToken t = JToken.Load(reader);
                return (LayerMask)(t.Type == JTokenType.Integer ? (int)t
                    : t.Type == JTokenType.String ? LayerMask.GetMask((string)t) : LayerMask.GetMask(t.ToObject<string[]>()));
            }
        }
    }
}

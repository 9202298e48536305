// Stand-in for UnityEngine's assets and their loading (Unity engine): Resources, JsonUtility, TextAsset, Sprite, Texture2D, Material, Font, AudioClip.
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
    // Resources.Load reads the folder "Resources" beside the build output (AppContext.BaseDirectory), by path without extension:
    //   <path>.json, <path>.txt  -> TextAsset holding the file's text.
    //   <path>.asset             -> {"class": "Dialogue", "fields": {"m_taskCompleted": 3, "m_endAnimationSequence": "Sequences/Intro", "m_itemSprite": "cone"}}:
    //                               an instance of the named class (any UnityEngine.Object type, found by name in the loaded assemblies)
    //                               whose fields are read as JsonUtility reads them; a ScriptableObject field is given by its resource
    //                               path and loaded, any other asset field (Sprite, AudioClip, Material, Texture2D ...) by a name that
    //                               becomes a blank placeholder of that name.
    //   any other extension      -> a blank placeholder of the requested type (e.g. ItemGlow.mat for Load<Material>("ItemGlow")).
    // An asset's name is its file name without extension; the same path gives the same object until Engine.Reset.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (!s_cache.TryGetValue(path, out var asset))
            {
                string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
                if (file == null)
                {
                    return null;
                }
                asset = Read(path, file, type, name);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object Read(string path, string file, Type type, string name)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            if (ext == ".json" || ext == ".txt")
            {
                asset = new TextAsset(File.ReadAllText(file)) { name = name };
            }
            else if (ext == ".asset")
            {
                var json = JObject.Parse(File.ReadAllText(file));
                string cls = (string)json["class"];
                var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).Where(typeof(Object).IsAssignableFrom).ToList();
                var t = types.FirstOrDefault(x => x.FullName == cls) ?? types.FirstOrDefault(x => x.Name == cls);
                if (t == null)
                {
                    Debug.LogError($"{file}: no class {cls}");
                    return null;
                }
                asset = (Object)Activator.CreateInstance(t, true);
                asset.name = name;
                s_cache[path] = asset;
                if (json["fields"] is JObject fields)
                {
                    using var reader = fields.CreateReader();
                    JsonUtility.s_serializer.Populate(reader, asset);
                }
            }
            else
            {
                asset = Placeholder(type == typeof(Object) ? ext == ".mat" ? typeof(Material) : ext == ".wav" || ext == ".ogg" || ext == ".mp3" ? typeof(AudioClip) : typeof(Sprite) : type, name);
            }
            s_cache[path] = asset;
            return asset;
        }

        private static Type[] Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    // Public and [SerializeField] fields of serializable types (primitives, strings, enums, [Serializable] classes and structs,
    // arrays and List<T> of them, engine objects), as Unity's JsonUtility; engine objects are written and read by name or path.
    public static class JsonUtility
    {
        internal static readonly JsonSerializer s_serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new AssetConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        });

        public static T FromJson<T>(string json)
        {
            using var reader = new JsonTextReader(new StringReader(json));
            return s_serializer.Deserialize<T>(reader);
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            var writer = new StringWriter();
            s_serializer.Serialize(new JsonTextWriter(writer) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None }, obj);
            return writer.ToString();
        }

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var members = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => Engine.Serialized(f, false) && Engine.Serializable(f.FieldType)));
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        private sealed class AssetConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token.Type != JTokenType.String)
                {
                    return null;
                }
                string s = (string)token;
                return typeof(ScriptableObject).IsAssignableFrom(objectType) ? Resources.Load(s, objectType) : Resources.Placeholder(objectType, s);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((Object)value)?.name);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        DXT1
    }

    public class Texture2D : Texture
    {
        private Texture2D() : this(8, 8)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        // The stand-in decodes no image: a loaded texture is the blank 8x8 one Unity shows for an image it can't read.
        internal void LoadBlank()
        {
            (width, height) = (8, 8);
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public class Material : Object
    {
        // Nothing is drawn, so a shader value changes nothing the game reads.
        public void SetFloat(string name, float value)
        {
        }
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public class AudioClip : Object
    {
        // Seconds a Play lasts; a clip built by the host may set it.
        public float length { get; set; } = 1;
    }
}

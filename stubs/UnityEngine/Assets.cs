// Stand-in for the Unity engine: assets, sound, screen, time, storage and the Android bridge,
// written from this game's calls. Nothing renders and there is no sound device: sprites and
// textures are blank, and sounds and URLs are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("Sound: " + clip.name);
        }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        private readonly int width, height;
        private readonly byte[] pixels;

        /// <summary>
        /// The format and mip chain arguments are ignored; the texture always holds three bytes per
        /// pixel, all zero.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        // Nothing is rendered, so the screen read here is blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        /// <summary>
        /// Since ReadPixels writes nothing, the PNG is always an all-black image of the texture's
        /// size, where Unity would encode what was read from the screen.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream data = new MemoryStream();
            using (ZLibStream z = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    z.Write(pixels, y * width * 3, width * 3);
                }
            }
            byte[] header = new byte[13];
            Big(header, 0, (uint)width);
            Big(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            Big(chunk, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(chunk, 4);
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            Big(chunk, chunk.Length - 4, ~crc);
            png.Write(chunk);
        }

        private static void Big(byte[] b, int at, uint value)
        {
            for (int i = 0; i < 4; i++)
            {
                b[at + i] = (byte)(value >> (24 - 8 * i));
            }
        }
    }

    public static class Resources
    {
        // A text asset is read from the Resources folder beside the program; a sprite is a blank
        // placeholder named after its path.
        public static T Load<T>(string path) where T : Object
        {
            // A sprite comes back for any path, even one with no asset, whereas Unity's
            // Resources.Load returns null when nothing is found.
            if (typeof(T) == typeof(Sprite))
            {
                return new Sprite { name = path } as T;
            }
            // Only text assets are read from files; for any other type, such as AudioClip, the
            // cast gives null, where Unity would load the asset.
            string file = new[] { ".json", ".txt" }.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }

        /// <summary>
        /// This does nothing and returns no AsyncOperation, unlike Unity's.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    // A fixed phone-sized screen.
    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Application
    {
        internal static string dataPath;

        // The host's folder, else PERSISTENT_DATA_PATH, else a folder in the user's local data.
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dotdouble");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Open URL: " + url);
        }
    }

    // Kept in a file in persistentDataPath, written on each change.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    // Stand-in for the Android host: each call prints its class, method and arguments.
    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Result<T>(methodName);
        }

        /// <summary>
        /// A static call here is just an instance call on this object, logged the same way.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Call<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(fieldName);
        }

        /// <summary>
        /// Every result is made up from names: a string request gets the text "Class.member", and
        /// any other type gets a new AndroidJavaObject of that name. Unity would return the Java
        /// side's value.
        /// </summary>
        private T Result<T>(string member)
        {
            string value = className + "." + member;
            return typeof(T) == typeof(string) ? (T)(object)value : (T)(object)new AndroidJavaObject(value);
        }

        public override string ToString()
        {
            return className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

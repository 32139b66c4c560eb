// Stand-in for UnityEngine.Application, Screen, Cursor, Debug and Resources: paths, logging and blank assets.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Application
    {
        static string persistent;

        /// <summary>
        /// Unity's is read-only and per-user; this stub uses a persistent folder beside the
        /// program, creates it on every read and accepts a setter.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                persistent ??= Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            set => persistent = value;
        }

        public static string streamingAssetsPath => AppContext.BaseDirectory + "StreamingAssets";
        /// <summary>
        /// Always true, whereas Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;

        public static void Quit() => Engine.quitRequested = true;

        /// <summary>
        /// Only logs the address, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and writable, whereas Unity's are read-only and report the real window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Cursor
    {
        /// <summary>
        /// Unity's Cursor has no getters for the texture, hotspot or mode; this stub keeps the last
        /// SetCursor arguments.
        /// </summary>
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }
        public static CursorMode mode { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
            mode = cursorMode;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);

        // Drawing gizmo lines is editor-only; the player shows nothing.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    // A text file shipped under Resources/ (MoonSharp's Unity script loader asks for these).
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
                return null;
            string found = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file));
            return found == null ? null : Blank(found, path, type);
        }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
                return (Object[])Array.CreateInstance(type, 0);
            string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            var assets = (Object[])Array.CreateInstance(type, files.Length);
            for (int i = 0; i < files.Length; i++)
                assets[i] = Blank(files[i], Path.GetFileNameWithoutExtension(files[i]), type);
            return assets;
        }

        // A blank asset of the asked type standing for the file (text assets get the file's text).
        static Object Blank(string file, string name, Type type)
        {
            Object asset;
            if (type == typeof(Sprite))
                asset = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D))
                asset = new Texture2D(1, 1);
            else if (type == typeof(TextAsset))
                asset = new TextAsset { text = File.ReadAllText(file) };
            else
                asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}

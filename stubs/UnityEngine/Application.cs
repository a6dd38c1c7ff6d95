// Stand-in for UnityEngine's Application, Debug, Screen, Resolution, SleepTimeout, Cursor, Resources, TextAsset and WWW (file:// only).
using System;
using System.IO;

namespace UnityEngine
{
    #region Application

    public static partial class Application
    {
        private static string s_dataPath;
        private static string s_streamingAssetsPath;
        private static string s_persistentDataPath;

        /// <summary>Settable (stand-in only); by default an "Assets" folder beside the program.</summary>
        public static string dataPath
        {
            get { return s_dataPath ?? Path.Combine(AppContext.BaseDirectory, "Assets"); }
            set { s_dataPath = value; }
        }

        /// <summary>Settable (stand-in only); by default dataPath/StreamingAssets.</summary>
        public static string streamingAssetsPath
        {
            get { return s_streamingAssetsPath ?? Path.Combine(dataPath, "StreamingAssets"); }
            set { s_streamingAssetsPath = value; }
        }

        /// <summary>Settable (stand-in only); by default a folder in the system's temporary folder.</summary>
        public static string persistentDataPath
        {
            get { return s_persistentDataPath ?? Path.Combine(Path.GetTempPath(), "UnityStandIn", productName); }
            set { s_persistentDataPath = value; }
        }

        public static bool isEditor { get { return false; } }

        /// <summary>Settable (stand-in only).</summary>
        public static RuntimePlatform platform { get; set; }

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        /// <summary>Settable (stand-in only).</summary>
        public static string productName { get; set; }

        /// <summary>Settable (stand-in only).</summary>
        public static SystemLanguage systemLanguage { get; set; }

        public static int targetFrameRate { get; set; }

        public static void Quit()
        {
            // Only logs the call. Unlike Unity, the program keeps running.
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string _url)
        {
            // Only logs the url. Unlike Unity, nothing is opened.
            Debug.Log("Application.OpenURL: " + _url);
        }

        internal static void Reset()
        {
            s_dataPath = null;
            s_streamingAssetsPath = null;
            s_persistentDataPath = null;
            platform = DefaultPlatform;
            productName = "Game";
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
        }

        private static RuntimePlatform DefaultPlatform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        static Application()
        {
            Reset();
        }
    }

    #endregion

    #region Debug

    public static partial class Debug
    {
        /// <summary>Every logged message, with "Warning: " or "Error: " before warnings and errors (stand-in only).</summary>
        public static event Action<string> Logged;

        public static bool isDebugBuild { get { return false; } }

        public static void Log(object _message)
        {
            Write(ToText(_message));
        }

        public static void LogFormat(string _format, params object[] _args)
        {
            Write(string.Format(_format, _args));
        }

        public static void LogWarning(object _message)
        {
            Write("Warning: " + ToText(_message));
        }

        public static void LogError(object _message)
        {
            Write("Error: " + ToText(_message));
        }

        public static void LogErrorFormat(string _format, params object[] _args)
        {
            Write("Error: " + string.Format(_format, _args));
        }

        public static void LogException(Exception _exception)
        {
            Write("Error: " + _exception);
        }

        public static void DrawLine(Vector3 _start, Vector3 _end, Color _color)
        {
        }

        public static void DrawLine(Vector3 _start, Vector3 _end, Color _color, float _duration)
        {
        }

        private static string ToText(object _message)
        {
            return _message == null ? "Null" : _message.ToString();
        }

        private static void Write(string _text)
        {
            Console.Out.WriteLine(_text);
            Action<string> logged = Logged;
            if (logged != null)
            {
                logged(_text);
            }
        }
    }

    #endregion

    #region Screen

    public static partial class Screen
    {
        /// <summary>Settable (stand-in only).</summary>
        public static int width { get; set; }

        /// <summary>Settable (stand-in only).</summary>
        public static int height { get; set; }

        public static int sleepTimeout { get; set; }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        /// <summary>The one resolution of the stand-in's screen: its current size.</summary>
        public static Resolution[] resolutions
        {
            get { return new[] { currentResolution }; }
        }

        public static void SetResolution(int _width, int _height, bool _fullscreen)
        {
            // The size changes at once and _fullscreen is ignored. Unity applies a new resolution
            // only once the current frame has finished.
            width = _width;
            height = _height;
        }

        internal static void Reset()
        {
            width = 1366;
            height = 768;
            sleepTimeout = SleepTimeout.SystemSetting;
        }

        static Screen()
        {
            Reset();
        }
    }

    public partial struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static partial class Cursor
    {
        public static void SetCursor(Texture2D _texture, Vector2 _hotspot, CursorMode _cursorMode)
        {
        }
    }

    #endregion

    #region Resources

    public static partial class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.* under Application.dataPath as a TextAsset; null when there is none.</summary>
        public static Object Load(string _path, Type _systemTypeInstance)
        {
            // Only TextAsset can be loaded, and only from the single Resources folder under
            // dataPath. Unity loads any asset type from every Resources folder of the project.
            if (!_systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string fullPath = Path.Combine(Application.dataPath, "Resources", _path);
            string folder = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            // Takes the first file with that base name that is not a .meta file. Which file comes
            // first when several match depends on Directory.GetFiles.
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(fullPath) + ".*"))
            {
                if (!file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                    asset.name = Path.GetFileName(_path);
                    return asset;
                }
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing; the operation is only created and returned.
            return new AsyncOperation();
        }
    }

    public partial class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(byte[] _bytes)
        {
            m_bytes = _bytes;
        }

        public string text { get { return TextOf(m_bytes); } }

        /// <summary>UTF-8 text without its byte order mark.</summary>
        internal static string TextOf(byte[] _bytes)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(_bytes), System.Text.Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }
    }

    #endregion

    #region WWW

    /// <summary>Reads a file:// url at once; a missing file gives empty text and a null texture.</summary>
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly byte[] m_bytes;

        public WWW(string _url)
        {
            const string FILE_PROTOCOL = "file://";
            string path = _url.StartsWith(FILE_PROTOCOL, StringComparison.OrdinalIgnoreCase) ? _url.Substring(FILE_PROTOCOL.Length) : _url;
            if (File.Exists(path))
            {
                m_bytes = File.ReadAllBytes(path);
            }
        }

        /// <summary>
        /// Always false, so a coroutine yielding on this object resumes at once; the file was
        /// already read in the constructor.
        /// </summary>
        public override bool keepWaiting { get { return false; } }

        public string text { get { return m_bytes == null ? string.Empty : TextAsset.TextOf(m_bytes); } }

        /// <summary>A blank texture of the PNG's size (8×8 for other files); null when nothing was read.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_bytes == null)
                {
                    return null;
                }
                bool isPng = m_bytes.Length >= 24 && m_bytes[0] == 0x89 && m_bytes[1] == 'P' && m_bytes[2] == 'N' && m_bytes[3] == 'G';
                return isPng ? new Texture2D(ReadBigEndian(16), ReadBigEndian(20), TextureFormat.ARGB32, false) : new Texture2D(8, 8, TextureFormat.ARGB32, false);
            }
        }

        private int ReadBigEndian(int _offset)
        {
            return (m_bytes[_offset] << 24) | (m_bytes[_offset + 1] << 16) | (m_bytes[_offset + 2] << 8) | m_bytes[_offset + 3];
        }

        public void Dispose()
        {
        }
    }

    #endregion
}

// Stand-in for the game engine: time, input fed by the host, PlayerPrefs in a file, Resources from a
// folder beside the program, the platform and device facts of this machine, logging, a real HTTP POST,
// yield instructions and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>A press or a release lasts one frame.</summary>
    public static class Input
    {
        internal static bool down, up;

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Fixed at zero, so touches never appear here, unlike Unity on a touch device.
        /// </summary>
        public static int touchCount => 0;

        /// <summary>
        /// Only button 0 is ever reported; Unity also reports the right and middle buttons, which
        /// always give false here.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    /// <summary>Kept in PlayerPrefs.txt in the working directory, written on Save.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> _values;

        static Dictionary<string, string> Values => _values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('\t')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        public static void Save() =>
            File.WriteAllLines(FileName, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
    }

    /// <summary>Sprites from image files and text assets from other files under Resources beside the program.</summary>
    public static class Resources
    {
        static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => LoadAll<T>(Path.GetDirectoryName(path))
            .FirstOrDefault(o => o.name == Path.GetFileName(path));

        public static T[] LoadAll<T>(string folder)
        {
            string directory = Path.Combine(Root, folder);
            if (!Directory.Exists(directory))
                return new T[0];
            return Directory.GetFiles(directory).OrderBy(f => f, StringComparer.Ordinal).Select(Asset).OfType<T>().ToArray();
        }

        static Object Asset(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            return Path.GetExtension(file) == ".png" ? new Sprite { name = name } : new TextAsset { name = name, text = File.ReadAllText(file) };
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        OSXPlayer,
        WindowsPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Taken from the entry assembly's version, cut to three parts, rather than the version
        /// Unity keeps in the player settings.
        /// </summary>
        public static string version => (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName().Version.ToString(3);

        /// <summary>No browser here: the address is logged.</summary>
        public static void OpenURL(string url) => Debug.Log($"[open url] {url}");
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;

        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public struct NetworkPlayer
    {
        public string ipAddress { get; internal set; }
    }

    public static class Network
    {
        /// <summary>This machine's address, looked up by its host name.</summary>
        public static NetworkPlayer player
        {
            get
            {
                IPAddress address = null;
                try
                {
                    address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                }
                catch (SocketException)
                {
                }
                return new NetworkPlayer { ipAddress = (address ?? IPAddress.Loopback).ToString() };
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>A real HTTP POST of the data; error is null on success.</summary>
    public class WWW
    {
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal static readonly List<Task> InFlight = new List<Task>();
        readonly Task<string> _request;

        public WWW(string url, byte[] postData)
        {
            _request = Post(url, postData);
            InFlight.Add(_request);
        }

        public bool isDone => _request.IsCompleted;
        public string error => isDone ? _request.Result : null;

        static async Task<string> Post(string url, byte[] data)
        {
            try
            {
                var response = await Client.PostAsync(url, new ByteArrayContent(data));
                return response.IsSuccessStatusCode ? null : $"{(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException || e is InvalidOperationException)
            {
                return e.Message;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>The engine here has one clock, so real time waits like scaled time.</summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time)
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Only Complete fires this event, whereas Unity also calls at once a handler added after
        /// the operation has finished.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped, whereas Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type, Type type2 = null, Type type3 = null)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }
}

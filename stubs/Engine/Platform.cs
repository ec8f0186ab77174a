// Stand-in for the Unity engine's device and platform side: Input, Screen, Application, PlayerPrefs,
// Resources, audio (MP3s decoded with NLayer for their length), WWW, RemoteSettings (Unity's remote
// settings service: a key=value file named by the REMOTE_SETTINGS environment variable) and Social (Play
// Games sign-in and leaderboard: signs in, records and prints each score). Not Unity: the called members.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode { Escape }
    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }
    public enum SystemLanguage { Chinese, ChineseSimplified, English }

    public static class Input
    {
        static bool held, down;
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static bool multiTouchEnabled = true;
        public static Vector3 mousePosition;
        /// <summary>
        /// Only button 0 is tracked, so any other button always reads as not pressed in this stub.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        // The device's side: a finger goes down, moves, lifts; a key is released. Each lasts the next frame.
        public static void Touch(float x) { mousePosition = new Vector3(x, Screen.height / 2f); held = down = true; }
        public static void Drag(float x) => mousePosition = new Vector3(x, mousePosition.y);
        public static void Release() => held = false;
        public static void ReleaseKey(KeyCode key) => keysUp.Add(key);
        internal static void EndFrame() { down = false; keysUp.Clear(); }
        internal static void Reset() { held = false; EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string identifier = "com.example.ballhop";
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string persistentDataPath => Engine.dataPath;
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>
        /// The address is recorded and printed instead of being opened as Unity does.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); Console.WriteLine("[url] " + url); }
        /// <summary>
        /// This sets the engine's quit flag and prints, where Unity shuts the player down.
        /// </summary>
        public static void Quit() { Engine.quit = true; Console.WriteLine("[app] quit"); }
    }

    // Kept in a file under persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != File)
                {
                    loadedFrom = File;
                    values = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
                }
                return values;
            }
        }
        static string Get(string key, string kind) => Values.TryGetValue(key, out var v) && v.StartsWith(kind) ? v.Substring(2) : null;
        static void Set(string key, string kind, string value) { Values[key] = kind + value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string s ? int.Parse(s) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i:", value.ToString());
        public static void SetString(string key, string value) => Set(key, "s:", value);
        public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
    }

    public class TextAsset : Object
    {
        public string text;
    }

    // Loads from the Resources folder beside the program: text as TextAsset, .mp3 as AudioClip, .mat as Material.
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// The first file in the folder with that name is taken whatever its extension, so
        /// Load&lt;T&gt; gives null when that file's asset is not a T, while Unity looks for an
        /// asset of type T.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var hit)) return hit;
            var dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            var name = Path.GetFileNameWithoutExtension(file);
            var bytes = System.IO.File.ReadAllBytes(file);
            Object asset;
            switch (Path.GetExtension(file))
            {
                case ".mp3": asset = AudioClip.Decode(bytes, name); break;
                // The .mat file's contents are not read, so the Material carries only its name.
                case ".mat": asset = new Material { name = name }; break;
                default: asset = new TextAsset { name = name, text = WWW.Utf8(bytes) }; break;
            }
            return cache[path] = asset;
        }
    }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioDataLoadState loadState { get; private set; }

        /// <summary>
        /// Only the name and length are set, and channels and stream are ignored, so the clip holds
        /// no sample data, unlike Unity's, which allocates samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency, loadState = AudioDataLoadState.Loaded };

        // An MP3 that holds no frame that decodes gives a clip whose loadState is Failed.
        internal static AudioClip Decode(byte[] data, string name)
        {
            var clip = new AudioClip { name = name, loadState = AudioDataLoadState.Failed };
            try
            {
                using (var mp3 = new NLayer.MpegFile(new MemoryStream(data)))
                {
                    var buffer = new float[4608];
                    if (mp3.ReadSamples(buffer, 0, buffer.Length) > 0 && mp3.Duration.TotalSeconds > 0)
                    {
                        clip.length = (float)mp3.Duration.TotalSeconds;
                        clip.loadState = AudioDataLoadState.Loaded;
                    }
                }
            }
            catch (Exception) { }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float oneShotEnd = -1;
        public AudioClip clip;
        public float time, pitch = 1, volume = 1;
        public bool loop;
        public AudioClip lastOneShot { get; private set; }
        public bool isPlaying => playing || Time.time < oneShotEnd;
        public void Play() { if (clip != null) playing = true; }
        public void Stop() { playing = false; time = 0; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1)
        {
            if (c == null) return;
            lastOneShot = c;
            // volumeScale is ignored and nothing is heard; isPlaying uses only the latest end time
            // among the one-shots.
            oneShotEnd = Math.Max(oneShotEnd, Time.time + c.length);
        }
        // The clock of the clip: it runs while playing, times the pitch, and stops at the clip's end.
        internal void Tick(float dt)
        {
            if (!playing || clip == null) return;
            time += dt * pitch;
            if (time >= clip.length)
            {
                if (loop) time -= clip.length; else Stop();
            }
        }
    }

    // http(s) through HttpClient, file:// from disk; fetched at once, done from the next frame on.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public readonly string url;
        /// <summary>
        /// These are fixed at done and full progress, where Unity's values change while the
        /// download runs.
        /// </summary>
        public bool isDone => true;
        public float progress => 1;
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public string text => Utf8(bytes);

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring(7));
                else
                {
                    using (var response = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                    {
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        else using (var body = new MemoryStream()) { response.Content.ReadAsStream().CopyTo(body); bytes = body.ToArray(); }
                    }
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        public AudioClip GetAudioClip(bool threeD = true, bool stream = false) => AudioClip.Decode(bytes, Path.GetFileNameWithoutExtension(url));
        internal static string Utf8(byte[] b) => new UTF8Encoding(false).GetString(b).TrimStart('\uFEFF');
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        static Dictionary<string, string> values = Read();

        static Dictionary<string, string> Read()
        {
            var path = Environment.GetEnvironmentVariable("REMOTE_SETTINGS");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return new Dictionary<string, string>();
            return File.ReadAllLines(path).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2 && !p[0].StartsWith("#"))
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim());
        }

        // Fetches the settings again and tells the listeners; the engine does it on the first frame.
        public static void ForceUpdate() { values = Read(); Updated?.Invoke(); }
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated { get; private set; }
            /// <summary>
            /// Sign-in always succeeds, and the callback runs at once.
            /// </summary>
            public void Authenticate(Action<bool> callback) { authenticated = true; Console.WriteLine("[play games] signed in"); callback(true); }
        }
        public static readonly LocalUser localUser = new LocalUser();
        public static readonly List<(string board, long score)> reported = new List<(string, long)>();
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reported.Add((board, score));
            Console.WriteLine("[play games] score " + score + " to " + board);
            callback?.Invoke(true);
        }
    }

    // The Android device's side of the Java calls AudioPlayer makes (SoundPool, MediaPlayer, the assets):
    // assets are the files of the Resources folder.
    public class AndroidJavaObject : IDisposable
    {
        static int nextId;
        readonly string className;
        string file;
        /// <summary>
        /// The constructor arguments are ignored, and only the class name decides how Call answers.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string method, params object[] args) => Call<object>(method, args);
        public T Call<T>(string method, params object[] args)
        {
            object result = null;
            switch (className + "." + method)
            {
                case "activity.getAssets": result = new AndroidJavaObject("assets"); break;
                case "assets.openFd":
                    var path = Path.Combine(Resources.folder, (string)args[0]);
                    if (!File.Exists(path)) throw new FileNotFoundException(path);
                    result = new AndroidJavaObject("fd") { file = path }; break;
                case "fd.getStartOffset": result = 0L; break;
                case "fd.getLength": result = new FileInfo(file).Length; break;
                case "fd.getFileDescriptor": result = this; break;
                case "android.media.MediaPlayer.setDataSource": file = ((AndroidJavaObject)args[0]).file; break;
                case "android.media.MediaPlayer.getDuration": result = (int)(AudioClip.Decode(File.ReadAllBytes(file), "").length * 1000); break;
                case "android.media.SoundPool.load":
                // Both calls only hand out the next number of a shared counter, and no sound is
                // loaded or played.
                case "android.media.SoundPool.play": result = ++nextId; break;
            }
            if (className == "android.media.SoundPool") Console.WriteLine("[sound pool] " + method + (result != null ? " -> " + result : ""));
            return (T)result;
        }
        /// <summary>
        /// The field name is ignored, so every static field read gives a new object of class
        /// activity.
        /// </summary>
        public T GetStatic<T>(string field) => (T)(object)new AndroidJavaObject("activity");
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

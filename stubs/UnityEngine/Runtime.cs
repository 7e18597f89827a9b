// Stand-in for the Unity engine's runtime services: time, input, application, screen, log,
// resources, audio, rendering assets, the web request and the Android bridge (never reached off
// Android).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		public static float timeScale { get { return scale; } set { scale = value; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get { return Engine.FrameCount; } }
		internal static void Advance()
		{
			unscaledDeltaTime = Engine.FrameTime;
			deltaTime = Engine.FrameTime * scale;
			time += deltaTime;
			unscaledTime += unscaledDeltaTime;
		}
		internal static void Reset() { scale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = 0; }
	}

	public enum KeyCode { None, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, F5 = 286, Menu = 319, Mouse0 = 323 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	/// <summary>Input as the host gives it: keys pressed for one frame, the mouse and the tilt.</summary>
	public static class Input
	{
		static HashSet<KeyCode> queuedDown = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
		static bool mouseHeld, mouseQueuedDown, mouseQueuedUp, mouseDown, mouseUp;
		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
		public static bool multiTouchEnabled { get; set; }

		/// <summary>Presses a key: down in the next frame, up in the one after.</summary>
		public static void PressKey(KeyCode k) { queuedDown.Add(k); }
		public static void SetMouse(Vector3 position) { mousePosition = position; }
		public static void MouseButton(bool pressed)
		{
			if (pressed) mouseQueuedDown = true; else mouseQueuedUp = true;
		}

		internal static void BeginFrame()
		{
			up.Clear();
			foreach (KeyCode k in down) { held.Remove(k); up.Add(k); }
			down.Clear();
			foreach (KeyCode k in queuedDown) { down.Add(k); held.Add(k); }
			queuedDown.Clear();
			mouseDown = mouseUp = false;
			if (mouseQueuedDown) { mouseDown = mouseHeld = true; mouseQueuedDown = false; }
			else if (mouseQueuedUp) { mouseUp = true; mouseHeld = mouseQueuedUp = false; }
		}
		internal static void Reset()
		{
			queuedDown.Clear(); down.Clear(); up.Clear(); held.Clear();
			mouseHeld = mouseQueuedDown = mouseQueuedUp = mouseDown = mouseUp = false;
			mousePosition = Vector3.zero;
			acceleration = new Vector3(0, 0, -1);
		}

		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(string name) { return GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); }
		/// <summary>
		/// Only button 0 is tracked, so the right and middle buttons always read false here, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int b) { return b == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && mouseUp; }
		public static bool GetMouseButton(int b) { return b == 0 && mouseHeld; }
		/// <summary>
		/// The held or just-released mouse counts as one touch, and GetTouch ignores its index;
		/// Unity reports no touches for a mouse and throws for an index beyond touchCount.
		/// </summary>
		public static int touchCount { get { return mouseHeld || mouseUp ? 1 : 0; } }
		public static Touch GetTouch(int i)
		{
			return new Touch { position = mousePosition, phase = mouseDown ? TouchPhase.Began : mouseUp ? TouchPhase.Ended : TouchPhase.Moved };
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>
		/// These are fixed answers, so code that branches on platform or editor always takes the
		/// Linux player path.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; }
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".minigame-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string loadedLevelName { get { return Engine.CurrentScene; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name); }
		/// <summary>Nothing is opened: the address is printed.</summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
		public static void Quit()
		{
			Console.WriteLine("[Quit]");
			if (Engine.QuitHandler != null) Engine.QuitHandler();
		}
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get; set; } = 960;
		/// <summary>
		/// Fixed at 960 by 640 and 160 dpi and settable by the host, whereas Unity reports the real
		/// display.
		/// </summary>
		public static int height { get; set; } = 640;
		public static float dpi { get { return 160f; } }
		public static int sleepTimeout { get; set; }
	}

	public static class Cursor { public static bool visible { get; set; } }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text ?? ""); } }
	}

	/// <summary>Text files ship in the Resources folder beside the program; other assets are blank placeholders.</summary>
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (File.Exists(file) && (type == typeof(Object) || type == typeof(TextAsset)))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			if (type == typeof(TextAsset)) return null;
			// A clip comes back for any path under audio/ even when no file exists, where Unity
			// gives null for a missing asset; its length is always 1.
			if (path.StartsWith("audio/") || type == typeof(AudioClip)) return new AudioClip { name = Path.GetFileName(path) };
			return null;
		}
	}

	public class AudioClip : Object { public float length { get; set; } = 1f; }

	public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		/// <summary>
		/// Plays nothing, leaves isPlaying unchanged and adds nothing to Heard, whereas Unity plays
		/// the clip.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volume) { }
		/// <summary>The clips played at a point, in order (what the player heard); each is printed.</summary>
		public static readonly System.Collections.Generic.List<AudioClip> Heard = new System.Collections.Generic.List<AudioClip>();
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { PlayClipAtPoint(c, position, 1f); }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume)
		{
			Heard.Add(c);
			if (c != null && volume > 0) Console.WriteLine("[Sound] " + c.name);
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		byte[] data = new byte[0];
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// The bytes are kept undecoded: width and height stay as constructed and EncodeToPNG hands
		/// back the same bytes, whereas Unity decodes the image, resizes the texture and re-encodes
		/// its pixels.
		/// </summary>
		public bool LoadImage(byte[] bytes) { data = bytes ?? new byte[0]; return true; }
		public byte[] EncodeToPNG() { return data; }
		public void Apply() { }
	}

	/// <summary>
	/// Never null here, whereas Unity returns null for a shader name it cannot find.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }

	public class Material : Object
	{
		public Material() { }
		public Material(Material m) { mainTexture = m.mainTexture; color = m.color; shader = m.shader; }
		public Material(Shader s) { shader = s; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
		/// <summary>
		/// The property name is ignored, so any name sets the main color.
		/// </summary>
		public void SetColor(string name, Color c) { color = c; }
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
		public void SetTextureOffset(string name, Vector2 v) { offsets[name] = v; }
	}

	public class Renderer : Component
	{
		Material mat;
		Material[] mats;
		public bool enabled { get; set; } = true;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; if (mats != null && mats.Length > 0) mats[0] = value; } }
		/// <summary>
		/// Here material and sharedMaterial are one object; Unity's material getter gives a
		/// per-renderer copy of the shared material.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		// A copy, as Unity gives: changing it changes nothing until it is assigned back.
		public Material[] materials { get { return mats != null ? (Material[])mats.Clone() : new[] { material }; } set { mats = (Material[])value.Clone(); mat = value.Length > 0 ? value[0] : null; } }
	}

	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Color color { get; set; } = Color.white; }
	public class ParticleSystem : Component
	{
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public bool isPlaying { get; private set; }
	}
	public class Animation : Behaviour
	{
		/// <summary>
		/// Nothing animates: Play always reports true and isPlaying is always false.
		/// </summary>
		public bool Play() { return true; }
		public bool Play(string name) { return true; }
		public void Stop() { }
		public bool isPlaying { get { return false; } }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); }
		}
	}

	/// <summary>
	/// Real HTTP, done when the request is made so that frames repeat exactly. Only this machine is
	/// reachable: any other host answers as an offline device does.
	/// </summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		byte[] body = new byte[0];
		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string text { get { return Encoding.UTF8.GetString(body); } }
		public byte[] bytes { get { return body; } }
		public Texture2D texture
		{
			get { Texture2D t = new Texture2D(2, 2); t.LoadImage(body); return t; }
		}

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				Uri uri = new Uri(url);
				if (!uri.IsLoopback) throw new HttpRequestException("Could not resolve host: " + uri.Host);
				HttpRequestMessage req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (form != null)
				{
					req.Content = new ByteArrayContent(form.data);
					req.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				HttpResponseMessage res = client.Send(req);
				body = res.Content.ReadAsByteArrayAsync().Result;
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			isDone = true;
		}
		public void Dispose() { }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw new InvalidOperationException("No Java off Android"); }
		public void Call(string method, params object[] args) { }
		public T Call<T>(string method, params object[] args) { return default(T); }
		public T CallStatic<T>(string method, params object[] args) { return default(T); }
		public T GetStatic<T>(string field) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

// Stand-in for the Unity engine (Unity 4 API), which does not run here: only the members that the
// game's scripts and the host call. Engine, at the end, is no Unity API: it is the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class Texture : Object
	{
	}

	public class GameObject : Object
	{
		private List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			// The name is copied once here, whereas in Unity a component's name always follows its
			// GameObject's.
			component.name = name;
			components.Add(component);
			Engine.scene.Add(component);
			// Awake and Start wait for the next Engine.Frame here, unlike Unity, where Awake runs
			// inside AddComponent on an active object.
			Engine.fresh.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T && component != null)
					return (T)component;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(c => ReferenceEquals(c.owner, this) && c.method == methodName);
		}

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Resume(new Engine.Routine { owner = this, routine = routine });
		}
	}

	public static class Time
	{
		/// <summary>
		/// Advances only by 1/60 s per Engine.Frame, whatever real time passes, unlike Unity's
		/// Time.time.
		/// </summary>
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		/// <summary>
		/// Never returns max, unlike Unity's float Random.Range, which includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		internal static string levelToLoad;

		public static string loadedLevelName { get; internal set; } = string.Empty;

		public static void LoadLevel(string name)
		{
			levelToLoad = name;
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "PersistentData")).FullName; }
		}

		public static string version
		{
			get { return Assembly.GetEntryAssembly().GetName().Version.ToString(); }
		}
	}

	/// <summary>
	/// Kept in a file in persistentDataPath, one "key TAB value" a line, so values last to the next run.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> prefs;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] pair = line.Split('\t', 2);
							prefs[pair[0]] = pair[1];
						}
					}
				}
				return prefs;
			}
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			// A key stored by SetString with non-numeric text throws FormatException here, while
			// Unity returns defaultValue.
			return int.Parse(GetString(key, defaultValue.ToString()));
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			// Rewrites the whole file on every set, while Unity keeps changes in memory until
			// PlayerPrefs.Save or quitting.
			Save();
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		private static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in prefs)
				lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	/// <summary>
	/// Fetches http(s) or file:// on a background task. LoadFromCacheOrDownload keeps a copy per url and
	/// version in persistentDataPath and serves it at once next time.
	/// </summary>
	public class WWW : IDisposable
	{
		private static HttpClient http = new HttpClient();
		private volatile bool done;
		private long received;
		private long length;
		private byte[] data;
		private string failure;
		private AssetBundle bundle;

		public WWW(string url) : this(url, null)
		{
		}

		private WWW(string url, string cacheFile)
		{
			if (cacheFile != null && File.Exists(cacheFile))
			{
				data = File.ReadAllBytes(cacheFile);
				done = true;
				return;
			}
			Task.Run(async () =>
			{
				try
				{
					Uri uri = new Uri(url);
					Stream stream;
					if (uri.IsFile)
					{
						stream = File.OpenRead(uri.LocalPath);
						length = stream.Length;
					}
					else
					{
						HttpResponseMessage response = await http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead);
						response.EnsureSuccessStatusCode();
						length = response.Content.Headers.ContentLength ?? 0;
						stream = await response.Content.ReadAsStreamAsync();
					}
					MemoryStream copy = new MemoryStream();
					byte[] buffer = new byte[8192];
					int count;
					using (stream)
					{
						while ((count = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
						{
							copy.Write(buffer, 0, count);
							received += count;
						}
					}
					data = copy.ToArray();
					if (cacheFile != null)
						File.WriteAllBytes(cacheFile, data);
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
				done = true;
			});
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string cache = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Cache")).FullName;
			return new WWW(url, Path.Combine(cache, Uri.EscapeDataString(url) + "." + version));
		}

		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1 : length > 0 ? (float)received / length : 0; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return data; } }

		public AssetBundle assetBundle
		{
			get
			{
				if ((object)bundle == null && data != null)
					bundle = new AssetBundle(data);
				return bundle;
			}
		}

		/// <summary>
		/// Does nothing here, while Unity's Dispose aborts a running request and frees its data.
		/// </summary>
		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Read from a zip: each entry is a Texture named after its file name without extension.
	/// </summary>
	public class AssetBundle : Object
	{
		private List<Object> objects = new List<Object>();

		internal AssetBundle(byte[] data)
		{
			// Data that is not a zip makes ZipArchive throw InvalidDataException here, where
			// Unity's assetBundle gives null.
			using (ZipArchive zip = new ZipArchive(new MemoryStream(data)))
			{
				foreach (ZipArchiveEntry entry in zip.Entries)
					objects.Add(new Texture { name = Path.GetFileNameWithoutExtension(entry.Name) });
			}
		}

		public Object Load(string name)
		{
			return objects.Find(o => o.name == name);
		}

		public Object[] LoadAll()
		{
			return objects.ToArray();
		}

		/// <summary>
		/// The argument is ignored and only the bundle is marked destroyed. Unity with true also
		/// destroys the objects loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			destroyed = true;
		}
	}

	/// <summary>
	/// The host's frame loop (not a Unity API). Frame() runs Awake then Start for the components added
	/// since the last frame, Update, due invokes and coroutines, then advances Time.time by 1/60 s. A
	/// level asked for with LoadLevel takes effect at the frame's end: every component is destroyed and
	/// sceneLoaded lets the host build that scene.
	/// </summary>
	public static class Engine
	{
		internal class Call
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
			public float repeat;
		}

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public float wakeAt;
			public int frame;
		}

		public static Action<string> sceneLoaded;
		internal static List<Component> scene = new List<Component>();
		internal static List<Component> fresh = new List<Component>();
		internal static List<Call> invokes = new List<Call>();
		private static List<Routine> routines = new List<Routine>();
		private static int frameCount;

		public static void Frame()
		{
			List<Component> started = fresh;
			fresh = new List<Component>();
			foreach (Component component in started)
				Send(component, "Awake");
			foreach (Component component in started)
			{
				IEnumerator routine = Send(component, "Start") as IEnumerator;
				if (routine != null)
					((MonoBehaviour)component).StartCoroutine(routine);
			}

			foreach (Component component in scene.ToArray())
			{
				if (!fresh.Contains(component))
					Send(component, "Update");
			}

			foreach (Call call in invokes.ToArray())
			{
				if (!invokes.Contains(call) || Time.time < call.at)
					continue;
				if (call.repeat > 0)
					call.at += call.repeat;
				else
					invokes.Remove(call);
				Send(call.owner, call.method);
			}

			foreach (Routine routine in routines.ToArray())
			{
				if (routines.Contains(routine) && frameCount > routine.frame && Time.time >= routine.wakeAt)
					Resume(routine);
			}

			Time.time += 1.0f / 60.0f;
			frameCount++;

			if (Application.levelToLoad != null)
			{
				foreach (Component component in scene)
					component.destroyed = component.gameObject.destroyed = true;
				scene.Clear();
				fresh.Clear();
				invokes.Clear();
				routines.Clear();
				Application.loadedLevelName = Application.levelToLoad;
				Application.levelToLoad = null;
				if (sceneLoaded != null)
					sceneLoaded(Application.loadedLevelName);
			}
		}

		/// <summary>
		/// Sends OnApplicationPause to every behaviour.
		/// </summary>
		public static void Pause(bool pause)
		{
			foreach (Component component in scene.ToArray())
				Send(component, "OnApplicationPause", pause);
		}

		// Runs a coroutine to its next yield: null waits for the next frame, WaitForSeconds for Time.time.
		internal static void Resume(Routine routine)
		{
			routines.Remove(routine);
			if (!routine.routine.MoveNext())
				return;
			WaitForSeconds wait = routine.routine.Current as WaitForSeconds;
			routine.wakeAt = wait == null ? 0 : Time.time + wait.seconds;
			routine.frame = frameCount;
			routines.Add(routine);
		}

		private static object Send(Component component, string method, params object[] args)
		{
			MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info == null || component.destroyed)
				return null;
			return info.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}

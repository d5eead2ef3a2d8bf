// Part of the stand-in for the Unity engine (UnityEngine.dll): Application (a desktop player), Time, Screen, Input,
// SystemInfo, Debug, PlayerPrefs, Caching, StackTraceUtility.
//
// Folders:
//   Application.dataPath            the checkout's 001_EasyMotion2D folder: the environment variable UNITY_DATA_PATH if
//                                   set, else found by walking up from AppContext.BaseDirectory (then from the current
//                                   directory) to a folder named 001_EasyMotion2D or holding one, else the one of the
//                                   checkout this file was built from.
//   Application.streamingAssetsPath dataPath + "/StreamingAssets"
//   persistentDataPath              ROOT + "/persistent", temporaryCachePath ROOT + "/cache", where ROOT is the
//                                   environment variable UNITY_PERSISTENT_ROOT if set, else ~/.easymotion2d-player (or
//                                   the temp folder when there is no home). PlayerPrefs live in
//                                   persistentDataPath + "/PlayerPrefs.json".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Application
	{
		static bool s_RunInBackground;
		static int s_TargetFrameRate = -1;

		/// <summary>
		/// The platform is fixed at WindowsPlayer whatever the host really runs on, while Unity
		/// reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		/// <summary>
		/// Always true in this stub, while in Unity this is false in the editor outside Play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }

		public static bool runInBackground
		{
			get { return s_RunInBackground; }
			set { s_RunInBackground = value; }
		}

		public static int targetFrameRate
		{
			get { return s_TargetFrameRate; }
			set { s_TargetFrameRate = value; }
		}

		public static string dataPath { get { return FindDataPath(); } }
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		public static string persistentDataPath { get { return MakeFolder("persistent"); } }
		public static string temporaryCachePath { get { return MakeFolder("cache"); } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				// Only eight languages are told apart here and every other culture gives English,
				// while Unity maps many more languages and gives Unknown for one it cannot map.
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ru": return SystemLanguage.Russian;
					case "uk": return SystemLanguage.Ukrainian;
					case "be": return SystemLanguage.Belarusian;
					case "pl": return SystemLanguage.Polish;
					case "de": return SystemLanguage.German;
					case "fr": return SystemLanguage.French;
					case "es": return SystemLanguage.Spanish;
					case "zh": return SystemLanguage.Chinese;
					default: return SystemLanguage.English;
				}
			}
		}

		/// <summary>Asks the player to quit: OnApplicationQuit goes to the scene's behaviours at the end of the
		/// frame (at once outside a frame), PlayerPrefs are saved, and Host.QuitRequested turns true.</summary>
		public static void Quit()
		{
			Engine.RequestQuit();
		}

		/// <summary>
		/// Only logs the address, while Unity opens it with the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>
		/// Only logs the call, showing each argument with ToString and a null argument as "null",
		/// while Unity's ExternalCall invokes a function of the hosting page in a web player.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")");
		}

		static string FindDataPath()
		{
			string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
			if (!string.IsNullOrEmpty(env))
				return Slashes(Path.GetFullPath(env));
			foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					if (d.Name == "001_EasyMotion2D")
						return Slashes(d.FullName);
					string inner = Path.Combine(d.FullName, "001_EasyMotion2D");
					if (Directory.Exists(inner))
						return Slashes(inner);
				}
			}
			// Last, the checkout this stand-in was built from (builds can go to a folder outside it).
			string built = Path.Combine(Path.GetDirectoryName(ThisFile()) ?? ".", "..", "..", "001_EasyMotion2D");
			if (Directory.Exists(built))
				return Slashes(Path.GetFullPath(built));
			return Slashes(Path.GetFullPath(AppContext.BaseDirectory));
		}

		static string ThisFile([System.Runtime.CompilerServices.CallerFilePath] string path = "")
		{
			return path;
		}

		static string MakeFolder(string name)
		{
			string root = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_ROOT");
			if (string.IsNullOrEmpty(root))
			{
				string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				root = string.IsNullOrEmpty(home) ? Path.Combine(Path.GetTempPath(), "easymotion2d-player") : Path.Combine(home, ".easymotion2d-player");
			}
			string path = Path.Combine(Path.GetFullPath(root), name);
			Directory.CreateDirectory(path);
			return Slashes(path);
		}

		static string Slashes(string path)
		{
			return path.Replace('\\', '/').TrimEnd('/');
		}
	}

	/// <summary>Game time, advanced by Host.RunFrame; realtimeSinceStartup is the host's clock (the sum of the
	/// frame times it gave).</summary>
	public sealed class Time
	{
		internal const float kFixedDeltaTime = 0.02f;
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static float s_Realtime;
		internal static int s_FrameCount;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float realtimeSinceStartup { get { return s_Realtime; } }
		public static int frameCount { get { return s_FrameCount; } }

		internal static void Advance(float seconds)
		{
			if (seconds < 0f)
				seconds = 0f;
			s_FrameCount++;
			s_Realtime += seconds;
			s_DeltaTime = seconds;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_Realtime = 0f;
			s_FrameCount = 0;
		}
	}

	/// <summary>A fixed screen (800x480 unless the host sets another size).</summary>
	public sealed class Screen
	{
		internal static int s_Width = 800;
		internal static int s_Height = 480;
		static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;
		static int s_SleepTimeout = -2;
		static bool s_LandscapeLeft = true;
		static bool s_LandscapeRight = true;
		static bool s_Portrait = true;
		static bool s_PortraitUpsideDown = true;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }

		public static ScreenOrientation orientation
		{
			get { return s_Orientation; }
			set { s_Orientation = value; }
		}

		public static int sleepTimeout
		{
			get { return s_SleepTimeout; }
			set { s_SleepTimeout = value; }
		}

		public static bool autorotateToLandscapeLeft { get { return s_LandscapeLeft; } set { s_LandscapeLeft = value; } }
		public static bool autorotateToLandscapeRight { get { return s_LandscapeRight; } set { s_LandscapeRight = value; } }
		public static bool autorotateToPortrait { get { return s_Portrait; } set { s_Portrait = value; } }
		public static bool autorotateToPortraitUpsideDown { get { return s_PortraitUpsideDown; } set { s_PortraitUpsideDown = value; } }

		internal static void Reset()
		{
			s_Width = 800;
			s_Height = 480;
			s_Orientation = ScreenOrientation.LandscapeLeft;
			s_SleepTimeout = -2;
			s_LandscapeLeft = s_LandscapeRight = s_Portrait = s_PortraitUpsideDown = true;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>Input as the host feeds it (Host.KeyDown/KeyUp, SetMousePosition); a key's "up" lasts one
	/// frame.</summary>
	public sealed class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		internal static Vector3 s_MousePosition;
		internal static bool s_MouseDown;
		internal static Vector3 s_Acceleration = new Vector3(0f, 0f, -1f);
		internal static DeviceOrientation s_DeviceOrientation = DeviceOrientation.LandscapeLeft;
		static bool s_MultiTouchEnabled = true;

		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static Vector3 acceleration { get { return s_Acceleration; } }
		public static DeviceOrientation deviceOrientation { get { return s_DeviceOrientation; } }

		public static bool multiTouchEnabled
		{
			get { return s_MultiTouchEnabled; }
			set { s_MultiTouchEnabled = value; }
		}

		/// <summary>No axes are set up: 0.</summary>
		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				s_Held.Add(key);
			}
			else
			{
				s_Held.Remove(key);
				s_Up.Add(key);
			}
		}

		internal static void EndFrame()
		{
			s_Up.Clear();
			s_MouseDown = false;
		}

		internal static void Reset()
		{
			s_Held.Clear();
			EndFrame();
			s_MousePosition = Vector3.zero;
			s_Acceleration = new Vector3(0f, 0f, -1f);
			s_DeviceOrientation = DeviceOrientation.LandscapeLeft;
			s_MultiTouchEnabled = true;
		}
	}

	public sealed class SystemInfo
	{
		internal const string kDeviceIdKey = "UnityEngine.SystemInfo.deviceUniqueIdentifier";
		static string s_DeviceId;

		/// <summary>A device id made once and kept in PlayerPrefs (made again into them if they were cleared).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string stored = PlayerPrefs.GetString(kDeviceIdKey, string.Empty);
				if (stored.Length > 0)
				{
					s_DeviceId = stored;
					return stored;
				}
				if (s_DeviceId == null)
					s_DeviceId = (Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N")).Substring(0, 40);
				PlayerPrefs.SetString(kDeviceIdKey, s_DeviceId);
				PlayerPrefs.Save();
				return s_DeviceId;
			}
		}

		internal static void Reset()
		{
			s_DeviceId = null;
		}

		public static string deviceModel { get { return "PC"; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		/// <summary>
		/// Reports the memory the .NET garbage collector may use, in megabytes, which can differ
		/// from the physical memory Unity reports.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		/// <summary>
		/// These graphics properties describe no device (zeros, false, "Null Device"), as Unity
		/// does only when run without graphics; otherwise Unity reports the real graphics hardware.
		/// </summary>
		public static int graphicsMemorySize { get { return 0; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return string.Empty; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsImageEffects { get { return false; } }
		public static bool supportsVertexPrograms { get { return false; } }
	}

	/// <summary>Log lines go to standard error; errors and exceptions are also kept for Host.Errors.</summary>
	public sealed class Debug
	{
		static readonly object s_Lock = new object();
		internal static readonly List<string> s_Errors = new List<string>();

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Keep(message == null ? "Null" : message.ToString());
			Write("Error: ", message);
		}

		public static void LogException(Exception exception)
		{
			Keep(exception == null ? "Null" : exception.GetType().FullName + ": " + exception.Message);
			Write("Exception: ", exception);
		}

		/// <summary>Keeps the last 1000 errors for Host.Errors.</summary>
		static void Keep(string error)
		{
			lock (s_Errors)
			{
				if (s_Errors.Count >= 1000)
					s_Errors.RemoveAt(0);
				s_Errors.Add(error);
			}
		}

		/// <summary>
		/// Empty body: nothing is drawn, while Unity draws the line in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		static void Write(string level, object message)
		{
			lock (s_Lock)
				Console.Error.WriteLine(level + (message == null ? "Null" : message.ToString()));
		}
	}

	public sealed class StackTraceUtility
	{
		public static string ExtractStackTrace()
		{
			return new System.Diagnostics.StackTrace(1, true).ToString();
		}
	}

	/// <summary>There is no download cache: cleaning it succeeds.</summary>
	public sealed class Caching
	{
		static int s_ExpirationDelay = 150 * 24 * 3600;

		public static int expirationDelay
		{
			get { return s_ExpirationDelay; }
			set { s_ExpirationDelay = value; }
		}

		public static bool CleanCache()
		{
			return true;
		}
	}

	/// <summary>Player preferences kept in persistentDataPath/PlayerPrefs.json: loaded on first use, written by
	/// Save (and on quit).</summary>
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_File;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
					Load();
				return s_Values;
			}
		}

		static void Load()
		{
			s_Values = new Dictionary<string, object>();
			s_File = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			if (!File.Exists(s_File))
				return;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(s_File, Encoding.UTF8)))
				{
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						string type = p.Value.GetProperty("type").GetString();
						JsonElement v = p.Value.GetProperty("value");
						if (type == "int")
							s_Values[p.Name] = v.GetInt32();
						else if (type == "float")
							s_Values[p.Name] = (float)v.GetDouble();
						else
							s_Values[p.Name] = v.GetString();
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: cannot read " + s_File + ": " + e.Message);
			}
		}

		internal static void Reset()
		{
			s_Values = null;
			s_File = null;
		}

		public static void Save()
		{
			if (s_Values == null)
				return;
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
				{
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> pair in s_Values)
					{
						w.WriteStartObject(pair.Key);
						if (pair.Value is int i)
						{
							w.WriteString("type", "int");
							w.WriteNumber("value", i);
						}
						else if (pair.Value is float f)
						{
							w.WriteString("type", "float");
							w.WriteNumber("value", (double)f);
						}
						else
						{
							w.WriteString("type", "string");
							w.WriteString("value", (string)pair.Value);
						}
						w.WriteEndObject();
					}
					w.WriteEndObject();
				}
				Directory.CreateDirectory(Path.GetDirectoryName(s_File));
				File.WriteAllBytes(s_File, ms.ToArray());
			}
		}

		public static bool HasKey(string key)
		{
			return key != null && Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (key != null)
				Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return key != null && Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return key != null && Values.TryGetValue(key, out object v) && v is float f ? f : 0f;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			return key != null && Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}
	}
}

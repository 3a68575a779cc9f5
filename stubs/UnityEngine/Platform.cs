// Stand-in for Unity's platform services: Time, Application, Debug, Screen, SystemInfo, Input and
// Resources (a registry of the assets that the host builds).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float frameDelta;

		internal static double preciseTime;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		/// <summary>Scaled frame time; inside FixedUpdate it reads the fixed step.</summary>
		public static float deltaTime
		{
			get { return EngineLoop.inFixedStep ? fixedDeltaTime : frameDelta; }
		}

		public static float time { get { return (float)preciseTime; } }

		public static float timeSinceLevelLoad { get { return (float)preciseTime; } }

		internal static void Reset()
		{
			preciseTime = 0;
			frameDelta = 0f;
			timeScale = 1f;
		}

		internal static void BeginFrame(double unscaled)
		{
			frameDelta = (float)(unscaled * timeScale);
			preciseTime += unscaled * timeScale;
		}
	}

	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, LinuxPlayer = 13 }

	public static class Application
	{
		public static int targetFrameRate = -1;

		/// <summary>This machine is no Apple device; a test may set another platform.</summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		/// <summary>A folder in the user's data folder, or the one that UNITY_PERSISTENT_DATA_PATH names.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "arena-game");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public static class Debug
	{
#if DEBUG
		public static bool isDebugBuild { get { return true; } }
#else
		public static bool isDebugBuild { get { return false; } }
#endif

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class SystemInfo
	{
		public static string deviceModel = "PC";
	}

	public enum KeyCode { G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, O = 111, P = 112, T = 116, U = 117, Y = 121 }

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			return axes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		/// <summary>The key counts as pressed during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			down.Add(key);
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			down.Clear();
			axes.Clear();
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Registers what Load hands out for a path, as the project's Resources folder would hold it.</summary>
		public static void Add(string path, Object asset)
		{
			assets[path] = asset;
		}

		public static Object Load(string path)
		{
			return assets.TryGetValue(path, out Object asset) ? asset : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}
	}
}

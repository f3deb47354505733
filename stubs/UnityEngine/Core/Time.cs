// Stand-in for UnityEngine's Time (fixed 1/30 s frames), Input (fed by Host), Screen and SystemInfo (a plain portrait phone).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal const double Step = 1.0 / 30.0;
		internal static double now, unscaled, levelLoad;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return (float)(Step * timeScale); } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = (float)Step;
		public static float timeSinceLevelLoad { get { return (float)(now - levelLoad); } }
		public static float realtimeSinceStartup { get { return (float)unscaled; } }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		static bool touching;
		static Touch touch;
		static Vector2 last;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Touch[] touches { get { return touching ? new[] { touch } : new Touch[0]; } }
		public static int touchCount { get { return touching ? 1 : 0; } }
		public static Vector3 mousePosition { get { return new Vector3(last.x, last.y, 0f); } }
		public static Vector3 acceleration { get; internal set; } = new Vector3(0f, 0f, -1f);

		public static bool GetKeyUp(KeyCode key) { return keys.Contains(key); }

		static bool Down { get { return touching && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled; } }
		public static bool GetMouseButton(int button) { return button == 0 && Down; }

		internal static void Set(Vector2 pos, TouchPhase phase)
		{
			// Touch.deltaTime is never set here, so it stays 0, while Unity reports the seconds
			// since the touch last changed; at most one touch exists at a time.
			Touch t = new Touch();
			t.position = pos;
			t.deltaPosition = touching ? pos - last : Vector2.zero;
			t.phase = phase;
			touch = t;
			touching = true;
			last = pos;
		}

		internal static void Clear() { touching = false; }

		internal static void Key(KeyCode key) { keys.Add(key); }

		// After each frame: keys are released, an ended touch is lifted, a held one is stationary until moved again.
		internal static void EndFrame()
		{
			keys.Clear();
			if (touching && !Down)
				touching = false;
			else if (touching)
			{
				touch.phase = TouchPhase.Stationary;
				touch.deltaPosition = Vector2.zero;
			}
		}

		internal static void Reset()
		{
			keys.Clear();
			touching = false;
			last = Vector2.zero;
			acceleration = new Vector3(0f, 0f, -1f);
		}
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
		public static float dpi { get { return 320f; } }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public enum NPOTSupport { None, Restricted, Full }

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn Phone"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19 (KOT49H)"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int processorCount { get { return 4; } }
		public static string processorType { get { return "ARMv7 VFPv3 NEON"; } }
		public static string graphicsDeviceName { get { return "StandIn GPU"; } }
		public static string graphicsDeviceVendor { get { return "StandIn"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0"; } }
		public static int graphicsMemorySize { get { return 256; } }
		public static int maxTextureSize { get { return 4096; } }
		public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		public static bool supportsVibration { get { return true; } }

		// Stable per data folder: a GUID kept in a file there.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Host.DataPath, "device-id");
				if (!File.Exists(file))
					File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file).Trim();
			}
		}
	}
}

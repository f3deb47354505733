// Stand-in for the Unity player loop: the host program (Player/) and tests drive frames, scenes and input through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public double at;
			public float rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Animation> animations = new List<Animation>();
		internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static int phase; // 0 between frames, 1 in a frame, 2 at its end (WaitForEndOfFrame)
		static readonly List<Tuple<string, bool, AsyncOperation>> loads = new List<Tuple<string, bool, AsyncOperation>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
		static readonly object sync = new object();
		static GameObject pressed;
		static string dataPath;

		public static string DataPath
		{
			get { return dataPath ?? (DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data")); }
			set { dataPath = Path.GetFullPath(value); Directory.CreateDirectory(dataPath); }
		}

		public static List<string> ResourceRoots { get; set; } = new List<string>();
		public static TextWriter Log { get; set; } = Console.Error;
		internal static Application.LogCallback LogCallback;
		public static bool QuitRequested { get; internal set; }
		public static bool DevelopmentBuild { get; set; }
		internal static readonly List<string> guiButtons = new List<string>();
		internal static string guiTap;

		// The immediate-mode GUI's buttons of the last frame, and a tap on one of them (false when none shows that text).
		public static IList<string> GuiButtons { get { return guiButtons.AsReadOnly(); } }

		public static bool TapGui(string text)
		{
			if (!guiButtons.Contains(text))
				return false;
			guiTap = text;
			return true;
		}

		public static void RegisterScene(string name, Action setup) { scenes[name] = setup; }

		public static void LoadScene(string name) { Load(name, false); }

		static void Load(string name, bool additive)
		{
			Action setup;
			if (!scenes.TryGetValue(name, out setup))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parentT == null && !g.keep && !g.IsAsset)
						g.Kill();
				Time.levelLoad = Time.now;
			}
			setup();
		}

		// Application.LoadLevel*: the level is loaded at the start of the next frame.
		internal static AsyncOperation Queue(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation { isDone = false };
			loads.Add(Tuple.Create(name, additive, op));
			return op;
		}

		public static void Frame()
		{
			phase = 1;
			Time.frameCount++;
			Time.now += Time.Step * Time.timeScale;
			Time.unscaled += Time.Step;
			foreach (Tuple<string, bool, AsyncOperation> l in loads.ToArray())
			{
				loads.Remove(l);
				Load(l.Item1, l.Item2);
				l.Item3.isDone = true;
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.started)
				{
					mb.started = true;
					IEnumerator routine = Call(mb, "Start") as IEnumerator;
					if (routine != null)
						mb.StartCoroutine(routine);
				}
			Pass("FixedUpdate");
			Physics.SendTriggers();
			Pass("Update");
			if (pressed)
				pressed.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed)
					invokes.Remove(i);
				else if (Time.now >= i.at - 1e-6 && invokes.Contains(i))
				{
					if (i.rate > 0f)
						i.at += i.rate;
					else
						invokes.Remove(i);
					if (!Send(i.owner, i.name, null, 0))
						Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				}
			}
			foreach (Coroutine c in coroutines.ToArray())
				if (c.CanResume(false))
					c.Step();
			foreach (Animation a in animations.ToArray())
				if (!a.Tick())
					animations.Remove(a);
			Pass("LateUpdate");
			guiButtons.Clear();
			Pass("OnGUI");
			guiTap = null;
			phase = 2;
			foreach (Coroutine c in coroutines.ToArray())
				if (c.CanResume(true))
					c.Step();
			phase = 1;
			List<KeyValuePair<Object, double>> due = destroys.Where(d => d.Value <= Time.now + 1e-6).ToList();
			destroys.RemoveAll(d => d.Value <= Time.now + 1e-6);
			foreach (KeyValuePair<Object, double> d in due)
				Object.Kill(d.Key);
			Input.EndFrame();
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(mb => mb.destroyed);
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
			phase = 0;
		}

		static void Pass(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && mb.started)
					Call(mb, message);
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
				Frame();
			return done();
		}

		// Input: a finger on an object (at its point on the screen, as on its collider), a drag, a key (Escape is Android's back button).
		public static void Tap(GameObject go)
		{
			Press(go);
			Release(go);
		}

		public static void Press(GameObject go)
		{
			Input.Set(ScreenPoint(go), TouchPhase.Began);
			pressed = go;
			go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		}

		public static void Release(GameObject go)
		{
			Input.Set(ScreenPoint(go), TouchPhase.Ended);
			GameObject from = pressed ?? go;
			pressed = null;
			from.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			if (from == go)
				go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		}

		// What a finger at a screen point is on, as Unity picks it: the enabled cameras from the highest depth down, each whose view
		// holds the point casting a ray through the layers it draws; the nearest hit that takes the touch wins (the others let the
		// finger through), and a camera that clears the screen behind it (skybox or solid colour) hides those below.
		public static GameObject ObjectAt(Vector2 point, Func<GameObject, bool> takes)
		{
			foreach (Camera cam in Cameras())
			{
				if (!cam.pixelRect.Contains(point))
					continue;
				RaycastHit hit = Physics.RaycastAll(cam.ScreenPointToRay(point), cam.farClipPlane - cam.nearClipPlane, cam.cullingMask & Physics.DefaultRaycastLayers)
					.FirstOrDefault(h => takes(h.collider.gameObject));
				if (hit.collider != null)
					return hit.collider.gameObject;
				if (cam.clearFlags == CameraClearFlags.Skybox || cam.clearFlags == CameraClearFlags.SolidColor)
					return null;
			}
			return null;
		}

		// The centre of an object on the screen.
		public static Vector2 ScreenPoint(GameObject go) { return ScreenPoints(go).First(); }

		// Where a finger can touch an object on the screen: the centre of its collider (else its position), then points across the
		// collider's box; through the front-most camera that draws its layer and sees it.
		public static IEnumerable<Vector2> ScreenPoints(GameObject go)
		{
			Collider c = go.GetComponent<Collider>();
			Bounds b = c != null ? c.bounds : new Bounds(go.transform.position, Vector3.zero);
			Camera cam = Cameras().FirstOrDefault(k => (k.cullingMask & 1 << go.layer) != 0 && k.pixelRect.Contains(k.WorldToScreenPoint(b.center)));
			if (cam == null)
			{
				yield return new Vector2(Screen.width / 2f, Screen.height / 2f);
				yield break;
			}
			yield return cam.WorldToScreenPoint(b.center);
			for (int i = 0; i < 25; i++)
				yield return cam.WorldToScreenPoint(b.min + Vector3.Scale(b.size, new Vector3(i % 5 * 0.2f + 0.1f, i / 5 * 0.2f + 0.1f, 0.5f)));
		}

		static IEnumerable<Camera> Cameras()
		{
			return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).OrderByDescending(c => c.depth);
		}

		public static void SetTouch(Vector2 pos, TouchPhase phase) { Input.Set(pos, phase); }
		public static void ClearTouch() { Input.Clear(); }
		public static void PressKey(KeyCode k) { Input.Key(k); }

		public static void SendPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void SendQuit() { Broadcast("OnApplicationQuit", null); }

		static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy)
					Send(mb, message, arg, 1);
		}

		public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed && !g.IsAsset).ToList(); }

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parentT == null)
					g.Kill();
			foreach (GameObject g in objects)
				g.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			animations.Clear();
			destroys.Clear();
			loads.Clear();
			scenes.Clear();
			Time.now = Time.unscaled = Time.levelLoad = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.Reset();
			pressed = null;
			Physics.touching.Clear();
			guiButtons.Clear();
			guiTap = null;
			QuitRequested = false;
			LogCallback = null;
			phase = 0;
		}

		internal static void Write(LogType type, object message, string stack)
		{
			string text = message == null ? "Null" : message.ToString();
			string line = (type == LogType.Log ? "" : type + ": ") + text;
			if (stack.Length > 0)
				line += " " + stack.Split('\n')[0].Trim();
			lock (sync)
				Log.WriteLine(line);
			// As in Unity, a line logged by the log callback itself is not handed to it again.
			Application.LogCallback callback = LogCallback;
			if (callback != null && !inLogCallback)
			{
				inLogCallback = true;
				try { callback(text, stack, type); }
				finally { inLogCallback = false; }
			}
		}

		[ThreadStatic] static bool inLogCallback;

		// The MonoBehaviour life cycle: Awake once its object is first active, OnEnable/OnDisable as it goes live or not.
		internal static void Refresh(GameObject g)
		{
			if (!g.destroyed)
				foreach (MonoBehaviour mb in g.Tree(true).SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList())
					Refresh(mb);
		}

		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.dying)
				return;
			GameObject g = mb.go;
			bool active = g.activeInHierarchy && !g.IsAsset;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				active = !mb.destroyed && g.activeInHierarchy;
			}
			bool on = active && mb.enabled;
			if (on && !mb.live)
			{
				mb.live = true;
				Call(mb, "OnEnable");
			}
			else if (!on && mb.live)
			{
				mb.live = false;
				Call(mb, "OnDisable");
			}
			if (!active)
				mb.StopAllCoroutines();
		}

		internal static void Teardown(MonoBehaviour mb, bool disable, bool destroy)
		{
			if (disable && mb.live)
			{
				mb.live = false;
				Call(mb, "OnDisable");
			}
			if (destroy)
			{
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.awoken)
					Call(mb, "OnDestroy");
			}
		}

		// Messages by name, at any access level, the most derived declaration first; with up to maxArgs parameters.
		internal static MethodInfo Method(Type type, string name, int maxArgs)
		{
			Tuple<Type, string, int> key = Tuple.Create(type, name, maxArgs);
			MethodInfo m;
			if (methods.TryGetValue(key, out m))
				return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= maxArgs)
					.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			return methods[key] = m;
		}

		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method(mb.GetType(), name, 0);
			return m == null ? null : Invoke(mb, m, null);
		}

		internal static bool Send(MonoBehaviour mb, string name, object arg, int maxArgs)
		{
			MethodInfo m = Method(mb.GetType(), name, maxArgs);
			if (m != null)
				Invoke(mb, m, arg);
			return m != null;
		}

		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
	}
}

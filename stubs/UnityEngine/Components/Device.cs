// Stand-in for UnityEngine's device-side APIs (GUI, TouchScreenKeyboard, Social, AndroidJNI, AndroidJavaClass/Object): GUI buttons the host taps by their text, no game service, no Java VM.
using System;

namespace UnityEngine
{
	public static class GUI
	{
		// Immediate-mode GUI: each OnGUI pass lists the buttons it draws (the host's eyes); the one the host's finger
		// tapped answers true once, in the next pass.
		public static bool Button(Rect position, string text)
		{
			Host.guiButtons.Add(text);
			if (Host.guiTap != text)
				return false;
			Host.guiTap = null;
			return true;
		}
	}

	public class TouchScreenKeyboard
	{
		// The keyboard opened last: the host types into it with Submit.
		public static TouchScreenKeyboard current { get; private set; }

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false)
		{
			return current = new TouchScreenKeyboard { text = text, active = true };
		}

		// The player typed this and pressed Done.
		public void Submit(string typed)
		{
			text = typed;
			done = true;
			active = false;
		}
	}

	public static class Social
	{
		public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI: no game service here"); }
		public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI: no game service here"); }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread()
		{
			Debug.Log("AndroidJNI.AttachCurrentThread: no Java VM");
			return 0;
		}
	}

	// Every call logs one line and returns default(T), or an empty Java object where a Java object is asked for.
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		T Nothing<T>(string what, string member)
		{
			Debug.Log("AndroidJavaObject " + className + "." + member + " (" + what + "): no Java VM");
			// A Java object asked for is an empty one of its own, so call chains go on and end in a default value.
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
		}

		public void Call(string methodName, params object[] args) { Nothing<object>("Call", methodName); }
		public T Call<T>(string methodName, params object[] args) { return Nothing<T>("Call", methodName); }
		public void CallStatic(string methodName, params object[] args) { Nothing<object>("CallStatic", methodName); }
		public T CallStatic<T>(string methodName, params object[] args) { return Nothing<T>("CallStatic", methodName); }
		public T Get<T>(string fieldName) { return Nothing<T>("Get", fieldName); }
		public T GetStatic<T>(string fieldName) { return Nothing<T>("GetStatic", fieldName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

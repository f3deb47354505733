using System.Collections;
using UnityEngine;

// Runs coroutines for code that has no MonoBehaviour of its own (skills, statics); lives across scenes.
public class CoroutineControl : MonoBehaviour
{
	static CoroutineControl _instance;

	public static CoroutineControl instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("CoroutineControl");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<CoroutineControl>();
			}
			return _instance;
		}
	}

	// Puts Time.timeScale back to normal after returnTime real seconds of slow motion.
	public static IEnumerator TimeScale(float returnTime)
	{
		return Lib.TimeScale(returnTime, 1f);
	}
}

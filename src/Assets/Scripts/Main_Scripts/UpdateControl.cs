using UnityEngine;

// Calls myEvent once a frame; the object that does it is made when the first handler is added.
public class UpdateControl : MonoBehaviour
{
	static UpdateControl runner;
	static VoidDelegate _myEvent;

	public static VoidDelegate myEvent
	{
		get { return _myEvent; }
		set
		{
			if (runner == null)
			{
				GameObject go = new GameObject("UpdateControl");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<UpdateControl>();
			}
			_myEvent = value;
		}
	}

	void Update()
	{
		if (_myEvent != null) _myEvent();
	}
}

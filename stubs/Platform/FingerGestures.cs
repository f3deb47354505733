// Stand-in for the FingerGestures input library's singleton component: `instance` is the one in the scene, if any.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public static FingerGestures instance { get; private set; }

	void Awake()
	{
		instance = this;
	}
}

using UnityEngine;

/// <summary>
/// 스테이터스를 1개 가지고 있는 MonoBehavior
/// </summary>
public class StatusMono : MonoBehaviour {
	/// <summary>
	/// Attaches one Status to a GameObject as a component.
	/// </summary>
	public Status status;
}

// Stand-in for UnityEngine's small value types: Keyframe (curve key), LayerMask (built-in layer names), Touch (one finger).
namespace UnityEngine;

public struct Keyframe
{
	public float time, value, inTangent, outTangent;

	public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
	public Keyframe(float time, float value, float inTangent, float outTangent)
	{
		this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
	}
}

public struct LayerMask
{
	static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

	public int value { get; set; }

	public static implicit operator int(LayerMask m) => m.value;
	public static implicit operator LayerMask(int v) => new LayerMask { value = v };

	/// <summary>
	/// Only these built-in names are known, so any user-defined layer name gives -1, where Unity
	/// returns its index.
	/// </summary>
	public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : System.Array.IndexOf(names, name);
}

public struct Touch
{
	public Vector2 position { get; set; }
	public Vector2 deltaPosition { get; set; }
	public float deltaTime { get; set; }
	public TouchPhase phase { get; set; }
}

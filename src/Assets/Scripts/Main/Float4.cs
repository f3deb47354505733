// Four floats: a rectangle (x, y, width, height) of texture coordinates or of the screen.
public class Float4
{
	public float x;

	public float y;

	public float z;

	public float w;

	public Float4(float x, float y, float z, float w)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	// The four UVs of a quad over this rect, in the order of MathLib.FindUV.
	public static implicit operator UnityEngine.Vector2[](Float4 rect)
	{
		return rect == null ? null : MathLib.FindUV(rect);
	}
}

using UnityEngine;

// Turns the texture of a masked material round its centre (the shader reads the "_Rotation" matrix), e.g. the glow that marks a skill ready to use.
public class RotateMaskedShader : MonoBehaviour
{
	const float degreesPerSecond = 90f;

	private Material _mat;
	private float _angle;

	public void Init(Material mat)
	{
		_mat = mat;
		_angle = 0;
		Apply();
	}

	void Update()
	{
		_angle = Mathf.Repeat(_angle + degreesPerSecond * Time.deltaTime, 360f);
		Apply();
	}

	private void Apply()
	{
		Vector3 centre = new Vector3(0.5f, 0.5f, 0);
		_mat.SetMatrix("_Rotation", Matrix4x4.TRS(centre, Quaternion.Euler(0, 0, _angle), Vector3.one) * Matrix4x4.TRS(-centre, Quaternion.identity, Vector3.one));
	}
}

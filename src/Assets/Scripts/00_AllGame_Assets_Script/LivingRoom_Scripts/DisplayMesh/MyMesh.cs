using UnityEngine;

	// One piece of a DisplayMeshes: a copy of a mesh placed in the world by its own position and rotation.
	// vertices are the world points of the mesh for the position and rotation as of the last SetTransform.
	public class MyMesh
	{
		public Vector3 position;
		public Vector3 eulerAngles;
		
		public Vector3[] vertices;
		public int[] triangles;
		public Vector2[] uv;
		public Color[] colors;
		
		private Vector3[] _localVertices;
		private Vector3 _scale;
		
		public void Init(Mesh mesh, Transform t)
		{
			_localVertices = mesh.vertices;
			_scale = t.lossyScale;
			triangles = mesh.triangles;
			uv = mesh.uv.Length == _localVertices.Length ? mesh.uv : new Vector2[_localVertices.Length];
			colors = mesh.colors;
			if (colors.Length != _localVertices.Length)
			{
				colors = new Color[_localVertices.Length];
				for (int i = 0; i < colors.Length; i++)
				{
					colors[i] = Color.white;
				}
			}
			vertices = new Vector3[_localVertices.Length];
			position = t.position;
			eulerAngles = t.eulerAngles;
			SetTransform();
		}
		
		public void SetTransform()
		{
			Quaternion rotation = Quaternion.Euler(eulerAngles);
			for (int i = 0; i < _localVertices.Length; i++)
			{
				vertices[i] = position + rotation * Vector3.Scale(_scale, _localVertices[i]);
			}
		}
	}

// Stand-in for UnityEngine's Camera: keeps its settings and maps world, viewport and screen points (orthographic or perspective) over Screen's size.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		// The first enabled camera tagged MainCamera, else the first enabled camera (FindObjectsOfType gives only active objects).
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled)
					{
						if (c.tag == "MainCamera")
							return c;
						if (first == null)
							first = c;
					}
				// Unlike Unity, where Camera.main is null when no enabled camera carries the
				// MainCamera tag, this stub returns an untagged camera here.
				return first;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { return pixelRect.width / pixelRect.height; } }

		// Half the view's width and height at distance z in front of the camera.
		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			Vector2 h = Half(l.z);
			return new Vector3(l.x / h.x * 0.5f + 0.5f, l.y / h.y * 0.5f + 0.5f, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = Half(v.z);
			return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * h.x, (v.y - 0.5f) * 2f * h.y, v.z));
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect p = pixelRect;
			return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

		// World to camera space (camera looks down its -z, as in OpenGL) and the OpenGL-style projection.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.identity;
				Vector3 o = transform.InverseTransformPoint(Vector3.zero);
				Vector3[] axes = { transform.InverseTransformPoint(Vector3.right) - o, transform.InverseTransformPoint(Vector3.up) - o, transform.InverseTransformPoint(Vector3.forward) - o, o };
				for (int c = 0; c < 4; c++)
				{
					m[0, c] = axes[c].x;
					m[1, c] = axes[c].y;
					m[2, c] = -axes[c].z;
				}
				return m;
			}
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				float n = nearClipPlane, f = farClipPlane;
				Vector2 h = Half(1f);
				Matrix4x4 m = Matrix4x4.zero;
				m.m00 = 1f / h.x;
				m.m11 = 1f / h.y;
				m.m22 = orthographic ? -2f / (f - n) : -(f + n) / (f - n);
				m.m23 = orthographic ? -(f + n) / (f - n) : -2f * f * n / (f - n);
				m.m32 = orthographic ? 0f : -1f;
				m.m33 = orthographic ? 1f : 0f;
				return m;
			}
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane)) - near);
		}
	}

	public static partial class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera) { return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix); }
	}
}

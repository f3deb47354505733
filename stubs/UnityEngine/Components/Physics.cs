// Stand-in for UnityEngine's colliders and Physics raycasts: ray against each active collider's box (a BoxCollider's, or a MeshCollider's mesh bounds).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }

		public Bounds bounds { get { Bounds b = LocalBox(); return Spaces.WorldBox(transform, b.center, b.size); } }

		// Distance along the ray to this collider's box, by slabs in the collider's local space.
		internal bool Hit(Ray ray, out float distance)
		{
			Vector3 dir = ray.direction.normalized, scale = transform.lossyScale;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 e = transform.InverseTransformPoint(ray.origin + dir) - o;
			Bounds b = LocalBox();
			Vector3 min = b.center - b.size * 0.5f, max = b.center + b.size * 0.5f;
			float near = 0f, far = float.PositiveInfinity;
			bool hit = scale.x != 0f && scale.y != 0f && scale.z != 0f && Slab(o.x, e.x, min.x, max.x, ref near, ref far) && Slab(o.y, e.y, min.y, max.y, ref near, ref far)
				&& Slab(o.z, e.z, min.z, max.z, ref near, ref far);
			distance = near;
			return hit;
		}

		static bool Slab(float o, float e, float min, float max, ref float near, ref float far)
		{
			if (Mathf.Abs(e) < 1e-9f)
				return o >= min && o <= max;
			float a = (min - o) / e, b = (max - o) / e;
			near = Mathf.Max(near, Mathf.Min(a, b));
			far = Mathf.Min(far, Mathf.Max(a, b));
			return near <= far;
		}
	}

	public class BoxCollider : Collider
	{
		bool fitted;
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds LocalBox() { return new Bounds(center, size); }

		// As in Unity: a box added to an object with a mesh fits the mesh (a copy made by Instantiate keeps its box).
		protected internal override void OnAttached()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			if (!fitted && f != null && f.sharedMesh != null)
			{
				center = f.sharedMesh.bounds.center;
				size = f.sharedMesh.bounds.size;
			}
			fitted = true;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		internal override Bounds LocalBox() { return sharedMesh != null ? sharedMesh.bounds : base.LocalBox(); }

		protected internal override void OnAttached()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			if (f != null && sharedMesh == null)
				sharedMesh = f.sharedMesh;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		// Every enabled collider on an active object of the mask's layers that the ray meets, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				float d;
				if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Hit(ray, out d) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction.normalized * d });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}

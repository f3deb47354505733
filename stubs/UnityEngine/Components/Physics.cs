// Stand-in for UnityEngine's colliders, rigidbodies and Physics: raycasts against each active collider's box (a BoxCollider's)
// or mesh triangles (a MeshCollider's), and the trigger messages as colliders' boxes start and stop overlapping.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool trigger;
		public bool enabled { get; set; } = true;
		public bool isTrigger { get { return trigger; } set { trigger = value; Physics.Track(this); } }

		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }

		protected internal override void OnAttached() { Physics.Track(this); }

		public Bounds bounds { get { Bounds b = LocalBox(); return Spaces.WorldBox(transform, b.center, b.size); } }

		// Distance along the ray to this collider's box, by slabs in the collider's local space.
		internal virtual bool Hit(Ray ray, out float distance)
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
			base.OnAttached();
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

		// As in Unity, the ray meets the mesh's triangles (their front faces, clockwise as seen), not its box: a hole in the mesh lets it through.
		internal override bool Hit(Ray ray, out float distance)
		{
			distance = float.PositiveInfinity;
			Vector3[] v = sharedMesh != null ? sharedMesh.vertices : new Vector3[0];
			int[] t = sharedMesh != null ? sharedMesh.triangles : new int[0];
			Vector3 d = ray.direction;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 a = transform.TransformPoint(v[t[i]]), ab = transform.TransformPoint(v[t[i + 1]]) - a, ac = transform.TransformPoint(v[t[i + 2]]) - a;
				Vector3 p = Vector3.Cross(d, ac), s = ray.origin - a, q = Vector3.Cross(s, ab);
				float det = Vector3.Dot(ab, p);
				if (det <= 1e-9f)
					continue;
				float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(d, q) / det, at = Vector3.Dot(ac, q) / det;
				if (u >= 0f && w >= 0f && u + w <= 1f && at >= 0f)
					distance = Mathf.Min(distance, at);
			}
			return distance < float.PositiveInfinity;
		}

		protected internal override void OnAttached()
		{
			base.OnAttached();
			MeshFilter f = GetComponent<MeshFilter>();
			if (f != null && sharedMesh == null)
				sharedMesh = f.sharedMesh;
		}
	}

	// A body its scripts move by its transform (kinematic): the stand-in applies no forces; its colliders take part in triggers.
	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }

		protected internal override void OnAttached() { Physics.Track(this); }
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

		internal static readonly List<Component> tracked = new List<Component>();	// the trigger colliders and the bodies
		internal static List<Tuple<Collider, Collider>> touching = new List<Tuple<Collider, Collider>>();

		internal static void Track(Component c)
		{
			if ((c is Rigidbody || c is Collider && ((Collider)c).isTrigger) && !tracked.Contains(c))
				tracked.Add(c);
		}

		// After each physics step, as in Unity: OnTriggerEnter / OnTriggerExit, with the other collider, to the objects of each pair
		// of enabled colliders whose boxes start or stop overlapping, where one is a trigger and a Rigidbody (on a collider's
		// object or above it) holds one and not both. A collider disabled or gone sends no exit.
		internal static void SendTriggers()
		{
			tracked.RemoveAll(c => c.destroyed);
			List<Component> live = tracked.Where(c => !c.gameObject.IsAsset && (c is Rigidbody ? c.gameObject.activeInHierarchy : Live((Collider)c))).ToList();
			List<Tuple<Collider, Collider>> now = new List<Tuple<Collider, Collider>>();
			foreach (Collider a in live.OfType<Collider>().Where(c => c.isTrigger))
			{
				// a trigger on a body meets any collider, one without only the bodies' colliders
				Rigidbody body = Body(a);
				IEnumerable<Collider> others = body != null ? Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>() : live.OfType<Rigidbody>().SelectMany(r => r.GetComponentsInChildren<Collider>());
				foreach (Collider b in others.Where(c => c != a && c.enabled && Body(c) != body && !Holds(now, c, a)))
				{
					Bounds box = a.bounds, other = b.bounds;
					if (box.min.x <= other.max.x && box.max.x >= other.min.x && box.min.y <= other.max.y && box.max.y >= other.min.y
						&& box.min.z <= other.max.z && box.max.z >= other.min.z)
						now.Add(Tuple.Create(a, b));
				}
			}
			foreach (Tuple<Collider, Collider> p in now.Where(p => !Holds(touching, p.Item1, p.Item2)))
				Send(p, "OnTriggerEnter");
			foreach (Tuple<Collider, Collider> p in touching.Where(p => !Holds(now, p.Item1, p.Item2) && Live(p.Item1) && Live(p.Item2)))
				Send(p, "OnTriggerExit");
			touching = now;
		}

		static bool Live(Collider c)
		{
			return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
		}

		static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null)
					return t.GetComponent<Rigidbody>();
			return null;
		}

		static bool Holds(List<Tuple<Collider, Collider>> pairs, Collider a, Collider b)
		{
			return pairs.Any(p => ReferenceEquals(p.Item1, a) && ReferenceEquals(p.Item2, b) || ReferenceEquals(p.Item1, b) && ReferenceEquals(p.Item2, a));
		}

		static void Send(Tuple<Collider, Collider> pair, string message)
		{
			pair.Item1.gameObject.SendMessage(message, pair.Item2, SendMessageOptions.DontRequireReceiver);
			pair.Item2.gameObject.SendMessage(message, pair.Item1, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// Stand-in for UnityEngine.Object: name, Unity's "fake null" after Destroy, Destroy/Instantiate/FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static readonly List<WeakReference<Object>> others = new List<WeakReference<Object>>();
		static int othersLive = 64;
		string objName = "";
		internal bool destroyed, dying;

		public Object()
		{
			if (!(this is GameObject) && !(this is Component))
				Track(this);
		}

		// Plain objects (assets, materials, ...) are found by FindObjectsOfType through weak references.
		static void Track(Object o)
		{
			lock (others)
			{
				others.Add(new WeakReference<Object>(o));
				if (others.Count > 2 * othersLive)
				{
					Object x;
					others.RemoveAll(w => !w.TryGetTarget(out x) || x.destroyed);
					othersLive = Math.Max(64, others.Count);
				}
			}
		}

		public string name
		{
			get { Component c = this as Component; return c != null && c.go != null ? c.go.name : objName; }
			set { Component c = this as Component; if (c != null && c.go != null) c.go.name = value; else objName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool x = Alive(a), y = Alive(b);
			return x && y ? ReferenceEquals(a, b) : x == y;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj))
				Host.destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Kill(obj); }

		/// <summary>
		/// allowDestroyingAssets is ignored, so assets are destroyed too; Unity refuses to destroy
		/// an asset unless this flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Kill(obj); }

		internal static void Kill(Object obj)
		{
			if (!Alive(obj) || obj.dying)
				return;
			if (obj is GameObject)
				((GameObject)obj).Kill();
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
			else if (obj is Component)
				((Component)obj).go.RemoveComponent((Component)obj);
			else
				obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target is Component ? ((Component)target).go : null);
			if (g != null)
				g.transform.root.go.keep = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, default(Vector3), default(Quaternion)); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, default(Vector3), default(Quaternion)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in Host.objects)
				if (g.activeInHierarchy && !g.IsAsset)
				{
					if (type.IsInstanceOfType(g))
						found.Add(g);
					found.AddRange(g.components.Where(type.IsInstanceOfType));
				}
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
				lock (others)
					foreach (WeakReference<Object> w in others)
					{
						Object o;
						if (w.TryGetTarget(out o) && !o.destroyed && type.IsInstanceOfType(o))
							found.Add(o);
					}
			return found.ToArray();
		}

		// Instantiate: copies the GameObject hierarchy (or a plain object), re-points references inside the copy, then runs the life cycle.
		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (src == null)
			{
				// The copy is shallow, so arrays, lists and other reference fields are shared with
				// the original, whereas Unity's Instantiate gives the clone its own copies of
				// serialized fields.
				Object copy = (Object)original.MemberwiseClone();
				copy.objName = original.objName + "(Clone)";
				Track(copy);
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Transform st = src.transform;
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = placed ? position : st.position;
			root.transform.localRotation = placed ? rotation : st.rotation;
			root.transform.localScale = st.lossyScale;
			List<KeyValuePair<object, object>> pairs = map.ToList();
			foreach (KeyValuePair<object, object> p in pairs)
				if (p.Key is Component && !(p.Key is Transform))
					CopyFields((Component)p.Key, (Component)p.Value, map);
			foreach (Component c in pairs.Select(p => p.Value).OfType<Component>())
			{
				c.OnAttached();
				if (c is MonoBehaviour)
					Host.behaviours.Add((MonoBehaviour)c);
			}
			Host.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name);
			map[src] = g;
			map[src.transform] = g.transform;
			g.SetActiveQuiet(src.activeSelf);
			g.layer = src.layer;
			g.tag = src.tag;
			g.hideFlags = src.hideFlags;
			Transform t = g.transform, st = src.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
			foreach (Component c in src.components)
				if (!(c is Transform))
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					g.Attach(copy);
					map[c] = copy;
				}
			foreach (Transform child in st.children)
				CopyTree(child.go, t, map);
			return g;
		}

		// Engine components copy every field; game components skip references Unity would not serialize (dictionaries, delegates, plain classes),
		// which keep the values the new instance was constructed with.
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
				if (t != typeof(MonoBehaviour))
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(src);
						if (v == null || t.Assembly == typeof(Object).Assembly || !v.GetType().IsClass || v is string || v is Object || v is Array || IsList(v.GetType()) || IsSerializable(v.GetType()))
							f.SetValue(dst, CopyValue(v, map, 0));
					}
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsSerializable(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System");
		}

		// Object references into the copied hierarchy are re-pointed; arrays and lists are copied; [Serializable] game classes are deep-copied.
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			object mapped;
			if (v == null || !v.GetType().IsClass || v is string || v is Delegate)
				return v;
			if (v is Object)
				return map.TryGetValue(v, out mapped) ? mapped : v;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++)
						a.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return a;
			}
			Type type = v.GetType();
			if (IsList(type))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v)
					list.Add(CopyValue(e, map, depth + 1));
				return list;
			}
			if (depth < 7 && IsSerializable(type))
			{
				object copy = CloneMethod.Invoke(v, null);
				for (Type t = type; t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}

		static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
	}
}

// Stand-in for UnityEngine.GameObject: components, active state, tags/layers, Find, SendMessage, destruction of a hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset, keep;
		bool active = true;
		readonly Transform t;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			t = new Transform();
			Attach(t);
			Host.objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type c in components)
				AddComponent(c);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any number is kept here, while Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, whereas Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return !destroyed && active && (t.parentT == null || t.parentT.go.activeInHierarchy); } }

		// A prefab asset (its root was flagged by the loader): outside the scene, no messages, not found.
		internal bool IsAsset
		{
			get
			{
				for (Transform x = t; x != null; x = x.parentT)
					if (x.go.asset)
						return true;
				return false;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Host.Refresh(this);
		}

		internal void SetActiveQuiet(bool value) { active = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && typeof(Component).IsAssignableFrom(need) && !need.IsAbstract && GetComponent(need) == null)
						AddComponent(need);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.OnAttached();
			if (c is MonoBehaviour && !IsAsset)
			{
				Host.behaviours.Add((MonoBehaviour)c);
				Host.Refresh((MonoBehaviour)c);
			}
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type); }

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component GetComponentInChildren(Type type) { return Tree(false).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray(); }

		// This object and its descendants, depth first; inactive branches are skipped unless asked for.
		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in t.children.ToArray())
				foreach (GameObject g in child.go.Tree(includeInactive))
					yield return g;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
					received |= Host.Send(mb, methodName, value, 1);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (GameObject g in Host.objects.ToArray())
			{
				if (!g.activeInHierarchy || g.IsAsset)
					continue;
				Transform x = g.t;
				int i = parts.Length - 1;
				for (; i >= 0 && x != null && x.go.name == parts[i]; i--)
					x = x.parentT;
				if (i < 0 && (!rooted || x == null))
					return g;
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		internal void RemoveComponent(Component c)
		{
			if (c.dying)
				return;
			c.dying = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				Host.Teardown(mb, true, true);
			c.OnDetached();
			c.destroyed = true;
			components.Remove(c);
		}

		// Destroys this object and its children now: OnDisable for all, then OnDestroy for all, then each is gone.
		internal void Kill()
		{
			if (destroyed || dying)
				return;
			List<GameObject> all = Tree(true).ToList();
			List<MonoBehaviour> mbs = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (GameObject g in all)
			{
				g.dying = true;
				g.components.ForEach(c => c.dying = true);
			}
			foreach (MonoBehaviour mb in mbs)
				Host.Teardown(mb, true, false);
			foreach (MonoBehaviour mb in mbs)
				Host.Teardown(mb, false, true);
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components.ToArray())
				{
					c.OnDetached();
					c.destroyed = true;
				}
				g.destroyed = true;
			}
			if (t.parentT != null)
				t.parentT.children.Remove(t);
		}
	}
}

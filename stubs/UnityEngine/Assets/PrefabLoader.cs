// Stand-in for Unity's prefab assets: builds an asset GameObject hierarchy from a `*.prefab.json` file under a Resources folder.
//
// Format (all keys but "name" optional; position, rotation (Euler degrees) and scale are local; the Transform is implicit):
//   { "name": "Root", "active": true, "layer": 0, "tag": "Untagged",
//     "position": [0,0,0], "rotation": [0,0,0], "scale": [1,1,1],
//     "components": [ { "type": "TextContent", "enabled": true, "fields": { "fieldName": value } } ],
//     "children": [ { same shape } ] }
// "type": a component type by full or simple name, from any loaded assembly that uses UnityEngine; added in list order.
// Field values (public or private instance fields, inherited ones too; else a settable property of that name):
//   number / string / bool -> the field's type (enums by name or number); arrays -> T[] or List<T>;
//   Vector2/3/4, Color ([r,g,b] or [r,g,b,a]), Rect ([x,y,w,h]) and Quaternion (as Euler degrees) as number arrays;
//   a JSON object -> a [Serializable] class or struct, field by field;
//   "#" the root, "#Child/Grand" a GameObject of this prefab by path from the root, "#Child/Grand:TypeName" a component on it
//   (a field typed GameObject, Transform or a component type gets the matching thing); "res:Some/Path" -> Resources.Load of that path as the field's type.
// Fields are set once every object and component of the prefab exists. The hierarchy is an asset: no life-cycle messages until instantiated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	static class PrefabLoader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		class Build
		{
			public string file;
			public Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
			public List<KeyValuePair<Component, JObject>> fields = new List<KeyValuePair<Component, JObject>>();
		}

		public static GameObject Load(string file)
		{
			Build b = new Build { file = file };
			GameObject root = Make(b, JObject.Parse(File.ReadAllText(file)), null, "");
			foreach (KeyValuePair<Component, JObject> p in b.fields)
				foreach (JProperty f in p.Value.Properties())
					SetMember(b, p.Key, f.Name, f.Value);
			return root;
		}

		static GameObject Make(Build b, JObject node, Transform parent, string path)
		{
			string name = (string)node["name"];
			GameObject go = new GameObject(name);
			go.asset = true;
			Transform t = go.transform;
			if (parent != null)
				t.parent = parent;
			if (!b.objects.ContainsKey(path))
				b.objects[path] = go;
			t.localPosition = node["position"] == null ? Vector3.zero : (Vector3)Convert(b, node["position"], typeof(Vector3));
			t.localRotation = node["rotation"] == null ? Quaternion.identity : (Quaternion)Convert(b, node["rotation"], typeof(Quaternion));
			t.localScale = node["scale"] == null ? Vector3.one : (Vector3)Convert(b, node["scale"], typeof(Vector3));
			if (node["layer"] != null)
				go.layer = (int)node["layer"];
			if (node["tag"] != null)
				go.tag = (string)node["tag"];
			foreach (JObject c in node["components"] ?? new JArray())
			{
				Component comp = go.AddComponent(FindType((string)c["type"]));
				if (c["enabled"] != null)
					SetMember(b, comp, "enabled", c["enabled"]);
				if (c["fields"] != null)
					b.fields.Add(new KeyValuePair<Component, JObject>(comp, (JObject)c["fields"]));
			}
			foreach (JObject child in node["children"] ?? new JArray())
				Make(b, child, t, (path.Length == 0 ? "" : path + "/") + (string)child["name"]);
			if (node["active"] != null && !(bool)node["active"])
				go.SetActive(false);
			return go;
		}

		static void SetMember(Build b, object target, string name, JToken value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members);
				if (f != null)
				{
					f.SetValue(target, Convert(b, value, f.FieldType));
					return;
				}
			}
			PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (p != null && p.CanWrite)
				p.SetValue(target, Convert(b, value, p.PropertyType));
			else
				Debug.LogWarning("prefab " + b.file + ": no field '" + name + "' on " + target.GetType().Name);
		}

		static object Convert(Build b, JToken v, Type t)
		{
			if (v.Type == JTokenType.Null)
				return null;
			if (typeof(Object).IsAssignableFrom(t) && v.Type == JTokenType.String)
				return Reference(b, (string)v, t);
			if (t.IsEnum)
				return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, (long)v);
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), v.Count());
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Convert(b, v[i], t.GetElementType()), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JToken e in v)
					list.Add(Convert(b, e, t.GetGenericArguments()[0]));
				return list;
			}
			if (v.Type == JTokenType.Array)
			{
				float[] f = v.Select(x => (float)x).ToArray();
				if (t == typeof(Vector2))
					return new Vector2(f[0], f[1]);
				if (t == typeof(Vector3))
					return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f);
				if (t == typeof(Vector4))
					return new Vector4(f[0], f[1], f[2], f[3]);
				if (t == typeof(Quaternion))
					return Quaternion.Euler(f[0], f[1], f[2]);
				if (t == typeof(Color))
					return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
				if (t == typeof(Rect))
					return new Rect(f[0], f[1], f[2], f[3]);
			}
			if (v.Type == JTokenType.Object)
			{
				object o = Activator.CreateInstance(t, true);
				foreach (JProperty p in ((JObject)v).Properties())
					SetMember(b, o, p.Name, p.Value);
				return o;
			}
			return v.ToObject(t);
		}

		static Object Reference(Build b, string s, Type t)
		{
			if (s.StartsWith("res:"))
				return Resources.Load(s.Substring(4), t);
			string[] parts = s.TrimStart('#').Split(':');
			GameObject go;
			if (!s.StartsWith("#") || !b.objects.TryGetValue(parts[0], out go))
			{
				Debug.LogWarning("prefab " + b.file + ": no object '" + s + "'");
				return null;
			}
			Object target = parts.Length > 1 ? go.GetComponent(FindType(parts[1])) : go;
			if (t == typeof(GameObject) && target is Component)
				return ((Component)target).gameObject;
			if (typeof(Component).IsAssignableFrom(t) && target is GameObject)
				return go.GetComponent(t);
			return target;
		}

		static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found))
				return found;
			foreach (string game in new[] { "Assembly-CSharp-firstpass", "Assembly-CSharp" })
				try { Assembly.Load(game); } catch (IOException) { }
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a != typeof(Component).Assembly && !a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
					continue;
				Type[] all;
				try { all = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				found = all.FirstOrDefault(x => (x.FullName == name || x.Name == name) && typeof(Component).IsAssignableFrom(x));
				if (found != null)
					return types[name] = found;
			}
			throw new InvalidDataException("prefab: no component type '" + name + "'");
		}
	}
}

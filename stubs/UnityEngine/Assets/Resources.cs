// Stand-in for UnityEngine's Resources: loads files found under `Resources` folders of Host.ResourceRoots; missing art yields a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] kinds = { ".prefab.json", ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".png", ".jpg" };
		static Dictionary<string, List<string>> index;
		static string indexedRoots;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			string key = path.Replace('\\', '/').Trim('/');
			List<string> files;
			if (!Index().TryGetValue(key, out files))
				return Placeholder(key, type);
			foreach (string file in files)
			{
				Object asset = LoadFile(file);
				if (asset is GameObject && typeof(Component).IsAssignableFrom(type))
					return ((GameObject)asset).GetComponent(type);
				if (type.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		static Object LoadFile(string file)
		{
			Object asset;
			if (loaded.TryGetValue(file, out asset) && asset != null)
				return asset;
			string name = Path.GetFileName(file);
			name = name.Substring(0, name.IndexOf('.'));
			if (file.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase))
				asset = PrefabLoader.Load(file);
			else if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase))
			{
				Texture2D tex = new Texture2D(1, 1);
				tex.LoadImage(File.ReadAllBytes(file));
				asset = tex;
			}
			else
				asset = new TextAsset(File.ReadAllBytes(file));
			asset.name = name;
			loaded[file] = asset;
			return asset;
		}

		static Dictionary<string, List<string>> Index()
		{
			string roots = string.Join("|", Host.ResourceRoots);
			if (index != null && roots == indexedRoots)
				return index;
			index = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
			foreach (string root in Host.ResourceRoots.Where(Directory.Exists))
				foreach (string dir in Directory.EnumerateDirectories(root, "Resources", SearchOption.AllDirectories).Prepend(root).Where(d => Path.GetFileName(d) == "Resources"))
					foreach (string file in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
					{
						string kind = kinds.FirstOrDefault(k => file.EndsWith(k, StringComparison.OrdinalIgnoreCase));
						if (kind == null)
							continue;
						string key = Path.GetRelativePath(dir, file).Replace('\\', '/');
						key = key.Substring(0, key.Length - kind.Length);
						List<string> files;
						if (!index.TryGetValue(key, out files))
							index[key] = files = new List<string>();
						files.Add(file);
					}
			foreach (string key in index.Keys.ToList())
				index[key] = index[key].OrderBy(f => Array.FindIndex(kinds, k => f.EndsWith(k, StringComparison.OrdinalIgnoreCase))).ToList();
			indexedRoots = roots;
			return index;
		}

		// Missing art: one blank object of the asked type per path, announced once. Missing text is data, not art: null, as in Unity.
		static Object Placeholder(string path, Type type)
		{
			if (type == typeof(TextAsset))
				return null;
			string key = "?" + type.FullName + ":" + path;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset != null)
				return asset;
			Debug.LogWarning("Resources.Load: no asset at '" + path + "', blank placeholder");
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name);
				go.asset = true;
				asset = go;
				if (typeof(Component).IsAssignableFrom(type))
					asset = type == typeof(Transform) ? go.transform : (Object)go.AddComponent(type);
			}
			else if (type.IsAssignableFrom(typeof(Texture2D)))
				asset = new Texture2D(1, 1);
			else if (type == typeof(Material))
				asset = new Material(Shader.Find("Diffuse"));
			else
				asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			loaded[key] = asset;
			return asset;
		}

		// Every live object: scene and asset hierarchies, inactive ones too, and plain objects (textures, materials, ...).
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			IEnumerable<Object> all = Host.objects.Where(g => g).SelectMany(g => g.components.Cast<Object>().Prepend(g));
			return all.Where(type.IsInstanceOfType).Concat(Object.FindObjectsOfType(type)).Distinct().ToArray();
		}

		public static void UnloadAsset(Object asset)
		{
			// In Unity this frees the asset's loaded data and refuses GameObjects and components,
			// while this stub only drops any object from the cache: the object stays alive and the
			// next Load of its path builds a new one.
			foreach (string key in loaded.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToList())
				loaded.Remove(key);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Unity unloads every asset nothing references any more, while this stub only forgets
			// cache entries whose object already compares equal to null and frees nothing else.
			foreach (string key in loaded.Where(p => p.Value == null).Select(p => p.Key).ToList())
				loaded.Remove(key);
			return new AsyncOperation();
		}
	}
}

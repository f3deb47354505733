// Stand-in for UnityEngine's rendering classes (Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader, Texture, Texture2D, Font, TextMesh, RenderSettings): state only, nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] materials = new Material[0];

		public bool enabled { get; set; } = true;

		public Material[] sharedMaterials
		{
			get { return (Material[])materials.Clone(); }
			set { materials = (Material[])value.Clone(); }
		}

		public Material sharedMaterial
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set
			{
				if (materials.Length == 0)
					materials = new Material[1];
				materials[0] = value;
			}
		}

		// As in Unity: the first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				if (m == null || m.owner != this)
				{
					m = m == null ? new Material(Shader.Find("Diffuse")) : new Material(m) { name = m.name + " (Instance)" };
					m.owner = this;
					sharedMaterial = m;
				}
				return m;
			}
			set { sharedMaterial = value; }
		}

		// World box: the local box of the mesh (or text) on this object, through the transform.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				TextMesh text = GetComponent<TextMesh>();
				Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds
					: text != null ? text.LocalBox() : new Bounds(Vector3.zero, Vector3.one);
				return Spaces.WorldBox(transform, local.center, local.size);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		// As in Unity: the first read makes this filter its own copy of the shared mesh; a mesh assigned here is its own.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
					sharedMesh = new Mesh { owner = this };
				else if (sharedMesh.owner != this)
					sharedMesh = new Mesh(sharedMesh) { owner = this };
				return sharedMesh;
			}
			set
			{
				if (value != null)
					value.owner = this;
				sharedMesh = value;
			}
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];
		internal MeshFilter owner;

		public Mesh() { }

		internal Mesh(Mesh from)
		{
			name = from.name + " Instance";
			verts = from.verts;
			uvs = from.uvs;
			cols = from.cols;
			tris = from.tris;
			bounds = from.bounds;
		}

		// As in Unity, assigning triangles recalculates the bounds; assigning vertices does not.
		public Bounds bounds { get; set; }
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); RecalculateBounds(); } }

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = verts[0], max = verts[0];
			foreach (Vector3 v in verts)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	// Keeps its properties by name: colours, textures, texture offsets/scales and matrices.
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		internal Renderer owner;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			props = new Dictionary<string, object>(source.props);
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		T Get<T>(string key, T fallback)
		{
			object v;
			return props.TryGetValue(key, out v) ? (T)v : fallback;
		}

		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { props[name + "#offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "#offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { props[name + "#scale"] = value; }
		public Vector2 GetTextureScale(string name) { return Get(name + "#scale", new Vector2(1f, 1f)); }
		public void SetMatrix(string name, Matrix4x4 value) { props[name] = value; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		Shader() { }

		// One Shader per name, so that shaders compare equal as in Unity.
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null)
				found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	// No pixels are kept: there is no screen to read and ImageConversion keeps image files itself.
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			return true;
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
	}

	public class Font : Object
	{
		public Material material { get; set; }
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public TextAlignment alignment { get; set; }
		public float characterSize { get; set; } = 1f;
		public int fontSize { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public Color color { get; set; } = Color.white;

		// The text's box, roughly: an em is characterSize x fontSize / 10 units (font size 0 = 13), a glyph half an em wide.
		internal Bounds LocalBox()
		{
			string[] lines = (text ?? "").Split('\n');
			float em = characterSize * (fontSize > 0 ? fontSize : 13) * 0.1f;
			float w = lines.Max(l => l.Length) * em * 0.5f, h = lines.Length * em * lineSpacing;
			string a = anchor.ToString();
			float x = a.EndsWith("Left") ? w / 2 : a.EndsWith("Right") ? -w / 2 : 0f;
			float y = a.StartsWith("Upper") ? -h / 2 : a.StartsWith("Lower") ? h / 2 : 0f;
			return new Bounds(new Vector3(x, y, 0f), new Vector3(w, h, 0f));
		}
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
	}

	static class Spaces
	{
		// The world axis-aligned box around a box in t's local space.
		public static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 min = Vector3.zero, max = Vector3.zero;
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = t.TransformPoint(center + new Vector3(((i & 1) - 0.5f) * size.x, ((i >> 1 & 1) - 0.5f) * size.y, ((i >> 2) - 0.5f) * size.z));
				min = i == 0 ? c : Vector3.Min(min, c);
				max = i == 0 ? c : Vector3.Max(max, c);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}
}

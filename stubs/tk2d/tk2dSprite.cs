// Stand-in for 2D Toolkit's sprites and sprite collections: they keep their sprite id, collection, colour, scale and size (a sliced sprite's size, in texels, its mesh's box), and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	// No atlas exists here: a collection is its list of sprite names, and a name not yet in it is appended.
	public List<string> spriteNames = new List<string>();
	public Texture texture;

	public int Count { get { return spriteNames.Count; } }

	public int GetSpriteIdByName(string name)
	{
		return IdOf(spriteNames, name);
	}

	internal static int IdOf(List<string> names, string name)
	{
		int id = names.IndexOf(name);
		if (id >= 0)
			return id;
		names.Add(name);
		return names.Count - 1;
	}
}

public class tk2dSpriteCollectionSize
{
	public float orthoSize, width, height;

	public static tk2dSpriteCollectionSize ForResolution(float orthoSize, float width, float height)
	{
		return new tk2dSpriteCollectionSize { orthoSize = orthoSize, width = width, height = height };
	}
}

namespace tk2dRuntime
{
	public static class SpriteCollectionGenerator
	{
		public static tk2dSpriteCollectionData CreateFromTexture(Texture2D texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
		{
			tk2dSpriteCollectionData data = new GameObject("SpriteCollection").AddComponent<tk2dSpriteCollectionData>();
			data.texture = texture;
			data.spriteNames.Add(texture.name);
			return data;
		}
	}
}

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, UpperLeft }

	// Sprites given no collection share one list of names, so ids agree between them.
	static readonly List<string> sharedNames = new List<string>();

	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public tk2dSpriteCollectionData Collection { get; set; }

	public int GetSpriteIdByName(string name)
	{
		return tk2dSpriteCollectionData.IdOf(Collection != null ? Collection.spriteNames : sharedNames, name);
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public void SetSprite(string spriteName)
	{
		spriteId = GetSpriteIdByName(spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		spriteId = newSpriteId;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		Collection = newCollection;
		SetSprite(spriteName);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	// A flip is a negative scale on that axis, as in 2D Toolkit.
	public bool FlipX
	{
		get { return scale.x < 0f; }
		set { scale = new Vector3(value ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x), scale.y, scale.z); }
	}

	public bool FlipY
	{
		get { return scale.y < 0f; }
		set { scale = new Vector3(scale.x, value ? -Mathf.Abs(scale.y) : Mathf.Abs(scale.y), scale.z); }
	}

	// Local bounds: the collection's texture size (one unit when it has no texture) times the scale.
	public Bounds GetBounds()
	{
		Texture t = Collection != null ? Collection.texture : null;
		float w = t != null ? t.width : 1f, h = t != null ? t.height : 1f;
		return new Bounds(Vector3.zero, new Vector3(Mathf.Abs(w * scale.x), Mathf.Abs(h * scale.y), 0f));
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	Vector2 size = new Vector2(50f, 50f);
	public Anchor anchor = Anchor.LowerLeft;
	public float texelSize;	// local units per pixel of its sprite collection, where the prefab gives it

	// As in 2D Toolkit, a new size rebuilds the mesh: with a texel size known, its box is the size in texels (around the
	// object), so the renderer's bounds follow it; without one there is no mesh to measure.
	public Vector2 dimensions
	{
		get { return size; }
		set
		{
			size = value;
			if (texelSize > 0f)
				GetComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, new Vector3(size.x * texelSize, size.y * texelSize, 0f));
		}
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	// The mesh would be rebuilt from the text here; headless, the text and colour are the whole state.
	public void Commit()
	{
	}

	public void ForceBuild()
	{
		Commit();
	}
}

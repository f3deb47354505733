using System.Collections.Generic;
using UnityEngine;

// Builds the battle GUI in the GUI camera's world. x, y, w, h are fractions of the screen's width and height from its top
// left corner (inside beginGroup .. endGroup, fractions of the group's rect); the ...RelateToWidth calls, and the sizes of
// square pictures and of texts, count in screen widths instead. Each object goes on currentGUILayer and the GUI object
// layer, joins the group opened by start, and is left in tmpGO / tmpT / tmpR (and tmpTextMesh / tmpJText for texts).
public class GUILib : GUILibObject
{
	static Rect groupRect = new Rect(0, 0, 1, 1);
	static GUIGroup currentGroup;
	static readonly Stack<int> layerStack = new Stack<int>();
	static readonly Material textMaterial = new Material(Shader.Find("GUI/Text Shader"));

	#region layers, groups and shaders
	public static int getLayerZPos(int layer)
	{
		// Layer n sits at z = -n, so a higher layer has a lower z.
		return -layer;
	}

	public static int getLayerZPos(GUIDepthLayer layer)
	{
		return getLayerZPos((int)layer);
	}

	public static void changeLayer(Transform t, GUIDepthLayer layer)
	{
		t.position = new Vector3(t.position.x, t.position.y, getLayerZPos(layer));
	}

	public static void startGUILayer(int layer)
	{
		// Pushed so endGUILayer can restore it. Nested pairs unwind in reverse order.
		layerStack.Push(currentGUILayer);
		currentGUILayer = layer;
	}

	// Back to the layer before the matching startGUILayer (layer 0 when there is none).
	public static void endGUILayer()
	{
		currentGUILayer = layerStack.Count > 0 ? layerStack.Pop() : 0;
	}

	public static GUIGroup start(int layer)
	{
		// Sets the layer without pushing it and replaces any open group. Objects made while no
		// group is open join none.
		currentGUILayer = layer;
		currentGroup = new GUIGroup(layer);
		return currentGroup;
	}

	// Closes the group opened by start, shown or hidden.
	public static void end(bool show)
	{
		// Must follow start. Without it currentGroup is null.
		currentGroup.SetActive(show);
		currentGroup = null;
	}

	public static void enable(GUIGroup group)
	{
		group.SetActive(true);
	}

	public static void disable(GUIGroup group)
	{
		group.SetActive(false);
	}

	public static void beginGroup(float x, float y, float w, float h)
	{
		// Not nested: a new rect replaces the old one instead of combining with it.
		groupRect = new Rect(x, y, w, h);
	}

	public static void endGroup()
	{
		groupRect = new Rect(0, 0, 1, 1);
	}

	public static void startUsePureColorShader()
	{
		currentGUIShader = ShaderLib.pureCoverShader;
	}

	public static void endUseGUIShader()
	{
		currentGUIShader = ShaderLib.normalShader;
	}
	#endregion

	#region places
	// The world rect of a rect given in screen fractions from the top left.
	static Rect ScreenRect(float x, float y, float w, float h)
	{
		// World y grows upward, so the bottom edge is -(y + h) * height. With y 0.2, h 0.1 and
		// height 10, the rect runs from -3 to -2.
		return new Rect(x * width, -(y + h) * height, w * width, h * height);
	}

	static Rect GroupRect(float x, float y, float w, float h)
	{
		// Inside a group at x 0.2 and w 0.4, an x of 0.5 lands at 0.4 of the screen.
		return ScreenRect(groupRect.x + x * groupRect.width, groupRect.y + y * groupRect.height, w * groupRect.width, h * groupRect.height);
	}

	// The fraction of the group's height as long as w of its width.
	static float AsHigh(float w)
	{
		// With widthToHeight 0.5 and the full-screen group, w 0.2 gives 0.1.
		return w * widthToHeight * groupRect.width / groupRect.height;
	}

	static Rect GroupRectRelateToWidth(float x, float y, float w, float h)
	{
		return GroupRect(x, AsHigh(y), w, AsHigh(h));
	}

	static Vector3 AnchorPoint(Rect r, TextAnchor anchor, int layer)
	{
		string name = anchor.ToString();
		// The anchor's name picks the edge, such as UpperLeft. Middle and Center fall to the
		// rect's centre.
		return new Vector3(name.EndsWith("Left") ? r.xMin : name.EndsWith("Right") ? r.xMax : r.center.x,
			name.StartsWith("Upper") ? r.yMax : name.StartsWith("Lower") ? r.yMin : r.center.y, getLayerZPos(layer));
	}

	public static Vector3 screenToGUIWorldPos(Vector2 screenPos, float z = 0)
	{
		return screenToGUIWorldPos(screenPos.x, screenPos.y, z);
	}

	public static Vector3 screenToGUIWorldPos(float x, float y, float z)
	{
		// Only x and y are kept; the caller sets z.
		Vector3 p = guiCamera.ViewportToWorldPoint(guiCamera.ScreenToViewportPoint(new Vector3(x, y, 0)));
		return new Vector3(p.x, p.y, z);
	}

	// Where a point seen by a 3D camera (the battle camera unless given) shows on the screen, in the GUI world, on the projectile layer.
	public static Vector3 cameraPosToGUICameraPos(Vector3 pos)
	{
		return cameraPosToGUICameraPos(GUI3DLib.camera3D, pos);
	}

	public static Vector3 cameraPosToGUICameraPos(Camera cam, Vector3 pos)
	{
		Vector3 screen = cam.WorldToScreenPoint(pos);
		return screenToGUIWorldPos(screen.x, screen.y, getLayerZPos(GUIDepthLayer.projectile));
	}
	#endregion

	#region objects
	static GameObject Register(GameObject go)
	{
		// Puts the object on the layer DetectGUIButton's raycast hits.
		go.layer = guiObjectLayer;
		Keep(go.transform);
		if (currentGroup != null)
		{
			currentGroup.objects.Add(go);
		}
		return go;
	}

	static float TextureAspect(Texture tex)
	{
		// Height over width, so a 256 × 128 texture gives 0.5. A missing or zero-width texture
		// counts as square.
		return tex != null && tex.width > 0 ? (float)tex.height / tex.width : 1;
	}

	static GameObject CreatePic(Rect r, int layer, Material mat, Vector2[] uv)
	{
		GameObject go = CreateRect.Create(r.width / 2, r.height / 2, mat, uv, 1 << guiObjectLayer);
		go.name = "GUIPic";
		go.transform.position = new Vector3(r.center.x, r.center.y, getLayerZPos(layer));
		return Register(go);
	}

	// A picture with a box collider and a GUI_Button that calls the given functions.
	static GameObject CreateButton(Rect r, int layer, Material mat, VoidDelegateT down = null, VoidDelegateT up = null, VoidDelegateT over = null)
	{
		GameObject go = CreatePic(r, layer, mat, null);
		go.name = "GUIButton";
		go.AddComponent<BoxCollider>();
		GUI_Button button = go.AddComponent<GUI_Button>();
		button.buttonDownEvent = down;
		button.buttonUpEvent = up;
		button.buttonOverEvent = over;
		SetUpCamera();
		return go;
	}

	public static Transform addPic(float x, float y, float w, float h)
	{
		return CreatePic(GroupRect(x, y, w, h), currentGUILayer, NewMaterial(null), null).transform;
	}

	public static Transform addPic(float x, float y, float w, float h, Texture tex, Float4 uv)
	{
		return CreatePic(GroupRect(x, y, w, h), currentGUILayer, NewMaterial(tex), uv).transform;
	}

	// w wide and as high as the texture's shape makes it.
	public static Transform addPic(float x, float y, float w, Texture tex, Float4 uv)
	{
		// w * TextureAspect is the height in width units; AsHigh turns it into a fraction of the
		// group's height.
		return CreatePic(GroupRect(x, y, w, AsHigh(w * TextureAspect(tex))), currentGUILayer, NewMaterial(tex), uv).transform;
	}

	// A square w wide.
	public static Transform addPic(float x, float y, float w, Material mat, Float4 uv)
	{
		return CreatePic(GroupRect(x, y, w, AsHigh(w)), currentGUILayer, mat, uv).transform;
	}

	public static Transform addPicRelateToWidth(float x, float y, float w, Material mat, Float4 uv)
	{
		return CreatePic(GroupRectRelateToWidth(x, y, w, w), currentGUILayer, mat, uv).transform;
	}

	public static Transform addPicRelateToWidth(float x, float y, float w, Texture tex, Float4 uv)
	{
		return CreatePic(GroupRectRelateToWidth(x, y, w, w * TextureAspect(tex)), currentGUILayer, NewMaterial(tex), uv).transform;
	}

	public static Transform addButton(float x, float y, float w, float h, Texture tex = null, VoidDelegateT down = null, VoidDelegateT up = null, VoidDelegateT over = null)
	{
		return CreateButton(GroupRect(x, y, w, h), currentGUILayer, NewMaterial(tex), down, up, over).transform;
	}

	public static Transform addButtonM(float x, float y, float w, float h, Material mat, VoidDelegateT down, VoidDelegateT up, VoidDelegateT over)
	{
		return CreateButton(GroupRect(x, y, w, h), currentGUILayer, mat, down, up, over).transform;
	}

	// A square button w wide.
	public static Transform addButtonM(float x, float y, float w, Material mat, VoidDelegateT down, VoidDelegateT up, VoidDelegateT over)
	{
		return addButtonM(x, y, w, AsHigh(w), mat, down, up, over);
	}

	// Puts t on the rect, scaled to it (StretchToFill: both ways; ScaleToFit / ScaleAndCrop: keeping its shape, inside / covering).
	public static Transform addGO(float x, float y, float w, float h, Transform t, ScaleMode scaleMode = ScaleMode.StretchToFill)
	{
		return Place(t, GroupRect(x, y, w, h), scaleMode);
	}

	public static Transform addGORelateToWidth(float x, float y, float w, float h, Transform t, ScaleMode scaleMode)
	{
		return Place(t, GroupRectRelateToWidth(x, y, w, h), scaleMode);
	}

	static Transform Place(Transform t, Rect r, ScaleMode scaleMode)
	{
		t.position = new Vector3(r.center.x, r.center.y, getLayerZPos(currentGUILayer));
		Renderer rend = t.renderer;
		if (rend != null)
		{
			Vector3 size = rend.bounds.size;
			// An axis with zero size keeps scale 1.
			float sx = size.x > 0 ? r.width / size.x : 1, sy = size.y > 0 ? r.height / size.y : 1;
			if (scaleMode != ScaleMode.StretchToFill)
			{
				// ScaleToFit takes the smaller factor to stay inside, and ScaleAndCrop the larger
				// to cover. For a 1 × 1 object in a 2 × 1 rect, these give 1 and 2.
				sx = sy = scaleMode == ScaleMode.ScaleToFit ? Mathf.Min(sx, sy) : Mathf.Max(sx, sy);
			}
			// Multiplies the existing scale, because the bounds were measured with it.
			t.localScale = Vector3.Scale(t.localScale, new Vector3(sx, sy, 1));
			// Read again after scaling, so the scaled bounds' centre, not the pivot, lands on the
			// rect's centre.
			Vector3 center = rend.bounds.center;
			t.position += new Vector3(r.center.x - center.x, r.center.y - center.y, 0);
		}
		Register(t.gameObject);
		return t;
	}

	// A text mesh on the anchor point of the rect, with letters fontSize screen widths high.
	public static Transform addText(float x, float y, float w, float h, string text, float fontSize, TextAnchor anchor = TextAnchor.UpperLeft)
	{
		GameObject go = new GameObject("GUIText");
		go.transform.position = AnchorPoint(GroupRect(x, y, w, h), anchor, currentGUILayer);
		tmpTextMesh = go.AddComponent<TextMesh>();
		tmpTextMesh.text = text;
		tmpTextMesh.anchor = anchor;
		// fontSize stays 10 for every text; the letter size comes only from characterSize.
		tmpTextMesh.fontSize = 10;
		tmpTextMesh.characterSize = fontSize * width;
		// One shared material for all texts.
		go.renderer.sharedMaterial = textMaterial;
		Register(go);
		return go.transform;
	}

	// A 2D Toolkit text on the anchor point of a rect w wide and fontSize high (in screen widths), on the given layer.
	public static Transform addTKText(float x, float y, float w, float fontSize, string text, int layer = -1, TextAnchor anchor = TextAnchor.UpperLeft)
	{
		GameObject go = new GameObject("GUITKText");
		// Uses the layer argument, not currentGUILayer. The default -1 puts the text at z 1.
		go.transform.position = AnchorPoint(GroupRect(x, y, w, AsHigh(fontSize)), anchor, layer);
		go.AddComponent<tk2dTextMesh>().text = text;
		Register(go);
		return go.transform;
	}

	// A copy of the number-font text, its pivot on the anchor point of the rect; its letters are size screen widths
	// high (as high as the rect when size < 0).
	public static Transform addJText(float x, float y, float w, float h, string text, float size, TextAnchor anchor)
	{
		Rect r = GroupRect(x, y, w, h);
		JText jt = (JText)Instantiate(jTextPrefab);
		jt.myGO = jt.gameObject;
		jt.textAnchor = anchor;
		// Half the letter height: with size 0.05 and width 10, this gives 0.25.
		jt.letterHalfHeight = size < 0 ? r.height / 2 : size * width / 2;
		jt.text = text;
		jt.myT.position = AnchorPoint(r, anchor, currentGUILayer);
		tmpJText = jt;
		Register(jt.gameObject);
		return jt.myT;
	}

	// The same, in a square w wide.
	public static Transform addJText(float x, float y, float w, string text, float size, TextAnchor anchor)
	{
		return addJText(x, y, w, AsHigh(w), text, size, anchor);
	}

	// A nine-sliced border picture over the rect.
	public static Transform AddFlexibleBorder(float x, float y, float w, float h, Texture tex)
	{
		Rect r = GroupRect(x, y, w, h);
		// At most 0.1 world units and never more than half the rect, so the corners never overlap.
		// A rect 0.15 wide gives 0.075.
		float corner = Mathf.Min(0.1f, r.width / 2, r.height / 2);
		GameObject go = CreateMesh.CreateFlexibleBorder(r.width / 2, r.height / 2, corner, corner, tex);
		go.name = "GUIBorder";
		go.transform.position = new Vector3(r.center.x, r.center.y, getLayerZPos(currentGUILayer));
		Register(go);
		return go.transform;
	}
	#endregion

	#region masks
	// Darkens the whole screen but the rect, the edge of the hole fading over innerMaskWidth (world units).
	public static Transform DrawMask(float x, float y, float w, float h, float innerMaskWidth = 0.1f)
	{
		return Mask(ScreenRect(0, 0, 1, 1), GroupRect(x, y, w, h), innerMaskWidth);
	}

	// Darkens the runestone board but the rect, given in screen fractions from the board's top left corner.
	public static Transform DrawPuzzleMask(float x, float y, float w, float h, float innerMaskWidth = 0.1f)
	{
		// The outer rect runs from the board's top to the screen bottom, and the hole's y is
		// counted from the board's top.
		return Mask(ScreenRect(0, Puzzle.puzzlePartStartY, 1, 1 - Puzzle.puzzlePartStartY), ScreenRect(x, Puzzle.puzzlePartStartY + y, w, h), innerMaskWidth);
	}

	// The same in runestones: darkens the outer block of stones but the inner block.
	public static Transform DrawPuzzleMask(int outerX, int outerY, int outerWidth, int outerHeight, int x, int y, int w, int h)
	{
		return Mask(StoneRect(outerX, outerY, outerWidth, outerHeight), StoneRect(x, y, w, h), 0);
	}

	static Rect StoneRect(int x, int y, int w, int h)
	{
		// Stones are square, width / horiLineCount wide, with rows counted down from the board's
		// top. With width 6 and 6 stones per line, stone (0,0) of size 1 spans top - 1 to top.
		float stone = width / Puzzle.horiLineCount, top = -Puzzle.puzzlePartStartY * height;
		return new Rect(x * stone, top - (y + h) * stone, w * stone, h * stone);
	}

	static Transform Mask(Rect outer, Rect inner, float innerMaskWidth)
	{
		// Float4 holds left, top, right, bottom.
		GameObject go = CreateMesh.CreateMask(new Float4(outer.xMin, outer.yMax, outer.xMax, outer.yMin), new Float4(inner.xMin, inner.yMax, inner.xMax, inner.yMin), innerMaskWidth);
		go.name = "GUIMask";
		// The mask's vertices are already world positions, so only z is set.
		go.transform.position = new Vector3(0, 0, getLayerZPos(currentGUILayer));
		Register(go);
		return go.transform;
	}
	#endregion
}

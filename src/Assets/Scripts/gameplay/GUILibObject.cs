using System.Collections;
using UnityEngine;

// The battle GUI's shared state: the orthographic GUI camera and its world (x from left = 0 to right = width,
// y from the top 0 down to bottom = -height, a GUI layer L at z = -L), the last objects GUILib made, and the
// mask that blocks every GUI button while the game is busy (DisableGUIButton / EnableGUIButton, counted).
public class GUILibObject : JO
{
	/// <summary>
	/// Objects must be on this layer for the GUI camera to draw them or hit them.
	/// </summary>
	public const int guiObjectLayer = 8;
	const float cameraHalfHeight = 3f;

	/// <summary>
	/// Callers set this and do not restore it, so set it before each GUI add.
	/// </summary>
	public static int currentGUILayer;
	public static Shader currentGUIShader = ShaderLib.normalShader;

	public static Renderer tmpR;
	public static TextMesh tmpTextMesh;
	public static JText tmpJText;

	/// <summary>
	/// Never above 0. A value of 0 means the buttons are free, and -n means n counted blocks are
	/// still owed.
	/// </summary>
	public static int _enableGUIButtonCounter;

	static Camera _guiCamera;
	static Collider _blockControlMaskC;
	static JText _jTextPrefab;

	public static float height { get { return cameraHalfHeight * 2; } }
	/// <summary>
	/// Example: a 1080 × 1920 screen gives height 6 and width 6 × 1080 / 1920 = 3.375.
	/// </summary>
	public static float width { get { return height * Screen.width / Screen.height; } }
	public static float widthToHeight { get { return width / height; } }
	public static float heightToWidth { get { return height / width; } }
	public static float left { get { return 0; } }
	public static float right { get { return width; } }
	public static float bottom { get { return -height; } }
	public static float wholeScreenHeightInPixel { get { return Screen.height; } }
	public static Vector3 cameraPos { get { return guiCamera.transform.position; } }

	// Made when first needed: it looks at the GUI world from in front of every layer and sees only GUI objects;
	// its DetectGUIButton turns touches into button events.
	public static Camera guiCamera
	{
		get
		{
			SetUpCamera();
			return _guiCamera;
		}
	}

	protected static void SetUpCamera()
	{
		if (_guiCamera == null)
		{
			GameObject go = new GameObject("GUICamera");
			// Centred on the GUI world. At z = -100 it is nearer than any layer L below 100.
			go.transform.position = new Vector3(width / 2, -height / 2, -100);
			_guiCamera = go.AddComponent<Camera>();
			_guiCamera.orthographic = true;
			_guiCamera.orthographicSize = cameraHalfHeight;
			_guiCamera.cullingMask = 1 << guiObjectLayer;
			// A depth-only clear draws the GUI over whatever lower-depth cameras drew.
			_guiCamera.clearFlags = CameraClearFlags.Depth;
			_guiCamera.depth = 10;
			go.AddComponent<DetectGUIButton>();
		}
	}

	// A button over the whole screen on the dialog-block layer: in front of every GUI button but the dialogs'.
	public static Collider blockControlMaskC
	{
		get
		{
			if (_blockControlMaskC == null)
			{
				GameObject go = new GameObject("BlockControlMask");
				go.layer = guiObjectLayer;
				go.transform.parent = guiCamera.transform;
				go.transform.position = new Vector3(width / 2, -height / 2, GUILib.getLayerZPos(GUIDepthLayer.dialogBlockControlMask));
				BoxCollider box = go.AddComponent<BoxCollider>();
				// This is 10% larger than the screen so no edge is left uncovered, and it has zero
				// thickness.
				box.size = new Vector3(width * 1.1f, height * 1.1f, 0);
				// A mask made while blocks are owed starts out blocking.
				box.enabled = _enableGUIButtonCounter < 0;
				go.AddComponent<GUI_Button>();
				_blockControlMaskC = box;
			}
			return _blockControlMaskC;
		}
	}

	// The number text that GUILib.addJText copies (its font made ready once).
	public static JText jTextPrefab
	{
		get
		{
			if (_jTextPrefab == null)
			{
				_jTextPrefab = (JText)Resources.Load("GUI/JText", typeof(JText));
				_jTextPrefab.Init();
				_jTextPrefab.letterHalfHeight = 0.1f;
			}
			return _jTextPrefab;
		}
	}

	// A material of the current GUI shader showing tex.
	public static Material NewMaterial(Texture tex)
	{
		Material mat = new Material(currentGUIShader);
		mat.mainTexture = tex;
		return mat;
	}

	// Leaves t as the last object made.
	protected static Transform Keep(Transform t)
	{
		tmpT = t;
		tmpGO = t.gameObject;
		tmpR = t.renderer;
		return t;
	}

	// Each DisableGUIButton needs its own EnableGUIButton before the buttons work again.
	public static void DisableGUIButton()
	{
		_enableGUIButtonCounter--;
		blockControlMaskC.enabled = true;
	}

	public static void EnableGUIButton()
	{
		// Example: two DisableGUIButton calls leave -2. The first enable gives -1 and the buttons
		// stay blocked; the second gives 0 and frees them. A surplus enable stays at 0 rather than
		// banking credit.
		if (++_enableGUIButtonCounter >= 0)
		{
			_enableGUIButtonCounter = 0;
			blockControlMaskC.enabled = false;
		}
	}

	/// <summary>
	/// This only takes effect when run through StartCoroutine.
	/// </summary>
	public static IEnumerator EnableGUIButton(float delay)
	{
		yield return new WaitForSeconds(delay);
		EnableGUIButton();
	}

	// Blocks or frees the buttons for a while without touching the count: a counted block stays owed.
	public static void DisableGUIButtonWithoutCount()
	{
		blockControlMaskC.enabled = true;
	}

	public static void DisableGUIButton2()
	{
		blockControlMaskC.enabled = true;
	}

	/// <summary>
	/// Frees the buttons even while counted blocks are owed, and leaves the count as it is.
	/// </summary>
	public static void EnableGUIButton2()
	{
		blockControlMaskC.enabled = false;
	}

	// After the delay, gives back the block taken outside a puzzle round (one taken during it is the round's to give back).
	public static IEnumerator EnableGUIButtonWithCheck(float delay = 0)
	{
		yield return new WaitForSeconds(delay);
		if (!Puzzle.duringPuzzleRound)
		{
			EnableGUIButton();
		}
	}

	public static void ForceEnableGUIButton()
	{
		// Drops every owed block at once.
		_enableGUIButtonCounter = 0;
		blockControlMaskC.enabled = false;
	}
}

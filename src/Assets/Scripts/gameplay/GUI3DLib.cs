using UnityEngine;

// Places objects in the battle's 3D view as GUILib does on the screen: x, y, w, h are fractions of the 3D camera's view
// from its top left corner, on the plane `depth` in front of the camera, facing it. The last object made is left in tmpGO / tmpT / tmpR.
public class GUI3DLib : GUILibObject
{
	static Camera _camera;
	static float depth = 5;
	static float defaultDepth = 5;

	// The 3D battle camera (the GUI camera until one is set).
	public static Camera camera3D { get { return _camera != null ? _camera : guiCamera; } }
	public static Transform myT { get { return camera3D.transform; } }
	public static new float widthToHeight { get { return camera3D.aspect; } }
	public static float cameraLookRightAngle { get { return myT.eulerAngles.y; } }

	public static void setCamera(Camera cam, int startDepth)
	{
		_camera = cam;
		// startDepth becomes both the current depth and the one ResetCamera returns to.
		depth = defaultDepth = startDepth;
	}

	public static void ResetCamera()
	{
		depth = defaultDepth;
	}

	public static void changeDepth(float newDepth)
	{
		depth = newDepth;
	}

	// The point moved along the camera's view direction (away from it for positive z).
	public static Vector3 MoveZPos(Vector3 pos, float z)
	{
		return pos + myT.rotation * Vector3.forward * z;
	}

	static Vector3 ViewPoint(float x, float y)
	{
		// Viewport y grows upward, so 1 - y turns the top-left fraction into it. z is the distance
		// in front of the camera.
		return camera3D.ViewportToWorldPoint(new Vector3(x, 1 - y, depth));
	}

	public static Transform addPic(float x, float y, float w, float h, Material mat, Vector2[] uv)
	{
		Vector3 lowerLeft = ViewPoint(x, y + h);
		// Half sizes are the world distances between the rect's corners on the depth plane.
		GameObject go = CreateRect.Create(Vector3.Distance(lowerLeft, ViewPoint(x + w, y + h)) / 2, Vector3.Distance(lowerLeft, ViewPoint(x, y)) / 2, mat, uv, 1 << 0);
		go.name = "Pic3D";
		go.transform.position = ViewPoint(x + w / 2, y + h / 2);
		go.transform.rotation = myT.rotation;
		return Keep(go.transform);
	}

	public static Transform addPic(float x, float y, float w, float h, Texture tex, Vector2[] uv)
	{
		return addPic(x, y, w, h, NewMaterial(tex), uv);
	}

	// Puts t at the point, as it is.
	public static Transform addGO(float x, float y, Transform t)
	{
		t.position = ViewPoint(x, y);
		return Keep(t);
	}

	// Puts t over the rect, facing the camera, its mesh stretched to the rect.
	public static Transform addGO(float x, float y, float w, float h, Transform t)
	{
		MeshFilter filter = t.GetComponent<MeshFilter>();
		Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
		Vector3 lowerLeft = ViewPoint(x, y + h);
		Vector3 size = local.size;
		t.rotation = myT.rotation;
		// Stretches the mesh's own size to the rect's world size. An axis of zero size keeps scale
		// 1, and z stays 1.
		t.localScale = new Vector3(size.x > 0 ? Vector3.Distance(lowerLeft, ViewPoint(x + w, y + h)) / size.x : 1, size.y > 0 ? Vector3.Distance(lowerLeft, ViewPoint(x, y)) / size.y : 1, 1);
		// Shifts by the scaled, turned bounds centre, so the mesh's centre lands on the rect's
		// centre, not its pivot.
		t.position = ViewPoint(x + w / 2, y + h / 2) - t.rotation * Vector3.Scale(t.localScale, local.center);
		return Keep(t);
	}
}

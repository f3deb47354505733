/*
 * Builds flat meshes in the z = 0 plane and wraps each one in a new GameObject that carries a
 * MeshFilter and a MeshRenderer. The shapes are subdivided grids, three-column bars, three- and
 * nine-slice borders, triangle-fan polygons and vertex-coloured masks with fading edges. The two
 * Freeze methods work differently: they rewrite the mesh of an existing object so that its current
 * rendered size is stored in the vertex positions, then reset its scale and rotation. Every method
 * that creates an object stores the new renderer in the static tmpR, and some also fill tmpGO or
 * tmpMesh, so these shared fields describe only the most recent call.
 */
using UnityEngine;

public class CreateMesh
{
    /// <summary>
    /// Renderer of the object most recently created by any method here. It is overwritten on each
    /// call, so read it right after the call that made it.
    /// </summary>
    public static Renderer tmpR;
    /// <summary>
    /// Mesh of the last mask built by CreateMask or CreateMaskBlock; no other method sets it.
    /// </summary>
    public static Mesh tmpMesh;
    public static MeshFilter tmpMeshFilter;
    /// <summary>
    /// Last GameObject built by the texture overload of CreatePoly, CreateMask or CreateMaskBlock.
    /// The other builders return their object without storing it.
    /// </summary>
    public static GameObject tmpGO;
    /// <summary>
    /// Scratch arrays written by FreezeRectTransform. The texture overload of CreatePoly also
    /// writes newUV, while the Material overload uses a local of the same name.
    /// </summary>
    protected static Vector3[] newVertices;
    protected static Vector2[] newUV;
    protected static int[] newTriangles;
	
	public CreateMesh()
	{}

    /// <summary>
    /// Tint copied into the materials of CreateHPBarRect, CreateFlexibleBorderVert and
    /// CreateFlexibleBorder when they are built. Changing it later does not recolour objects
    /// already made.
    /// </summary>
    public static Color color = Color.white;
	
	/// <summary>
	/// Builds a grid of widthPortion by heightPortion cells centred on the origin. The vertex at
	/// row i, column j is stored at i * (widthPortion + 1) + j, with rows running bottom to top.
	/// Both portions must be positive, and innerUV needs at least four entries. Example: totalWidth
	/// 4 with widthPortion 2 gives w = 2 and columns at x = -2, 0, 2.
	/// </summary>
	public static GameObject CreateRects( float totalWidth , float totalHeight , int widthPortion , int heightPortion , Material mat , Vector2[] innerUV )
	{
		float height = -totalHeight / 2.0f;
		float width = -totalWidth / 2.0f;
		float w = (totalWidth) / widthPortion;
		float h = (totalHeight) / heightPortion;
		Vector3[] vertices = new Vector3[ (heightPortion + 1) * (widthPortion + 1) ];
		Vector2[] uv = new Vector2[ (heightPortion + 1) * (widthPortion + 1) ];
		int[] tri = new int[ heightPortion * widthPortion * 6 ];
		int j = 0;
		for( int i = 0 ; i <= heightPortion ; ++i )
		{
			for( j = 0 ; j <= widthPortion ; ++j )
			{
				vertices[ i * (widthPortion + 1) + j ] = new Vector3( width + j * w , height + i * h , 0 );
				// u runs linearly from innerUV[0].x at the left column to innerUV[3].x at the
				// right. v starts at innerUV[0].y and steps by (innerUV[2].y - innerUV[3].y) /
				// heightPortion per row.
				uv[ i * (widthPortion + 1) + j ] = new Vector2( j * ( innerUV[3].x - innerUV[0].x ) / widthPortion + innerUV[0].x , i * ( innerUV[2].y - innerUV[3].y ) / heightPortion + innerUV[0].y );
			}
		}
		
		// j is reused here as the write position into tri, advancing six indices per cell.
		j = 0;
		for( int i = 0 ; i < heightPortion ; ++i )
		{
			for( int k = 0 ; k < widthPortion ; ++k )
			{
				// Each cell becomes two triangles that share its bottom-right to top-left
				// diagonal: (bottom-left, top-left, bottom-right) and (bottom-right, top-left,
				// top-right). With widthPortion 2, the first cell gives 0, 3, 1 and 1, 3, 4.
				tri[ j ] = i * (widthPortion + 1) + k;
				tri[ j + 1 ] = (i + 1) * (widthPortion + 1) + k;
				tri[ j + 2 ] = i * (widthPortion + 1) + 1 + k;
				
				tri[ j + 3 ] = i * (widthPortion + 1) + 1 + k;
				tri[ j + 4 ] = (i + 1) * (widthPortion + 1) + k;
				tri[ j + 5 ] = (i + 1) * (widthPortion + 1) + 1 + k;

				j += 6;
			}
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = tri;
		
		GameObject go = new GameObject();
		go.AddComponent<MeshFilter>().mesh = mesh;
		
		tmpR = go.AddComponent<MeshRenderer>();
		// sharedMaterial assigns mat itself, so every grid built from the same material shares it.
		// The other builders edit tmpR.material instead.
		tmpR.sharedMaterial = mat;

		return go;
	}
	
	/// <summary>
	/// Builds a three-column bar centred on the origin. The inner edges sit at ±0.25 * halfWidth
	/// while the texture splits at u = 0.25 and 0.75, so each side column takes 3/8 of the width
	/// but only a quarter of the texture. Example: halfWidth 2 puts the column edges at x = -2,
	/// -0.5, 0.5, 2.
	/// </summary>
	public static GameObject CreateHPBarRect( float halfWidth , float halfHeight, Texture texture=null)
	{
	   Vector3[] vertices = new Vector3[]
	   {
		new Vector3( -halfWidth , -halfHeight , 0 ),
		new Vector3( -halfWidth , halfHeight , 0 ),
		new Vector3( -halfWidth * 0.25f , halfHeight , 0 ),
		new Vector3( -halfWidth * 0.25f , -halfHeight , 0 ),
		new Vector3( halfWidth * 0.25f , halfHeight , 0 ),
		new Vector3( halfWidth * 0.25f , -halfHeight , 0 ),
		new Vector3( halfWidth , halfHeight , 0 ),
		new Vector3( halfWidth , -halfHeight , 0 ),
	   };
		
	  Vector2[] uv = new Vector2[]
	  {
		new Vector2( 0 , 0 ),
		new Vector2( 0 , 1 ),
		new Vector2( 0.25f , 1 ),
		new Vector2( 0.25f , 0 ),
		new Vector2( 0.75f, 1 ),
		new Vector2( 0.75f , 0 ),
		new Vector2( 1 , 1 ),
		new Vector2( 1 , 0 ),
	  };
		
	 
	 
	  // Vertices alternate between the bottom and top edges column by column. Each quad (0-1-2-3,
	  // 3-2-4-5, 5-4-6-7) is therefore two triangles with the same winding as the first.
	  int[] tri = new int[]
	  {
		0 , 1 , 2 , // 1st Triangle in which the Rect consists of
		0 , 2 , 3 , // 2nd Triangle
		3 , 2 , 4 ,
		3 , 4 , 5 ,
		5 , 4, 6 ,
		5 , 6 , 7
	  };
		

	  Mesh mesh = new Mesh();
	  mesh.vertices = vertices;
	  mesh.uv = uv;
	  mesh.triangles = tri;
	  
	  GameObject go = new GameObject();
	  go.AddComponent<MeshFilter>().mesh = mesh;
	  
	  // Reading .material gives this renderer its own material instance, so the texture, GUI
	  // shader and tint set here do not affect other objects.
	  tmpR = go.AddComponent<MeshRenderer>();
	  tmpR.material.mainTexture = texture;
	  tmpR.material.shader = GUILibObject.currentGUIShader;
	  tmpR.material.color = color;

	
	  return go;
	}
	
	/// <summary>
	/// Stores the current world-space size of t's renderer bounds in a new bar mesh, then clears
	/// scale and rotation so that size is not applied twice. The inner columns sit at ±halfWidth *
	/// (1 - 0.5 / localScale.x), and the return value is the distance between them. Example: bounds
	/// width 4 and localScale.x 4 give halfWidth 2, inner x = ±1.75 and a return of 3.5.
	/// localScale.x must be above 0.5 for the inner edges to stay on their own sides.
	/// </summary>
	public static float FreezeHPBarTransform( Transform t )
	{
		// bounds is the world-space box, so it already includes scale and any rotation. A rotated
		// object therefore contributes its axis-aligned size.
		Vector3 size = t.renderer.bounds.size;
		float halfWidth = size.x / 2.0f;
		float halfHeight = size.y / 2.0f;
		float targetScale = t.localScale.x;
		Vector3[] vertices = new Vector3[]
	   {
		new Vector3( -halfWidth , -halfHeight , 0 ),
		new Vector3( -halfWidth , halfHeight , 0 ),
		new Vector3( -halfWidth * (1-0.5f/targetScale) , halfHeight , 0 ),
		new Vector3( -halfWidth * (1-0.5f/targetScale) , -halfHeight , 0 ),
		new Vector3( halfWidth  * (1-0.5f/targetScale), halfHeight , 0 ),
		new Vector3( halfWidth  * (1-0.5f/targetScale) , -halfHeight , 0 ),
		new Vector3( halfWidth , halfHeight , 0 ),
		new Vector3( halfWidth , -halfHeight , 0 ),
	   };
		
	  Vector2[] uv = new Vector2[]
	  {
		new Vector2( 0 , 0 ),
		new Vector2( 0 , 1 ),
		new Vector2( 0.25f , 1 ),
		new Vector2( 0.25f , 0 ),
		new Vector2( 0.75f, 1 ),
		new Vector2( 0.75f , 0 ),
		new Vector2( 1 , 1 ),
		new Vector2( 1 , 0 ),
	  };
		
	 
	 
	  int[] tri = new int[]
	  {
		0 , 1 , 2 , // 1st Triangle in which the Rect consists of
		0 , 2 , 3 , // 2nd Triangle
		3 , 2 , 4 ,
		3 , 4 , 5 ,
		5 , 4, 6 ,
		5 , 6 , 7
	  };
	  // The mesh is rewritten through .mesh, which gives this object its own mesh copy rather than
	  // editing a shared asset.
	  Mesh mesh = t.gameObject.GetComponent<MeshFilter>().mesh;
	  mesh.vertices = vertices;
	  mesh.uv = uv;
	  mesh.triangles = tri;
	  // Scale and world rotation are reset only after the vertices already carry the size.
	  // RecalculateBounds then refreshes the mesh bounds to match the new positions.
	  t.localScale = new Vector3( 1 , 1 , 1 );
	  t.rotation = Quaternion.identity;
	  mesh.RecalculateBounds();
		
		return halfWidth * (1-0.5f/targetScale) * 2;
	}
	
	/// <summary>
	/// Single-quad version of FreezeHPBarTransform. It writes a centred quad matching t's current
	/// world bounds, with UVs covering the full 0 to 1 range, then resets scale and rotation. It
	/// fills the static scratch arrays, so their contents change on each call.
	/// </summary>
	public static void FreezeRectTransform( Transform t )
	{
		newVertices = new Vector3[4];
		newUV = new Vector2[4];
		Vector3 size = t.renderer.bounds.size;
		float halfWidth = size.x / 2.0f;
		float halfHeight = size.y / 2.0f;
		newTriangles = new int[]
	  {
		0 , 1 , 2,
		0 , 2 , 3		
	  };
		
		newVertices[0] = new Vector3( -halfWidth , -halfHeight , 0 );
		newVertices[1] = new Vector3( -halfWidth , halfHeight , 0 );
		newVertices[2] = new Vector3( halfWidth , halfHeight , 0 );
		newVertices[3] = new Vector3( halfWidth , -halfHeight , 0 );
		newUV[0] = new Vector2( 0 , 0 );
		newUV[1] = new Vector2( 0 , 1 );
		newUV[2] = new Vector2( 1 , 1 );
		newUV[3] = new Vector2( 1 , 0 );
		Mesh mesh = t.gameObject.GetComponent<MeshFilter>().mesh;
		mesh.vertices = newVertices;
		mesh.uv = newUV;
		mesh.triangles = newTriangles;
		t.localScale = new Vector3( 1 , 1 , 1 );
		t.rotation = Quaternion.identity;
		mesh.RecalculateBounds();
	}

    public static Transform[] MakeGrass(Transform t)
    {
        return null;
    }
	
    /// <summary>
    /// Copies the caller's vertices, and uv when given, into new arrays, then triangulates them as
    /// a fan from vertex 0. A null uv gives every vertex the UV (0, 0). A supplied uv array should
    /// have one entry per vertex.
    /// </summary>
    public static GameObject CreatePoly( Vector3[] vertices , Material mat , Vector2[] uv = null )
	{
		Vector3[] newVertices = new Vector3[vertices.Length];
		for( int i = 0 ; i < vertices.Length ; ++i )
		{
			newVertices[i] = vertices[i];
		}
        Vector2[] newUV = null;
		if( uv != null )
        {
            newUV = new Vector2[uv.Length];
            for (int i = 0; i < uv.Length; ++i)
            {
                newUV[i] = uv[i];
            }
        }
        else
        {
            newUV = new Vector2[vertices.Length];
            for( int i = 0 ; i < newUV.Length ; ++i )
            {
                newUV[i] = new Vector2(0, 0);
            }
        }
				

		// Makes a fan of n - 2 triangles (0, i + 1, i + 2); five vertices give 0,1,2 then 0,2,3
		// then 0,3,4. This covers the polygon only when every edge is visible from vertex 0, as in
		// a convex polygon, and the vertices are in order. Three vertices make one triangle and
		// two make none; fewer than two give a negative array size, which throws.
		int[] tri = new int[(vertices.Length-2) * 3];
		int pos = 0;
		for( int i = 0 ; i < vertices.Length-2 ; ++i )
		{
			tri[pos++] = 0;
			tri[pos++] = i+1;
			tri[pos++] = i+2;
		}
		Mesh mesh = new Mesh();
		mesh.vertices = newVertices;
		mesh.uv = newUV;
		mesh.triangles = tri;
		
		GameObject go = new GameObject();
		go.AddComponent<MeshFilter>().mesh = mesh;
		
		tmpR = go.AddComponent<MeshRenderer>();
		tmpR.material = mat;
		
		return go;
	}
    /// <summary>
    /// Uses the same copy and fan triangulation as the Material overload, but textures the result
    /// with the current GUI shader in opaque white rather than the static color. The result is also
    /// left in tmpGO. Here uv has no default, and the UV array is written into the static newUV
    /// field.
    /// </summary>
    public static GameObject CreatePoly(Vector3[] vertices, Texture texture, Vector2[] uv)
    {
        Vector3[] newVertices = new Vector3[vertices.Length];
        for (int i = 0; i < vertices.Length; ++i)
        {
            newVertices[i] = vertices[i];
        }
        if (uv != null)
        {
            newUV = new Vector2[uv.Length];
            for (int i = 0; i < uv.Length; ++i)
            {
                newUV[i] = uv[i];
            }
        }
        else
        {
            newUV = new Vector2[vertices.Length];
            for (int i = 0; i < newUV.Length; ++i)
            {
                newUV[i] = new Vector2(0, 0);
            }
        }


        int[] tri = new int[(vertices.Length - 2) * 3];
        int pos = 0;
        for (int i = 0; i < vertices.Length - 2; ++i)
        {
            tri[pos++] = 0;
            tri[pos++] = i + 1;
            tri[pos++] = i + 2;
        }
        Mesh mesh = new Mesh();
        mesh.vertices = newVertices;
        mesh.uv = newUV;
        mesh.triangles = tri;

        tmpGO = new GameObject();
        tmpGO.AddComponent<MeshFilter>().mesh = mesh;

        tmpR = tmpGO.AddComponent<MeshRenderer>();
        tmpR.material.mainTexture = texture;
        tmpR.material.shader = GUILibObject.currentGUIShader;
        tmpR.material.color = new Color(1, 1, 1, 1);

        return tmpGO;
    }


    /// <summary>
    /// Builds a vertical three-slice strip. The bottom and top caps keep height cornerWidth
    /// whatever halfHeight is and map to v 0 to 0.25 and 0.75 to 1, while the middle band
    /// stretches. Example: halfHeight 3 with cornerWidth 1 gives rows at y = -3, -2, 2, 3.
    /// cornerWidth must not exceed halfHeight, or the middle rows cross.
    /// </summary>
    public static GameObject CreateFlexibleBorderVert( float halfWidth ,  float halfHeight ,  float cornerWidth, Texture texture=null )
	{
		Vector3[] vertices = new Vector3[]
	   {
		new Vector3( -halfWidth , -halfHeight , 0 ),
		new Vector3( -halfWidth , -halfHeight + cornerWidth , 0 ),
		new Vector3( -halfWidth , halfHeight - cornerWidth, 0 ),
		new Vector3( -halfWidth , halfHeight , 0 ),
		new Vector3( halfWidth , halfHeight , 0 ),
		new Vector3( halfWidth , halfHeight - cornerWidth , 0 ),
		new Vector3( halfWidth , -halfHeight + cornerWidth , 0 ),
		new Vector3( halfWidth , -halfHeight , 0 ),
	   };
		
	  Vector2[] uv = new Vector2[]
	  {
		new Vector2( 0 , 0 ),
		new Vector2( 0 , 0.25f ),
		new Vector2( 0 , 0.75f ),
		new Vector2( 0 , 1 ),
		new Vector2( 1 , 1 ),
		new Vector2( 1 , 0.75f ),
		new Vector2( 1 , 0.25f),
		new Vector2( 1 , 0 ),
	  };
		
	 
	 
	  // Vertices 0-3 climb the left edge and 4-7 descend the right edge, so row k pairs left
	  // vertex k with right vertex 7 - k. Each pair of triangles below fills one row, from bottom
	  // to top.
	  int[] tri = new int[]
	  {
		0 , 1 , 6 , // 1st Triangle in which the Rect consists of
		0 , 6 , 7 , // 2nd Triangle
		1 , 2 , 5 , // 1st Triangle in which the Rect consists of
		1 , 5 , 6 , // 2nd Triangle
		2 , 3 , 4 ,
		2 , 4 , 5					
	  };
		

	  Mesh mesh = new Mesh();
	  mesh.vertices = vertices;
	  mesh.uv = uv;
	  mesh.triangles = tri;
	  
	  GameObject go = new GameObject();
	  go.AddComponent<MeshFilter>().mesh = mesh;
	  
	  tmpR = go.AddComponent<MeshRenderer>();
	  tmpR.material.mainTexture = texture;
	  tmpR.material.shader = GUILibObject.currentGUIShader;
	  tmpR.material.color = color;

	
	  return go;
	}
	
	/// <summary>
	/// Builds a nine-slice panel. The corners keep size cornerWidth by cornerHeight, the edges
	/// stretch in one direction and the centre in both, with UV cuts at 0.25 and 0.75. Example:
	/// halfWidth 5 with cornerWidth 1 puts the columns at x = -5, -4, 4, 5. When insideThisUV is
	/// given, the 0 to 1 UVs are replaced by whatever MathLib.FindUVInsideUV returns for that
	/// Float4.
	/// </summary>
	public static GameObject CreateFlexibleBorder( float halfWidth , float halfHeight , float cornerWidth , float cornerHeight, Texture texture=null , Float4 insideThisUV=null)
	{
		// Vertices 0-11 walk the outer boundary clockwise from the bottom-left corner: up the left
		// edge, along the top, down the right and back along the bottom. Vertices 12-15 are the
		// inner corners: bottom-left, top-left, top-right, bottom-right.
		Vector3[] vertices = new Vector3[]
	    {
			new Vector3( -halfWidth , -halfHeight , 0 ),
			new Vector3( -halfWidth , -halfHeight + cornerHeight , 0 ),
			new Vector3( -halfWidth , halfHeight - cornerHeight, 0 ),
			new Vector3( -halfWidth , halfHeight , 0 ),
			new Vector3( -halfWidth + cornerWidth , halfHeight , 0 ),
			new Vector3( halfWidth - cornerWidth , halfHeight , 0 ),
			new Vector3( halfWidth , halfHeight , 0 ),
			new Vector3( halfWidth , halfHeight - cornerHeight , 0 ),
			new Vector3( halfWidth , -halfHeight + cornerHeight , 0 ),
			new Vector3( halfWidth , -halfHeight , 0 ),
			new Vector3( halfWidth - cornerWidth , -halfHeight , 0 ),
			new Vector3( -halfWidth + cornerWidth , -halfHeight , 0 ),
			new Vector3( -halfWidth + cornerWidth , -halfHeight + cornerHeight , 0 ),
			new Vector3( -halfWidth + cornerWidth , halfHeight - cornerHeight, 0 ),
			new Vector3( halfWidth - cornerWidth , halfHeight - cornerHeight, 0 ),
			new Vector3( halfWidth - cornerWidth , -halfHeight + cornerHeight , 0 ),
	    };
		
	    Vector2[] uv = new Vector2[]
	    {
			new Vector2( 0 , 0 ),
			new Vector2( 0 , 0.25f ),
			new Vector2( 0 , 0.75f ),
			new Vector2( 0 , 1 ),
			new Vector2( 0.25f ,1 ),
			new Vector2( 0.75f , 1 ),
			new Vector2( 1 , 1 ),
			new Vector2( 1 , 0.75f ),
			new Vector2( 1 , 0.25f ),
			new Vector2( 1 , 0 ),
			new Vector2( 0.75f , 0 ),
			new Vector2( 0.25f , 0 ),
			new Vector2( 0.25f , 0.25f ),
			new Vector2( 0.25f , 0.75f ),
			new Vector2( 0.75f , 0.75f ),
			new Vector2( 0.75f , 0.25f ),
	    };
		
		if( insideThisUV != null )
		{
			uv = MathLib.FindUVInsideUV( uv , insideThisUV );
		}
	 
	 
	    // Eighteen triangles, two per cell, filled column by column: the left column bottom to
	    // top, then the middle column, then the right column.
	    int[] tri = new int[]
	    {
			0 , 1 , 12 , // 1st Triangle in which the Rect consists of
			0 , 12 , 11 , // 2nd Triangle
			1 , 2 , 13 ,
			1 , 13 , 12 ,
			2 , 3 , 4 ,
			2 , 4 , 13 ,
			11 , 12 , 15 , // 1st Triangle in which the Rect consists of
			11 , 15 , 10 , // 2nd Triangle
			12 , 13 , 14 ,
			12 , 14 , 15 ,
			13 , 4 , 5 ,
			13 , 5 , 14 ,
			10 , 15 , 8 ,
			10 , 8 , 9 ,
			15 , 14 , 7 ,
			15 , 7 , 8 ,
			14 , 5 , 6 ,
			14 , 6 , 7 ,
	    };
		

	  Mesh mesh = new Mesh();
	  mesh.vertices = vertices;
	  mesh.uv = uv;
	  mesh.triangles = tri;
	  
	  GameObject go = new GameObject();
	  go.AddComponent<MeshFilter>().mesh = mesh;
	  
	  tmpR = go.AddComponent<MeshRenderer>();
	  tmpR.material.mainTexture = texture;
	  tmpR.material.shader = GUILibObject.currentGUIShader;
	  tmpR.material.color = color;
	
	  return go;
	}
	
	/// <summary>
	/// Builds a dark overlay covering outterRect, with a hole at innerRect and a soft edge around
	/// it. The Float4 fields are used as left (x), top (y), right (z) and bottom (w). The band from
	/// outterRect to the grown rect is solid at alpha, the band from the grown rect to innerRect
	/// fades to alpha 0, and innerRect itself gets no triangles. Example: outer (0,10,10,0), inner
	/// (4,6,6,4) and width 1 give solid cover out to 3 and a fade from 3 to 4.
	/// </summary>
	public static GameObject CreateMask( Float4 outterRect, Float4 innerRect, float innerMaskWidth , float alpha = 0.8f )
	{
		// x and w decrease and y and z increase by innerMaskWidth, then each side is clamped to
		// outterRect separately. An inner rect near an edge simply loses fade width on that side;
		// for example, inner left 0.5 with width 1 clamps from -0.5 to 0.
		Float4 newInnerRect = new Float4( innerRect.x-innerMaskWidth , innerRect.y+innerMaskWidth , innerRect.z+innerMaskWidth , innerRect.w-innerMaskWidth );
		if( newInnerRect.x < outterRect.x )
		{
			newInnerRect.x = outterRect.x;
		}
		if( newInnerRect.y > outterRect.y )
		{
			newInnerRect.y = outterRect.y;
		}
		if( newInnerRect.z > outterRect.z )
		{
			newInnerRect.z = outterRect.z;
		}
		if( newInnerRect.w < outterRect.w )
		{
			newInnerRect.w = outterRect.w;
		}
		Vector3[] vertices = new Vector3[]{
			new Vector3( outterRect.x , outterRect.w , 0 ) ,
			new Vector3( outterRect.x , outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.w , 0 ),
			
			new Vector3( newInnerRect.x , newInnerRect.w , 0 ),
			new Vector3( newInnerRect.x , newInnerRect.y , 0 ),
			new Vector3( newInnerRect.z , newInnerRect.y , 0 ),
			new Vector3( newInnerRect.z , newInnerRect.w , 0 ),
			
			new Vector3( innerRect.x , innerRect.w , 0 ),
			new Vector3( innerRect.x , innerRect.y , 0 ),
			new Vector3( innerRect.z , innerRect.y , 0 ),
			new Vector3( innerRect.z , innerRect.w , 0 ),
		};
		int[] triangles = new int[]{
			0 , 1 , 5 , // mask 1
			0 , 5 , 4 ,
			5 , 1 , 2 , // mask 2
			5 , 2 , 6 ,
			6 , 2 , 7 , // mask 3
			7 , 2 , 3 ,
			0 , 4 , 7 , // mask 4
			0 , 7 , 3 ,
			
			
			4 , 5 , 9 , // 2-inner-1 1st triangle
			4 , 9 , 8 ,
			9 , 5 , 6 , // 2-inner-1 2nd
			9 , 6 , 10 ,
			10 , 6 , 11 ,
			11 , 6 , 7 ,
			4 , 8 , 11 ,
			4 , 11 , 7
			
			};
		// Colours are set per vertex: the outer and grown rings carry alpha and the innerRect ring
		// carries 0, so the inner band's triangles blend from dark to clear.
		Color[] colors = new Color[]{
			new Color( 0 , 0 , 0 , alpha ) ,
			new Color( 0 , 0 , 0 , alpha ),
			new Color( 0 , 0 , 0 , alpha ),
			new Color( 0 , 0 , 0 , alpha ),
			
			new Color( 0 , 0 , 0 , alpha ),
			new Color( 0 , 0 , 0 , alpha ),
			new Color( 0 , 0 , 0 , alpha ),
			new Color( 0 , 0 , 0 , alpha ),
			
			new Color( 0 , 0 , 0 , 0 ),
			new Color( 0 , 0 , 0 , 0 ),
			new Color( 0 , 0 , 0 , 0 ),
			new Color( 0 , 0 , 0 , 0 ),
		};
		
		// The mesh has positions, colours and triangles but no UVs, and its shader is looked up by
		// name.
		tmpMesh = new Mesh();
		tmpMesh.vertices = vertices;
		tmpMesh.colors = colors;
		tmpMesh.triangles = triangles;
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().mesh = tmpMesh;
		
	    tmpR = tmpGO.AddComponent<MeshRenderer>();
	    tmpR.material.shader = Shader.Find("Eltator/VertexColor");

		return tmpGO;
	}
	
	/// <summary>
	/// Builds a dark block over outterRect, using the same Float4 sides as CreateMask.
	/// facingDirection picks which sides get a fading strip of width innerMaskWidth: 0 none, 1
	/// right, 2 bottom, 3 left, 4 top, 5 right and bottom, 6 left and bottom, 7 left and top, 8
	/// right and top. The solid part shrinks by innerMaskWidth on each faded side, so the strips
	/// stay inside outterRect. Values outside 0 to 8 match no case and leave vertices, triangles
	/// and colors null.
	/// </summary>
	public static GameObject CreateMaskBlock( Float4 outterRect , int facingDirection, float innerMaskWidth = 0.1f, float alpha = 0.8f )
	{
        Vector3[] vertices = null;
		int[] triangles = null;
		Color[] colors = null;
		switch( facingDirection )
		{
			case 0:
			vertices = new Vector3[]{
			new Vector3( outterRect.x , outterRect.w , 0 ) ,
			new Vector3( outterRect.x , outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.w , 0 ),
		    };
			 // Each do { } while (false) runs its body exactly once and only groups the
			 // assignment.
			 do
			 {
		    	triangles = new int[]
		    	{
					0 , 1 , 2 , // 1st Triangle in which the Rect consists of
					0 , 2 , 3 , // 2nd Triangle
		    	};
			 }while(false);
			 
		     do
			 {
		    	colors = new Color[]
		    	{
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
		    	};
			 }while(false);
			break;
			case 1:
			// Vertices 2 and 3 mark the solid edge at z - innerMaskWidth, and 4 and 5 mark the
			// outer edge. The outer edge gets alpha 0, so the strip fades toward the right.
			vertices = new Vector3[]{
			new Vector3( outterRect.x , outterRect.w , 0 ) ,
			new Vector3( outterRect.x , outterRect.y , 0 ),
			new Vector3( outterRect.z-innerMaskWidth , outterRect.y , 0 ),
			new Vector3( outterRect.z-innerMaskWidth , outterRect.w , 0 ),
			new Vector3( outterRect.z , outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.w , 0 ),
		    };
			 do
			 {
		    	triangles = new int[]
		    	{
					0 , 1 , 2 , // 1st Triangle in which the Rect consists of
					0 , 2 , 3 , // 2nd Triangle
					3 , 2 , 4 ,
					3 , 4 , 5 ,
		    	};
			 }while(false);
			 
		     do
			 {
		    	colors = new Color[]
		    	{
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
		    	};
			 }while(false);
			break;
			case 2:
			vertices = new Vector3[]{
			new Vector3( outterRect.x , outterRect.w + innerMaskWidth , 0 ) ,
			new Vector3( outterRect.x , outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.w + innerMaskWidth , 0 ),
			new Vector3( outterRect.x , outterRect.w  , 0 ),
			new Vector3( outterRect.z , outterRect.w  , 0 ),
		    };
			 do
			 {
		    	triangles = new int[]
		    	{
					0 , 1 , 2 , // 1st Triangle in which the Rect consists of
					0 , 2 , 3 , // 2nd Triangle
					4 , 0 , 3 ,
					4 , 3 , 5 ,
		    	};
			 }while(false);
			 
		     do
			 {
		    	colors = new Color[]
		    	{
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
		    	};
			 }while(false);
			break;
			case 3:
			vertices = new Vector3[]{
			new Vector3( outterRect.x + innerMaskWidth, outterRect.w , 0 ) ,
			new Vector3( outterRect.x + innerMaskWidth, outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.w , 0 ),
			new Vector3( outterRect.x , outterRect.y  , 0 ),
			new Vector3( outterRect.x , outterRect.w  , 0 ),
		    };
			 do
			 {
		    	triangles = new int[]
		    	{
					0 , 1 , 2 , // 1st Triangle in which the Rect consists of
					0 , 2 , 3 , // 2nd Triangle
					5 , 4 , 1 ,
					5 , 1 , 0 ,
		    	};
			 }while(false);
			 
		     do
			 {
		    	colors = new Color[]
		    	{
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
		    	};
			 }while(false);
			break;
			case 4:
			vertices = new Vector3[]{
			new Vector3( outterRect.x , outterRect.w , 0 ) ,
			new Vector3( outterRect.x , outterRect.y - innerMaskWidth, 0 ),
			new Vector3( outterRect.z , outterRect.y - innerMaskWidth, 0 ),
			new Vector3( outterRect.z , outterRect.w , 0 ),
			new Vector3( outterRect.x , outterRect.y  , 0 ),
			new Vector3( outterRect.z , outterRect.y  , 0 ),
		    };
			 do
			 {
		    	triangles = new int[]
		    	{
					0 , 1 , 2 , // 1st Triangle in which the Rect consists of
					0 , 2 , 3 , // 2nd Triangle
					1 , 4 , 5 ,
					1 , 5 , 2 ,
		    	};
			 }while(false);
			 
		     do
			 {
		    	colors = new Color[]
		    	{
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
		    	};
			 }while(false);
			break;
			case 5:
			// The bottom strip (6, 0, 3, 5) and the right strip (3, 2, 4, 5) are trapezoids
			// sharing the diagonal from inner corner 3 to outer corner 5. The corner therefore
			// fades with no gap or overlap.
			vertices = new Vector3[]{
			new Vector3( outterRect.x , outterRect.w + innerMaskWidth   , 0 ) ,
			new Vector3( outterRect.x , outterRect.y  , 0 ),
			new Vector3( outterRect.z - innerMaskWidth, outterRect.y  , 0 ),
			new Vector3( outterRect.z - innerMaskWidth , outterRect.w + innerMaskWidth  , 0 ),
			
			new Vector3( outterRect.z , outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.w  , 0 ),
			new Vector3( outterRect.x , outterRect.w   , 0 ),
		    };
			 do
			 {
		    	triangles = new int[]
		    	{
					0 , 1 , 2 , // 1st Triangle in which the Rect consists of
					0 , 2 , 3 , // 2nd Triangle
					
					6 , 0 , 3 ,
					6 , 3 , 5 ,
					
					3 , 2 , 4 ,
					3 , 4 , 5 ,
		    	};
			 }while(false);
			 
		     do
			 {
		    	colors = new Color[]
		    	{
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
		    	};
			 }while(false);
			break;
			case 6:
			// As in case 5, the left strip (5, 4, 1, 0) and the bottom strip (5, 0, 3, 6) meet
			// along the diagonal from vertex 5 to vertex 0.
			vertices = new Vector3[]{
			new Vector3( outterRect.x + innerMaskWidth , outterRect.w + innerMaskWidth  , 0 ) ,
			new Vector3( outterRect.x + innerMaskWidth , outterRect.y , 0 ),
			new Vector3( outterRect.z , outterRect.y, 0 ),
			new Vector3( outterRect.z , outterRect.w + innerMaskWidth, 0 ),
			
			new Vector3( outterRect.x , outterRect.y  , 0 ),
			new Vector3( outterRect.x , outterRect.w   , 0 ),
			new Vector3( outterRect.z , outterRect.w  , 0 ),
		    };
			 do
			 {
		    	triangles = new int[]
		    	{
					0 , 1 , 2 , // 1st Triangle in which the Rect consists of
					0 , 2 , 3 , // 2nd Triangle
					
					5 , 4 , 1 ,
					5 , 1 , 0 ,
					
					5 , 0 , 3 ,
					5 , 3 , 6 ,
		    	};
			 }while(false);
			 
		     do
			 {
		    	colors = new Color[]
		    	{
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
		    	};
			 }while(false);
			break;
			case 7:
			// The left strip (5, 4, 1, 0) and the top strip (4, 6, 2, 1) meet along the diagonal
			// from vertex 4 to vertex 1.
			vertices = new Vector3[]{
			new Vector3( outterRect.x + innerMaskWidth , outterRect.w  , 0 ) ,
			new Vector3( outterRect.x + innerMaskWidth , outterRect.y - innerMaskWidth, 0 ),
			new Vector3( outterRect.z , outterRect.y - innerMaskWidth, 0 ),
			new Vector3( outterRect.z , outterRect.w , 0 ),
			new Vector3( outterRect.x , outterRect.y  , 0 ),
			new Vector3( outterRect.x , outterRect.w , 0 ),
			new Vector3( outterRect.z , outterRect.y , 0 ),
		    };
			 do
			 {
		    	triangles = new int[]
		    	{
					0 , 1 , 2 , // 1st Triangle in which the Rect consists of
					0 , 2 , 3 , // 2nd Triangle
					5 , 4 , 1 ,
					5 , 1 , 0 ,
					4 , 6 ,1 ,
					1 , 6 , 2 ,
		    	};
			 }while(false);
			 
		     do
			 {
		    	colors = new Color[]
		    	{
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
		    	};
			 }while(false);
			break;
			case 8:
			// The right strip (3, 2, 5, 6) and the top strip (1, 4, 5, 2) meet along the diagonal
			// from vertex 2 to vertex 5.
			vertices = new Vector3[]{
			new Vector3( outterRect.x , outterRect.w , 0 ) ,
			new Vector3( outterRect.x , outterRect.y - innerMaskWidth, 0 ),
			new Vector3( outterRect.z - innerMaskWidth, outterRect.y - innerMaskWidth , 0 ),
			new Vector3( outterRect.z - innerMaskWidth , outterRect.w  , 0 ),
			new Vector3( outterRect.x , outterRect.y  , 0 ),
			new Vector3( outterRect.z , outterRect.y  , 0 ),
			new Vector3( outterRect.z , outterRect.w , 0 ),
		    };
			 do
			 {
		    	triangles = new int[]
		    	{
					0 , 1 , 2 , // 1st Triangle in which the Rect consists of
					0 , 2 , 3 , // 2nd Triangle
					3 , 2 , 5 ,
					3 , 5 , 6 ,
					1 , 4 , 5 ,
					1 , 5 , 2 ,
		    	};
			 }while(false);
			 
		     do
			 {
		    	colors = new Color[]
		    	{
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,alpha),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
			    	new Color(0,0,0,0),
		    	};
			 }while(false);
			break;
		}
		
		// Built the same way as CreateMask: positions, per-vertex colours and triangles with no
		// UVs, and a shader found by name. The result is left in tmpMesh and tmpGO as well as
		// being returned.
		tmpMesh = new Mesh();
		tmpMesh.vertices = vertices;
		tmpMesh.colors = colors;
		tmpMesh.triangles = triangles;
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().mesh = tmpMesh;
		
	    tmpR = tmpGO.AddComponent<MeshRenderer>();
	    tmpR.material.shader = Shader.Find("Eltator/VertexColor");
		

		return tmpGO;
	}
	
	
}

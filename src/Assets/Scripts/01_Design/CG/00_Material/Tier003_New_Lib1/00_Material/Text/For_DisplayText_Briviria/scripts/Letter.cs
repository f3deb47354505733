/*
 * Turns its GameObject into one textured quad. init places the object at the given world position
 * and builds a unit square extending right and down from that point. It then applies the caller's
 * four UVs and the given texture to the square.
 */
using UnityEngine;

public class Letter : MonoBehaviour {
	public Mesh mesh;
	
	// init the char with uv, texture and position.
	public void init(Vector2[] uv, Vector3 vertex, Texture texture){
		transform.position = vertex;
		Vector3[] vertices = new Vector3[4];
		
		vertices[0] = new Vector3(0, -1, 0);
		vertices[1] = new Vector3(0, 0, 0);
		vertices[2] = new Vector3(1, 0, 0);
		vertices[3] = new Vector3(1, -1, 0);
		
        Vector2[] UVs = new Vector2[4];
		for(int i=0; i<4; i++){
			UVs[i] = uv[i];
		}
		
        // The quad is two triangles, 0-1-2 and 0-2-3, and uv must supply at least four entries in
        // the same corner order.
        int[] squareIndices = new int[]{0,1,2, 0,2,3};	
		
        mesh = new Mesh();
        
        mesh.vertices = vertices;
        mesh.uv = UVs;
        mesh.triangles = squareIndices;
		
        GetComponent<MeshFilter>().mesh = mesh;
		GetComponent<Renderer>().material.mainTexture = texture;
	}
}

/*
 * Builds a straight staircase as a procedural mesh and can enclose it in two side walls and a
 * sloping ceiling. Create lays out one tread and one riser per step in local space, starting at
 * the origin and climbing toward +z and +y, and returns a GameObject with a MeshFilter and
 * MeshRenderer. CreateWithWall makes an empty root, adds three quads through CreateRect.Create
 * sized from the same step count and dimensions, then calls Create and parents everything under
 * the root so it moves as one.
 */
using UnityEngine;

public class CreateStair : MonoBehaviour
{

    /// <summary>
    /// The walls stand at x = 0 and x = stepWidth, run the full depth numOfStep * stepDepth and
    /// reach numOfStep * stepHeight + wallHeight. The ceiling slopes from wallHeight at z = 0 to
    /// that full height at the far end, so it stays wallHeight above the line from the bottom step
    /// to the top.
    /// </summary>
    public static Transform CreateWithWall(int numOfStep, float stepWidth, float stepHeight, float stepDepth, float wallHeight, Texture wallTex = null, Texture ceilingTex = null, Texture stairTex = null)
    {
        Transform rt = new GameObject().transform;
        GameObject tmpG = CreateRect.Create(new Vector3[] { new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, numOfStep * stepHeight + wallHeight, 0.0f), new Vector3(0.0f, numOfStep * stepHeight + wallHeight, numOfStep * stepDepth), new Vector3(0.0f, 0.0f, numOfStep * stepDepth) }, wallTex);
        tmpG.transform.parent = rt;
        tmpG = CreateRect.Create(new Vector3[] { new Vector3(stepWidth, 0.0f, 0.0f), new Vector3(stepWidth, 0.0f, numOfStep * stepDepth), new Vector3(stepWidth, numOfStep * stepHeight + wallHeight, numOfStep * stepDepth), new Vector3(stepWidth, numOfStep * stepHeight + wallHeight, 0.0f) }, wallTex);
        tmpG.transform.parent = rt;
        tmpG = CreateRect.Create(new Vector3[] { new Vector3(stepWidth, wallHeight, 0.0f), new Vector3(stepWidth, numOfStep * stepHeight + wallHeight, numOfStep * stepDepth), new Vector3(0.0f, numOfStep * stepHeight + wallHeight, numOfStep * stepDepth), new Vector3(0.0f, wallHeight, 0.0f) }, ceilingTex);
        tmpG.transform.parent = rt;
        // The stair mesh uses the same dimensions, so it fits between the walls.
        tmpG = Create(numOfStep, stepWidth, stepHeight, stepDepth, stairTex);
        tmpG.transform.parent = rt;
        return rt;
    }
    public static GameObject Create(int numOfStep, float stepWidth, float stepHeight, float stepDepth, Texture stairTex = null)
    {
        /// ---- arrange vertices
        Vector3[] tmpVectors = new Vector3[numOfStep * 8];	    /// 8 points for each step, less than 65000
        Vector2[] tmpUV = new Vector2[numOfStep * 8];

        /// create mesh triangles
        int[] tmpIndex = new int[numOfStep * 4 * 3];	    /// 2 rectangles per step, 2 triangles each
        float tmpHeight = 0.0f, tmpDepth = 0.0f;
        int tmpPointIndex = 0, tmpUVIndex = 0, tmpTriangleIndex = 0;
        // Each step adds a tread at the current height, running forward by stepDepth from
        // tmpDepth, and then a riser at the new depth, rising by stepHeight. Example with
        // stepDepth 0.3 and stepHeight 0.2: step 0 has its tread at y 0 from z 0 to 0.3 and its
        // riser at z 0.3 from y 0 to 0.2; step 1 has its tread at y 0.2 from z 0.3 to 0.6.
        for (int i = 0; i < numOfStep; i++)
        {
            tmpVectors[tmpPointIndex++] = new Vector3(0.0f, tmpHeight, tmpDepth);
            tmpVectors[tmpPointIndex++] = new Vector3(stepWidth, tmpHeight, tmpDepth);

            tmpDepth += stepDepth;
            tmpVectors[tmpPointIndex++] = new Vector3(0.0f, tmpHeight, tmpDepth);
            tmpVectors[tmpPointIndex++] = new Vector3(stepWidth, tmpHeight, tmpDepth);
            // Vertices 4 and 5 repeat the positions of 2 and 3 so the riser can carry its own UVs.
            tmpVectors[tmpPointIndex++] = new Vector3(0.0f, tmpHeight, tmpDepth);
            tmpVectors[tmpPointIndex++] = new Vector3(stepWidth, tmpHeight, tmpDepth);

            tmpHeight += stepHeight;
            tmpVectors[tmpPointIndex++] = new Vector3(0.0f, tmpHeight, tmpDepth);
            tmpVectors[tmpPointIndex++] = new Vector3(stepWidth, tmpHeight, tmpDepth);

            tmpUV[tmpUVIndex++] = new Vector2(0.0f, 0.0f);
            tmpUV[tmpUVIndex++] = new Vector2(1.0f, 0.0f);
            tmpUV[tmpUVIndex++] = new Vector2(0.0f, 1.0f);
            tmpUV[tmpUVIndex++] = new Vector2(1.0f, 1.0f);
            tmpUV[tmpUVIndex++] = new Vector2(0.0f, 0.0f);
            // Riser UVs cover only a third of the texture in each direction, while tread UVs cover
            // all of it.
            tmpUV[tmpUVIndex++] = new Vector2(1.0f / 3.0f, 0.0f);
            tmpUV[tmpUVIndex++] = new Vector2(0.0f, 1.0f / 3.0f);
            tmpUV[tmpUVIndex++] = new Vector2(1.0f / 3.0f, 1.0f / 3.0f);

            // Each step's vertices start at i * 8, so both of its quads are indexed from that
            // base.
            int tmp1 = i * 8;
            tmpIndex[tmpTriangleIndex++] = 0 + tmp1;
            tmpIndex[tmpTriangleIndex++] = 2 + tmp1;
            tmpIndex[tmpTriangleIndex++] = 1 + tmp1;
            tmpIndex[tmpTriangleIndex++] = 1 + tmp1;
            tmpIndex[tmpTriangleIndex++] = 2 + tmp1;
            tmpIndex[tmpTriangleIndex++] = 3 + tmp1;

            tmpIndex[tmpTriangleIndex++] = 4 + tmp1;
            tmpIndex[tmpTriangleIndex++] = 6 + tmp1;
            tmpIndex[tmpTriangleIndex++] = 5 + tmp1;
            tmpIndex[tmpTriangleIndex++] = 5 + tmp1;
            tmpIndex[tmpTriangleIndex++] = 6 + tmp1;
            tmpIndex[tmpTriangleIndex++] = 7 + tmp1;
        }
        /// create main property
        Mesh tmpMesh = new Mesh();
        tmpMesh.vertices = tmpVectors;
        tmpMesh.uv = tmpUV;
        tmpMesh.triangles = tmpIndex;
        /// set to go
        GameObject rt = new GameObject();
        rt.AddComponent<MeshFilter>().mesh = tmpMesh;
        Renderer tmpR = rt.AddComponent<MeshRenderer>();
        tmpR.material.mainTexture = stairTex;
        // The stair uses whatever shader GUILibObject.currentGUIShader holds at call time, tinted
        // white.
        tmpR.material.shader = GUILibObject.currentGUIShader;
        tmpR.material.color = Color.white;

        return rt;
    }
}

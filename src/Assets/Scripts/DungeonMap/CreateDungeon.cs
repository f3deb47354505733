/*
 * Builds dungeon geometry from quads. CreateTunnel takes two grid points that share an x or z
 * coordinate and makes a floor, a ceiling and two walls across the tiles between them. Each is a
 * separate GameObject from CreateRect.Create, placed at the world position of the midpoint. The
 * texture tiling of each quad is set through CreateRect.tmpR right after its own Create call,
 * before the next quad is made.
 */
using UnityEngine;

public class CreateDungeon
{
    public static void Create()
    {
        return;
    }

    /// <summary>
    /// Chooses the axis by comparing x: equal x gives a tunnel along z, and any other case is built
    /// along x, with only the x coordinates setting its length. The endpoints are sorted so
    /// minPoint is the lower one, whatever order they are passed in.
    /// </summary>
    public static void CreateTunnel(Int3 fromPos, Int3 toPos, Texture floorTex = null, Texture ceilingTex = null, Texture wallTex = null)    /// x and z only, y = 0
    {
        Int3 minPoint, maxPoint;
        if (fromPos.x == toPos.x)   /// fromPos.z=20, toPos.z=40, so minPoint.z = 20, maxPoint.z = 39, middlePoint.z = 39+20/2
        {
            if (fromPos.z < toPos.z)
            {
                minPoint = fromPos;
                maxPoint = toPos;
            }
            else
            {
                minPoint = toPos;
                maxPoint = fromPos;
            }
            maxPoint.z -= 1;    /// each tile size = 5.1851845
            // maxPoint is lowered by one only to get this half length, then restored. Example: z
            // from 20 to 40 gives (39 - 20) / 2 * 5.1851845 = 49.26, so the quads run ±49.26 about
            // their centre, 19 tiles long.
            float tmpMiddleZ = (maxPoint.z - minPoint.z) / 2.0f * 5.1851845f;
            maxPoint.z += 1;
            // inner holds the four corners at the -z end and outer those at +z; index 0 is low at
            // -x, 1 high at -x, 2 high at +x, 3 low at +x. The ±2.5925922 half width is half the
            // tile size, so the tunnel is one tile wide.
            Vector3[] inner = { new Vector3(-2.5925922f, -2.0691814f, -tmpMiddleZ), new Vector3(-2.5925922f, 2.0691814f, -tmpMiddleZ), new Vector3(2.5925922f, 2.0691814f, -tmpMiddleZ), new Vector3(2.5925922f, -2.0691814f, -tmpMiddleZ) };
            Vector3[] outer = { new Vector3(-2.5925922f, -2.0691814f, tmpMiddleZ), new Vector3(-2.5925922f, 2.0691814f, tmpMiddleZ), new Vector3(2.5925922f, 2.0691814f, tmpMiddleZ), new Vector3(2.5925922f, -2.0691814f, tmpMiddleZ) };
            GameObject tmpG;

            /// floor
            tmpG = CreateRect.Create(new Vector3[] { inner[0], outer[0], outer[3], inner[3] }, floorTex);
            // All four quads get this same position: the midpoint of minPoint and the restored
            // maxPoint, turned into world space by DungeonTerrain.GetWorldPos_MiddleY.
            tmpG.transform.position = DungeonTerrain.GetWorldPos_MiddleY((minPoint + maxPoint) / 2.0f);    /// set position
            // Tiling along the length is maxPoint - minPoint - 1 repeats, 40 - 20 - 1 = 19 in the
            // example, one per tile of the 19-tile quad; across it stays 1 because the tunnel is
            // one tile wide.
            CreateRect.tmpR.material.mainTextureScale = new Vector2(1f, maxPoint.z - minPoint.z - 1);
            /// ceiling
            tmpG = CreateRect.Create(new Vector3[] { inner[2], outer[2], outer[1], inner[1] }, ceilingTex);
            tmpG.transform.position = DungeonTerrain.GetWorldPos_MiddleY((minPoint + maxPoint) / 2.0f);
            CreateRect.tmpR.material.mainTextureScale = new Vector2(1f, maxPoint.z - minPoint.z - 1);
            /// fromPos_side
            tmpG = CreateRect.Create(new Vector3[] { inner[0], inner[1], outer[1], outer[0] }, wallTex);
            tmpG.transform.position = DungeonTerrain.GetWorldPos_MiddleY((minPoint + maxPoint) / 2.0f);
            CreateRect.tmpR.material.mainTextureScale = new Vector2(1f, maxPoint.z - minPoint.z - 1);
            /// toPos_side
            tmpG = CreateRect.Create(new Vector3[] { outer[3], outer[2], inner[2], inner[3] }, wallTex);
            tmpG.transform.position = DungeonTerrain.GetWorldPos_MiddleY((minPoint + maxPoint) / 2.0f);
            CreateRect.tmpR.material.mainTextureScale = new Vector2(1f, maxPoint.z - minPoint.z - 1);
        }
        else
        {
            if (fromPos.x < toPos.x)   /// fromPos.x=20, toPos.x=40, so minPoint.x = 20, maxPoint.x = 39, middlePoint.x = 39+20/2
            {
                minPoint = fromPos;
                maxPoint = toPos;
            }
            else
            {
                minPoint = toPos;
                maxPoint = fromPos;
            }
            maxPoint.x -= 1;    /// each tile size = 5.1851845
            // Same half-length rule as the z branch, measured on x.
            float tmpMiddleX = (maxPoint.x - minPoint.x) / 2.0f * 5.1851845f;
            maxPoint.x += 1;
            // Here inner sits at -x and outer at +x; corners 0 and 1 are at z = +half width and 2
            // and 3 at z = -half width, so the floor and ceiling index patterns from the z branch
            // still pick the low and high corners.
            Vector3[] inner = { new Vector3(-tmpMiddleX, -2.0691814f, 2.5925922f), new Vector3(-tmpMiddleX, 2.0691814f, 2.5925922f), new Vector3(-tmpMiddleX, 2.0691814f, -2.5925922f), new Vector3(-tmpMiddleX, -2.0691814f, -2.5925922f) };
            Vector3[] outer = { new Vector3(tmpMiddleX, -2.0691814f, 2.5925922f), new Vector3(tmpMiddleX, 2.0691814f, 2.5925922f), new Vector3(tmpMiddleX, 2.0691814f, -2.5925922f), new Vector3(tmpMiddleX, -2.0691814f, -2.5925922f) };
            GameObject tmpG;

            /// --- floor
            tmpG = CreateRect.Create(new Vector3[] { inner[0], outer[0], outer[3], inner[3] }, floorTex);
            tmpG.transform.position = DungeonTerrain.GetWorldPos_MiddleY((minPoint + maxPoint) / 2.0f);    /// set position
            CreateRect.tmpR.material.mainTextureScale = new Vector2(1f, maxPoint.x - minPoint.x - 1);
            /// --- ceiling
            tmpG = CreateRect.Create(new Vector3[] { inner[2], outer[2], outer[1], inner[1] }, ceilingTex);
            tmpG.transform.position = DungeonTerrain.GetWorldPos_MiddleY((minPoint + maxPoint) / 2.0f);
            CreateRect.tmpR.material.mainTextureScale = new Vector2(1f, maxPoint.x - minPoint.x - 1);
            /// --- fromPos_side
            tmpG = CreateRect.Create(new Vector3[] { inner[0], inner[1], outer[1], outer[0] }, wallTex);
            tmpG.transform.position = DungeonTerrain.GetWorldPos_MiddleY((minPoint + maxPoint) / 2.0f);
            CreateRect.tmpR.material.mainTextureScale = new Vector2(1f, maxPoint.x - minPoint.x - 1);
            /// ---- toPos_side
            tmpG = CreateRect.Create(new Vector3[] { outer[3], outer[2], inner[2], inner[3] }, wallTex);
            tmpG.transform.position = DungeonTerrain.GetWorldPos_MiddleY((minPoint + maxPoint) / 2.0f);
            CreateRect.tmpR.material.mainTextureScale = new Vector2(1f, maxPoint.x - minPoint.x - 1);
        }
    }

    public static void CreateRoom()
    {
        return;
    }

    public static void CreateIntersection(Int3 pos)
    {
        return;
    }
}

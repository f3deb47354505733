/*
 * Builds and scrolls a water scene as a RepeatTerrain. Create sets the shared move speed, a short
 * camera clip and fog, then spawns four floor tiles, eight towers per side and four background
 * layers. _UpdateMove slides everything toward negative z and moves passed pieces to the front.
 * After MyTerrain.timePerMove seconds it unhooks itself and enters the battle zone. Each tower has
 * a rest height; a recycled tower reappears one unit below it and climbs back while moving.
 */
using UnityEngine;

public class WaterTerrain : RepeatTerrain
{
    public Material backGround0_Mat;
    public Material backGround1_Mat;
    public Material backGround2_Mat;
    public Transform backGround3T;
    /// <summary>
    /// Rest height per tower, indexed like the tower arrays, so the length must be at least the
    /// eight towers Create spawns.
    /// </summary>
    public float[] oriLeftY = new float[10];
    public float[] oriRightY = new float[10];

    public override void Create()
    {
        MyTerrain.moveSpeed = 5f;

        //custom parameters
        LabyrinthCamera.thisCamera.farClipPlane = 71f;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0f, 0.05882353f, 0.05882353f, 1);

        towerZDifference = 3f;
        leftTower_Ts = new Transform[8];
        rightTower_Ts = new Transform[8];


        floor_T = new Transform[4];
        _highestFloorID = 3;

        for (int i = 0; i < 4; ++i)
        {
            floor_T[i] = Transform.Instantiate(roadPrefab, new Vector3(-10f, 8f, 3.2845f + 16.38f * i), Quaternion.Euler(-90f, 0f, 0f)) as Transform;
            floor_T[i].localScale = new Vector3(0.35f, 0.3f, 0.3f);
            floor_T[i].parent = MyTerrain.myT;
        }

        for (int i = 0; i < leftTower_Ts.Length; ++i)
        {

            // 8 minus a value from 6 to 9 gives a rest height between -1 and 2.
            oriLeftY[i] = 8f - Random.Range(6f, 9f);
            // Towers are spaced 7.5 apart in z (3 × 2.5) with no jitter, so the eight per side run
            // from 4.2845 to 56.7845; left x falls between about -38.46 and -20.46.
            leftTower_Ts[i] = Transform.Instantiate(towerPrefab, new Vector3(-13.462963f - Random.Range(7f, 25f), oriLeftY[i], 4.2845f  + i * towerZDifference*2.5f), Quaternion.identity) as Transform;
            leftTower_Ts[i].parent = MyTerrain.myT;

        }

        for (int i = 0; i < rightTower_Ts.Length; ++i)
        {
            oriRightY[i] = 8f - Random.Range(6f, 9f);
            rightTower_Ts[i] = Transform.Instantiate(towerPrefab, new Vector3(-6.537037f + Random.Range(7f, 25f), oriRightY[i], 4.2845f + i * towerZDifference * 2.5f), Quaternion.identity) as Transform;
            rightTower_Ts[i].parent = MyTerrain.myT;
        }

        GUI3DLib.changeDepth(70);
        GUI3DLib.addPic(-0.0005f, 0f, 1.001f, 0.755f, backGround0_Mat, new Float4(0f, 0f, 1f, 0.924f));
        // The code reads JO.tmpT and JO.tmpGO right after each addPic and before the next one,
        // parenting what they hold under the terrain and putting it on layer 10, the value of
        // SymbolicConstant.LABCAMERALAYER.
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;

        GUI3DLib.changeDepth(69);
        GUI3DLib.addPic(-0.0005f, 0f, 1.001f, 0.200f, backGround1_Mat, new Float4(0f, 0f, 1f, 0.924f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;

        GUI3DLib.changeDepth(68);
        GUI3DLib.addPic(-0.0005f,0f, 1.001f, 0.44419163f,backGround2_Mat,new Float4(0f,0f,1f,0.924f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;

        GUI3DLib.changeDepth(67);
        Transform go_T = GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.66666f, Transform.Instantiate(backGround3T) as Transform);
        go_T.parent = MyTerrain.myT;

        GUI3DLib.changeDepth(5);

    }

    protected override void _UpdateMove()
    {
        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove)
        {
            UpdateControl.myEvent -= this._UpdateMove;

            //Change scene
            Labyrinth.instance.EnterBattleZone(true);
            return;
        }
        for (int i = 0; i < leftTower_Ts.Length; ++i)
        {
            // A tower below its rest height climbs by frame time, about one unit per second, while
            // still moving forward; at or above it, y is held at the rest height. A recycled tower
            // starting one unit low is back in about a second, some five units of z at speed 5.
            if (leftTower_Ts[i].position.y < oriLeftY[i])
            {
                leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x,leftTower_Ts[i].position.y + Time.deltaTime, leftTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            }
            else
            {
                leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, oriLeftY[i], leftTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            }
            if (rightTower_Ts[i].position.y < oriRightY[i])
            {
                rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, rightTower_Ts[i].position.y + Time.deltaTime, rightTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            }
            else
            {
                rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, oriRightY[i], rightTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            }
        }

        // A passed tower jumps ahead by 3 × 8 × 2 = 48 in z and restarts one unit below its rest
        // height. Each side keeps its own index and recycles at most one tower per frame.
        if (leftTower_Ts[_lowestLeftTowerID].position.z < 7.6729097f)
        {
            leftTower_Ts[_lowestLeftTowerID].position = new Vector3(leftTower_Ts[_lowestLeftTowerID].position.x, oriLeftY[_lowestLeftTowerID] - 1, leftTower_Ts[_lowestLeftTowerID].position.z + towerZDifference * leftTower_Ts.Length * 2);
            if (++_lowestLeftTowerID >= leftTower_Ts.Length)
                _lowestLeftTowerID = 0;

        }
        if (rightTower_Ts[_lowestRightTowerID].position.z < 7.6729097f)
        {
            rightTower_Ts[_lowestRightTowerID].position = new Vector3(rightTower_Ts[_lowestRightTowerID].position.x, oriRightY[_lowestRightTowerID] - 1, rightTower_Ts[_lowestRightTowerID].position.z + towerZDifference * rightTower_Ts.Length * 2);
            if (++_lowestRightTowerID >= rightTower_Ts.Length)
                _lowestRightTowerID = 0;

        }

        for (int i = 0; i < 4; ++i)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }
        // Same floor recycling as the tower terrain: the threshold is 3.2845 - 16.38, and the
        // passed tile moves 16.38 past the farthest one.
        if (floor_T[_lowestFloorID].position.z < -13.095499f)
        {
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 16.38f);
            if (++_lowestFloorID == 4)
            {
                _lowestFloorID = 0;
            }
            if (_lowestFloorID == 0)
            {
                _highestFloorID = 3;
            }
            else
            {
                _highestFloorID = _lowestFloorID - 1;
            } 
        }
    }
}

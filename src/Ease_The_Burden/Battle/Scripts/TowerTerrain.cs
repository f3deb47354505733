/*
 * Builds and scrolls a tower scene as a RepeatTerrain. Create sets the shared move speed, camera
 * clip and fog, then spawns four floor tiles, six towers per side and the layered backgrounds,
 * recording each tower's spawn height. _UpdateMove slides floors and towers toward negative z and
 * moves the rearmost piece ahead of the rest. After MyTerrain.timePerMove seconds it unhooks
 * itself from UpdateControl.myEvent and enters the battle zone. Update bobs every tower around its
 * recorded height, so it relies on Create having filled the tower and height arrays.
 */
using UnityEngine;

public class TowerTerrain : RepeatTerrain 
{
    public Transform background1T;
    public Transform background2T;
    public Transform background3T;
    public Transform background4T;
    public Transform background5T;
	public GameObject background1_GO;
	public GameObject background2_GO;
	public GameObject background3_GO;
	
	/// <summary>
	/// Spawn heights, indexed like leftTower_Ts and rightTower_Ts; Update adds the bob offset to
	/// these rather than to the current height, so the motion never drifts.
	/// </summary>
	private float[] _leftTowerOriY;
	private float[] _rightTowerOriY;
	
	private bool specialDay = false;	
	
    public override void Create()
    {
	specialDay = false;
	
	
        MyTerrain.moveSpeed = 5.0f;
        //custom parameters
        LabyrinthCamera.thisCamera.farClipPlane = 600;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0.35294118f, 0.3960784f, 0.3960784f, 1);

        // Tiles sit 16.38 apart starting at z 3.2845, so at 3.2845, 19.6645, 35.9445 and 52.2245;
        // index 3 is farthest and anchors the first recycled tile.
        floor_T = new Transform[4];
        _highestFloorID = 3;

        // Spacing between successive towers on one side; each tower is also jittered by up to
        // ±3.25 along z.
        towerZDifference = 6.5f;
        for (int i = 0; i < 4; ++i)
        {
            floor_T[i] = Transform.Instantiate(roadPrefab, new Vector3(-10f, 8f, 3.2845f + 16.38f * i), Quaternion.Euler(-90f, 0f, 0f)) as Transform;
            floor_T[i].localScale = new Vector3(0.35f, 0.3f, 0.3f);
            floor_T[i].parent = MyTerrain.myT;
			
			if (specialDay)
		    {
		        Color c = new Color(.1f, .1f, .1f, 1);
		        Color[] colors = new Color[floor_T[i].GetComponent<MeshFilter>().mesh.colors.Length];
		        for (int m = 0; m < colors.Length; ++m)
		        {
		            colors[m] = c;
		        }
		        floor_T[i].GetComponent<MeshFilter>().mesh.colors = colors;
		    }
        }

        leftTower_Ts = new Transform[6];
        rightTower_Ts = new Transform[6];
		
		_leftTowerOriY = new float[6];
		_rightTowerOriY = new float[6];
		
        for (int i = 0; i < leftTower_Ts.Length; ++i)
        {
            // The left and right base x values lie 3.462963 either side of the floor's x of -10.
            // The random offset puts left towers between about x -31.46 and -15.46, and all towers
            // between y 2.7 and 15.7.
            leftTower_Ts[i] = Transform.Instantiate(towerPrefab, new Vector3(-13.462963f - Random.Range(2f, 18f), 7.7f + Random.Range(-5f, 8f), 4.2845f + i * towerZDifference + Random.Range(-towerZDifference / 2, towerZDifference / 2)), Quaternion.Euler(-90f, 0f,0f)) as Transform;
			
			// Recorded straight after spawning, in world space, because Update writes the world
			// position's y.
			_leftTowerOriY[i] = leftTower_Ts[i].position.y;

            leftTower_Ts[i].localScale *= 3.5f;

            leftTower_Ts[i].parent = MyTerrain.myT;
			
			if (specialDay)
		    {
		        Color c = new Color(.1f, .1f, .1f, 1);
		        Color[] colors = new Color[leftTower_Ts[i].GetComponent<MeshFilter>().mesh.colors.Length];
		        for (int m = 0; m < colors.Length; ++m)
		        {
		            colors[m] = c;
		        }
		        leftTower_Ts[i].GetComponent<MeshFilter>().mesh.colors = colors;
		    }
        }

        for (int i = 0; i < rightTower_Ts.Length; ++i)
        {
            rightTower_Ts[i] = Transform.Instantiate(towerPrefab, new Vector3(-6.537037f + Random.Range(2f, 18f), 7.7f + Random.Range(-5f, 8f), 4.2845f + i * towerZDifference + Random.Range(-towerZDifference / 2, towerZDifference / 2)), Quaternion.Euler(-90f, 0f, 0f)) as Transform;
			
			_rightTowerOriY[i] = rightTower_Ts[i].position.y;

            rightTower_Ts[i].localScale *= 3.5f;

            rightTower_Ts[i].parent = MyTerrain.myT;
			
			if (specialDay)
		    {
		        Color c = new Color(.1f, .1f, .1f, 1);
		        Color[] colors = new Color[rightTower_Ts[i].GetComponent<MeshFilter>().mesh.colors.Length];
		        for (int m = 0; m < colors.Length; ++m)
		        {
		            colors[m] = c;
		        }
		        rightTower_Ts[i].GetComponent<MeshFilter>().mesh.colors = colors;
		    }
        }

        // Each background block runs after its own changeDepth call, with values 62, 56, 52 and
        // 48, and the value returns to 5 at the end. Moving a block changes which value its
        // background is added with.
        GUI3DLib.changeDepth(62);
        Transform bg_T = Transform.Instantiate(background5T) as Transform;
		
		if (specialDay)
	    {
	        Color c = new Color(.1f, .1f, .1f, 1);
	        Color[] colors = new Color[bg_T.GetComponent<MeshFilter>().mesh.colors.Length];
	        for (int m = 0; m < colors.Length; ++m)
	        {
	            colors[m] = c;
	        }
	        bg_T.GetComponent<MeshFilter>().mesh.colors = colors;
	    }
		
        Transform[] ts = new Transform[4];
        ts = bg_T.GetComponentsInChildren<Transform>();
        // The pivot shift of -420 on z is paired with the +420 translate after addGO; the other
        // layers use the same pairing with 300, 400 and 100.
        ModifyMesh.ChangePivotPoint(bg_T.GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -420));
		
		
        Transform go_T = GUI3DLib.addGO(-0.0005f, -0.05f, 1.001f, 0.66666f, bg_T);
        bg_T.Translate(0f, 0f, 420);
        go_T.parent = MyTerrain.myT;

        GUI3DLib.changeDepth(56);
        bg_T = Transform.Instantiate(background2T) as Transform;
        ts = new Transform[4];
        ts = bg_T.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren returns bg_T itself first, so ts[0] is the root and the loop
        // covers it plus one entry per direct child; only the root is also translated.
        for (int i = 0; i < bg_T.transform.childCount + 1; ++i)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(ts[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -300));
            else
            {
                ModifyMesh.ChangePivotPoint(ts[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -300));
                ts[i].Translate(0, 0, -300);
            }
			if (specialDay)
		    {
		        Color c = new Color(.1f, .1f, .1f, 1);
		        Color[] colors = new Color[ts[i].GetComponent<MeshFilter>().mesh.colors.Length];
		        for (int m = 0; m < colors.Length; ++m)
		        {
		            colors[m] = c;
		        }
		        ts[i].GetComponent<MeshFilter>().mesh.colors = colors;
		    }
        }

        go_T = GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.66666f, bg_T);
        bg_T.Translate(0, 0, 300);
        go_T.parent = MyTerrain.myT;
        background2_GO = go_T.gameObject;
        background2_GO.AddComponent<moveBackground>();
        // The first two arguments scale with the layer's x scale (409.6 and 4096 here);
        // background3 uses half of each, -1 instead of 1, and 0.075 instead of 0.0375.
        background2_GO.GetComponent<moveBackground>().Mystart(409.6f * background2_GO.transform.localScale.x, 4096f * background2_GO.transform.localScale.x, 1, 0.0375f);

        GUI3DLib.changeDepth(52);
        bg_T = Transform.Instantiate(background3T) as Transform;
        ts = new Transform[4];
        ts = bg_T.GetComponentsInChildren<Transform>();
        for (int i = 0; i < bg_T.transform.childCount + 1; ++i)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(ts[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -400));
            else
            {
                ModifyMesh.ChangePivotPoint(ts[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -400));
                ts[i].Translate(0, 0, -400);
            }
			if (specialDay)
		    {
		        Color c = new Color(.1f, .1f, .1f, 1);
		        Color[] colors = new Color[ts[i].GetComponent<MeshFilter>().mesh.colors.Length];
		        for (int m = 0; m < colors.Length; ++m)
		        {
		            colors[m] = c;
		        }
		        ts[i].GetComponent<MeshFilter>().mesh.colors = colors;
		    }
        }

        go_T = GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.66666f, bg_T);
		
		if (specialDay)
	    {
	        Color c = new Color(.1f, .1f, .1f, 1);
	        Color[] colors = new Color[bg_T.GetComponent<MeshFilter>().mesh.colors.Length];
	        for (int m = 0; m < colors.Length; ++m)
	        {
	            colors[m] = c;
	        }
	        bg_T.GetComponent<MeshFilter>().mesh.colors = colors;
	    }
		
        bg_T.Translate(0, 0, 400);
        go_T.parent = MyTerrain.myT;
        background3_GO = go_T.gameObject;
        background3_GO.AddComponent<moveBackground>();
        background3_GO.GetComponent<moveBackground>().Mystart(204.8f * background3_GO.transform.localScale.x, 2048f * background3_GO.transform.localScale.x, -1, 0.075f);

        GUI3DLib.changeDepth(48);
        bg_T = Transform.Instantiate(background4T) as Transform;
		
        ModifyMesh.ChangePivotPoint(bg_T.GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -100));
		
        go_T = GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.66666f, bg_T);
        go_T.Translate(0, 0, 100);
        go_T.parent = MyTerrain.myT;
		
        GUI3DLib.changeDepth(5);

    }

    protected override void _UpdateMove()
    {
        // Accumulates frame time; once it passes timePerMove the method unhooks itself and enters
        // the battle zone, returning before moving anything that frame.
        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove)
        {
            UpdateControl.myEvent -= this._UpdateMove;

            //Change scene
            Labyrinth.instance.EnterBattleZone(true);
            return;
        }



        // Every tile moves by moveSpeed × frame time; at speed 5 and 60 frames per second that is
        // about 0.083 per frame.
        for (int i = 0; i < 4; ++i)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }
        // The threshold -13.095499 is the first tile's start z minus one tile length (3.2845 -
        // 16.38). The passed tile goes 16.38 past the farthest one, and the indices rotate: lowest
        // 0 and highest 3 become lowest 1 and highest 0. At most one tile is recycled per frame.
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

        for (int i = 0; i < leftTower_Ts.Length; ++i)
        {
            leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, leftTower_Ts[i].position.y, leftTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, rightTower_Ts[i].position.y, rightTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }

        // A tower that passes z 7.6729097 jumps ahead by the full row length, 6.5 × 6 = 39, plus
        // fresh jitter of up to ±3.25. Each side keeps its own index and recycles at most one
        // tower per frame.
        if (leftTower_Ts[_lowestLeftTowerID].position.z < 7.6729097f)
        {
            leftTower_Ts[_lowestLeftTowerID].position = new Vector3(leftTower_Ts[_lowestLeftTowerID].position.x, leftTower_Ts[_lowestLeftTowerID].position.y, leftTower_Ts[_lowestLeftTowerID].position.z + towerZDifference * leftTower_Ts.Length + Random.Range(-towerZDifference / 2, towerZDifference / 2));
            if (++_lowestLeftTowerID >= leftTower_Ts.Length)
                _lowestLeftTowerID = 0;

        }
        if (rightTower_Ts[_lowestRightTowerID].position.z < 7.6729097f)
        {
            rightTower_Ts[_lowestRightTowerID].position = new Vector3(rightTower_Ts[_lowestRightTowerID].position.x, rightTower_Ts[_lowestRightTowerID].position.y, rightTower_Ts[_lowestRightTowerID].position.z + towerZDifference * rightTower_Ts.Length + Random.Range(-towerZDifference / 2, towerZDifference / 2));
            if (++_lowestRightTowerID >= rightTower_Ts.Length)
                _lowestRightTowerID = 0;

        }
    }
	
	/// <summary>
	/// All towers share one phase, so they rise and fall together by up to 0.5 around their spawn
	/// height, repeating about every 6.28 seconds. This runs every frame whether or not _UpdateMove
	/// is still hooked.
	/// </summary>
	private void Update()
	{
		for (int i = 0; i < leftTower_Ts.Length; ++i)
        {
            leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, _leftTowerOriY[i] + Mathf.Sin(Time.time) / 2f, leftTower_Ts[i].position.z);
            rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, _rightTowerOriY[i] + Mathf.Sin(Time.time) / 2f, rightTower_Ts[i].position.z);
        }
	}
}

/*
 * One gem of a 6-wide, 30-slot board. It holds an element, a level of 1 or 2 and a hidden flag,
 * and redraws itself by swapping mesh UVs from MaterialLib's level-1 or level-2 tables, using
 * entry 7 while hidden. pos is its index in Puzzle.puzzleGems, kept in step by moveTo, while the
 * static positions table holds each slot's world spot. StaticInit must fill the per-piece UV
 * tables before Split shows the nine pieces prepared by init.
 */
using UnityEngine;

public class PuzzleGem : JO {
	
	public bool isHided;
	
	public bool isLockedFromEnableR;
	public bool addedLvThisRound=false; //for fixing bug, who would have guessed that one roundend event occur after another roundstart event!
	
	public int pos;
	
	public int lastPos;
	
	public Transform myT;
	public Renderer myR;
	public GameObject myGO;
	public Mesh mesh;
	
	public int element;//the element[real element]
	
	public static PuzzleGem tmpPuzzleGem;
	
	public static Vector3[] positions=new Vector3[30];
	
	public static float highestY;
	public static float yDifferenceBetweenElement;
	
	public bool markedForRemoval=false;
	
	public Vector3 oriPos;
	public int lv = 1;
	
	public Animate_Vibrate animateVibrate;
	
	public Transform[] splittedPieces_T;
	public GameObject[] splittedPieces_GO=new GameObject[9];
	public Mesh[] splittedPieces_Mesh=new Mesh[9];
	AnimateOnce_ConstVelocitys spitAnimate;
	
	public static PuzzleGem instance;
	
	
	
	/// <summary>
	/// Rows are 6 wide: pos 14 gives x 2 and y 2.
	/// </summary>
	public static int findXPos(int pos){   //convert pos from 0-29 to normal coordinate 0-5
		return pos%6;
	}
	public static int findYPos(int pos){
		return pos/6;
	}
	
	public void Split(){
		
		// Each of the nine pieces starts at the gem's position with the matching slice of this
		// element and level's texture.
		for(int i=0; i<9; i++){
			splittedPieces_T[i].position=myT.position;
			V2Array newUV;
			if(lv==1){
				newUV=(V2Array) uvByPiecesLv1[element][i];
			}
			else{
				newUV=(V2Array) uvByPiecesLv2[element][i];
			}
			
			splittedPieces_Mesh[i].uv=newUV.x;
			
			splittedPieces_GO[i].SetActive(true);
		}
		
		// The animation is driven by UpdateControl's event and ends after 0.33 seconds with
		// AniEndAction.disableGO.
		UpdateControl.myEvent+=	spitAnimate.UpdatePosition;
		spitAnimate.updateFunction=spitAnimate.UpdatePosition;
		spitAnimate.CreateEnd(0.33f,AniEndAction.disableGO,null);
	}
	
	public void init(Transform myTIn, int xPosIn, int yPosIn, int elementIn){ //xpos no use
		element=elementIn;
		myT=myTIn;
		myR=renderer;
		myGO=gameObject;
		mesh=GetComponent<MeshFilter>().mesh;
		// The slot index comes from Puzzle.puzzleGemsCounter, and the gem's current position is
		// recorded as that slot's world position, so the board layout is taken from where the gems
		// stand when init runs.
		pos=Puzzle.puzzleGemsCounter;
		lastPos=pos;
		positions[Puzzle.puzzleGemsCounter]=myT.position;
		
		animateVibrate=myGO.AddComponent<Animate_Vibrate>().init(GUILibObject.width*0.03f,4,0.2f, -1f,AniEndAction.disableGO,null);
		
		// Cuts the gem into a 3x3 set of piece transforms; each gets a random tilt of up to 30
		// degrees per axis and stays inactive until Split.
		splittedPieces_T=ModifyMesh.Split(myT, 3, 3, MaterialLib.puzzleAlpha35Mat, MaterialLib.lv1GemUV[1], -1);
		for(int i=0; i<9; i++){
			splittedPieces_T[i].eulerAngles=new Vector3(30*Random.value,30*Random.value,30*Random.value);
			splittedPieces_GO[i]=splittedPieces_T[i].gameObject;
			splittedPieces_GO[i].SetActive(false);
			splittedPieces_Mesh[i]=splittedPieces_GO[i].GetComponent<MeshFilter>().mesh;
		}
		spitAnimate=AniLib.Animate2DExplodeInit(splittedPieces_T, 2, 0.33f);
	}
	
	
	
	void Awake(){
		instance=this;
	}
	
	
	public void currentGem(){
		GUILib.changeLayer(Puzzle.fakeCurrentGem.myT, GUIDepthLayer.currentGem);
		Puzzle.fakeCurrentGem.MyStart(this);
	}
	public void endCurrentGem(int posIn){
		Puzzle.fakeCurrentGem.End(this);
		

		moveTo(posIn);
		
		GUILib.changeLayer(myT, GUIDepthLayer.puzzleGem);
		
		// Outside free-move mode, release ends the turn: if Puzzle.haveMoved is set the board is
		// checked with Puzzle.detect, otherwise the round-end coroutine starts.
		if(!Puzzle.isFreeToMoveWithinTime){
			SkillInstance.FingerUpEvent();
			
			if(Puzzle.haveMoved){
				Puzzle.detect();
			}
			else{
				CoroutineControl.instance.StartCoroutine(Puzzle.EnterEndWholeRound());
			}
		}
	}
	
	public void endCurrentGemWithoutMovingOn(int posIn){
		Puzzle.fakeCurrentGem.End(this);
		
		moveTo(posIn);
		
		
		GUILib.changeLayer(myT, GUIDepthLayer.puzzleGem);
		
		// Unlike endCurrentGem, this runs no detection or round-end step and resets the scale.
		myT.localScale=new Vector3(1,1,1);
	}
	
	
	/// <summary>
	/// Swaps this gem with the one at posIn in Puzzle.puzzleGems, assuming Puzzle.puzzleGems[pos]
	/// is this gem; only this gem's transform moves. Example: if this gem is at 3 and moves to 4,
	/// the gem from slot 4 becomes slot 3 with pos 3 and this gem takes slot 4.
	/// </summary>
	public void moveTo(int posIn){
		myT.position=new Vector3(positions[posIn].x, positions[posIn].y, myT.position.z);
		
		tmpPuzzleGem=Puzzle.puzzleGems[pos];//temp swapping pos in array. PuzzleGem's position stay the same
		Puzzle.puzzleGems[pos]=Puzzle.puzzleGems[posIn];
		Puzzle.puzzleGems[pos].pos=pos;
		

		
		Puzzle.puzzleGems[posIn]=tmpPuzzleGem;
		pos=posIn;
	}
	
	
	public void changeRandomElement(){
		// Picks uniformly from Puzzle.canOnlyHaveThisElement and drops the level back to 1.
		element=Puzzle.canOnlyHaveThisElement[((int) (Random.value*(Puzzle.canOnlyHaveThisElement.Length)))];
		
		lv=1;
		
		if(isHided){
			mesh.uv=MathLib.FindUV(MaterialLib.lv1GemUV[7]);
		}
		else{
			mesh.uv=MathLib.FindUV(MaterialLib.lv1GemUV[element]);
		}
	}
	
	public void changeRandomElementLv2(){
		
		
		element=Puzzle.canOnlyHaveThisElement[((int) (Random.value*(Puzzle.canOnlyHaveThisElement.Length)))];
		
		lv=2;
		
		if(isHided){
			mesh.uv=MathLib.FindUV(MaterialLib.lv2GemUV[7]);
		}
		else{
			mesh.uv=MathLib.FindUV(MaterialLib.lv2GemUV[element]);
		}
	}
	/// <summary>
	/// Always applies the level-1 texture of the new element, without touching lv or isHided.
	/// </summary>
	public void changeRandomElement(Transform t){
		
		element=Puzzle.canOnlyHaveThisElement[((int) (Random.value*(Puzzle.canOnlyHaveThisElement.Length)))];
		mesh.uv=MathLib.FindUV(MaterialLib.lv1GemUV[element]);
	}
	
	public void changeElement(int element){
		this.element=element;
		if(lv==1){
			if(isHided){
				mesh.uv=MathLib.FindUV(MaterialLib.lv1GemUV[7]);
			}
			else{
				mesh.uv=MathLib.FindUV(MaterialLib.lv1GemUV[element]);
			}
		}
		else{
			if(isHided){
				mesh.uv=MathLib.FindUV(MaterialLib.lv2GemUV[7]);
			}
			else{
				mesh.uv=MathLib.FindUV(MaterialLib.lv2GemUV[element]);
			}
		}
	}
	
	/// <summary>
	/// Only the level changes here; the texture stays as it is until UpdateAppearance or an element
	/// change redraws it.
	/// </summary>
	public void AddLv(){
		if(lv<2){
			lv+=1;
		}
	}
	
	public void MinusLv(){
		if(lv>1){
			lv-=1;
			if(lv==1){
				UpdateAppearance();
			}
		}
	}
	
	public void UpdateAppearance(){
		if(lv==1){
			if(isHided){
				mesh.uv=MathLib.FindUV(MaterialLib.lv1GemUV[7]);
			}
			else{
				mesh.uv=MathLib.FindUV(MaterialLib.lv1GemUV[element]);
			}
		}
		else{
			if(isHided){
				mesh.uv=MathLib.FindUV(MaterialLib.lv2GemUV[7]);
			}
			else{
				mesh.uv=MathLib.FindUV(MaterialLib.lv2GemUV[element]);
			}
		}
	}
	
	/// <summary>
	/// When a level was added this round, the element is kept and the new level is drawn instead of
	/// rerolling, which would reset lv to 1.
	/// </summary>
	public void ChangeElementBeforeMoveDown(){
		if(!addedLvThisRound){
			changeRandomElement();
		}
		else{
			addedLvThisRound=false;
			UpdateAppearance();
		}
	}
	
	public void ChangeElementBeforeMoveDown(int element){
		if(!addedLvThisRound){
			changeElement(element);
		}
		else{
			addedLvThisRound=false;
			UpdateAppearance();
		}
	}
	
	static DataItemArray[] uvByPiecesLv1;
	
	static DataItemArray[] uvByPiecesLv2;
	
	
	
	Vector2[] _GetSplitUV(Vector2[] uv){
		if(lv==1){
			switch(element){
				case 1: return null;
				case 2: return null;
				case 3: return null;
				case 4: return null;
				case 5: return null;
				case 6: return null;
			}
		}
		else{
			switch(element){
				case 1: return null;
				case 2: return null;
				case 3: return null;
				case 4: return null;
				case 5: return null;
				case 6: return null;
			}
		}
		return null;
	}
	
	public static void StaticInit(Mesh[] m){
		// Slot 0 of each table stays empty; elements 1 to 6 each get nine pieces of four UVs.
		uvByPiecesLv1=new DataItemArray[7];
		uvByPiecesLv2=new DataItemArray[7];
		for(int element=1; element<7; element++){
			uvByPiecesLv1[element]=new DataItemArray(9);  //split to 9 pieces
			uvByPiecesLv2[element]=new DataItemArray(9);  //split to 9 pieces
			for(int pieces=0; pieces<9; pieces++){
				uvByPiecesLv1[element][pieces]=new V2Array(4);
				uvByPiecesLv2[element][pieces]=new V2Array(4);
			}
		}
		
		for(int element=1; element<5; element++){
			for(int pieces=0; pieces<9; pieces++){
				
				for(int aw=0; aw<4; aw++){
					V2Array uvArrayLv1=(V2Array) uvByPiecesLv1[element][pieces];
					V2Array uvArrayLv2=(V2Array) uvByPiecesLv2[element][pieces];
					
					// Elements 1-4 sit in one atlas row at x steps of 0.25, with level 2 half the
					// atlas lower; element 3 at level 2 shifts by (0.5, -0.5).
					uvArrayLv1[aw]=m[pieces].uv[aw]+new Vector2((0.25f*(element-1)), 0);
					uvArrayLv2[aw]=m[pieces].uv[aw]+new Vector2((0.25f*(element-1)), -0.5f);
				}
			}
		}

		for(int element=5; element<7; element++){
			for(int pieces=0; pieces<9; pieces++){
				for(int i=0; i<4; i++){
					V2Array uvArrayLv1=(V2Array) uvByPiecesLv1[element][pieces];
					V2Array uvArrayLv2=(V2Array) uvByPiecesLv2[element][pieces];
					
					// Elements 5 and 6 use the next row down (-0.25), with level 2 at -0.75.
					uvArrayLv1[i]=new Vector2(m[pieces].uv[i].x, m[pieces].uv[i].y)+new Vector2((0.25f*(element-5)), -0.25f);
					uvArrayLv2[i]=new Vector2(m[pieces].uv[i].x, m[pieces].uv[i].y)+new Vector2((0.25f*(element-5)), -0.75f);
				}
			}
		}
	}
}

using UnityEngine;

public class MoveToTargetPos : JO {
	
	public Transform[] gem=new Transform[30];
	public Vector3[] targetPos=new Vector3[30];
	float[] halfDistance=new float[30];
	float[] velocityLastFrame=new float[30];
	float[] travelledDistance=new float[30];
	float[] timePassed=new float[30];
	
	public int posCounter;
	
	public float acceleration;
	
	float tmpDistance;
	
	
	
	public event VoidDelegate eventCalledWhenEnd;
	
	/// <summary>
	/// Awake leaves the new mover disabled; call Init, then enable it.
	/// </summary>
	public static MoveToTargetPos CreateInstance(){
		return new GameObject().AddComponent<MoveToTargetPos>();
	}
	
	/// <summary>
	/// The arrays are kept by reference and reordered while moving, so the caller's arrays change.
	/// numOfItem must not exceed 30, the size of the internal per-item arrays.
	/// </summary>
	public void Init(Transform[] t, Vector3[] targetPos, int numOfItem){
		gem=t;
		this.targetPos=targetPos;
		posCounter=numOfItem;
	}
	
	void Awake(){
		acceleration=5;
		enabled=false;
	}
	
	/// <summary>
	/// halfDistance is measured on enable, so Init must come first.
	/// </summary>
	void OnEnable(){
		for(i=0; i<posCounter; i++){
			halfDistance[i]=(gem[i].position.y-targetPos[i].y)/2;
			velocityLastFrame[i]=0;
			travelledDistance[i]=0;
			timePassed[i]=0;
		}
	}
	
	void Update () {
		for(i=0; (int) i<posCounter; i++){
			
			if(gem[i].position.y>targetPos[i].y){
				timePassed[i]+=Time.deltaTime;
				// Same two-phase motion as MovePuzzleGem: accelerate to the midpoint, then
				// decelerate with a minimum step of 0.05.
				if(travelledDistance[i]<=halfDistance[i]){
					
					velocityLastFrame[i]+=acceleration*timePassed[i];
					tmpDistance=velocityLastFrame[i]*Time.deltaTime;
					
					travelledDistance[i]+=tmpDistance;
					
					if(travelledDistance[i]>=halfDistance[i]){
						timePassed[i]=0;
					}
				}
				else{
					velocityLastFrame[i]-=acceleration*timePassed[i];
					tmpDistance=velocityLastFrame[i]*Time.deltaTime;
					
					if(tmpDistance<=0.05f){
						tmpDistance=0.05f;
					}
				}
				
				gem[i].position=new Vector3(gem[i].position.x, gem[i].position.y-tmpDistance, gem[i].position.z);
				
				if(gem[i].position.y<targetPos[i].y){  //calculate last distance
					gem[i].position=targetPos[i];
					// The finished entry is swapped with the last live one, and i is stepped back
					// to process it this frame.
					posCounter-=1;
					
					gem[i]=gem[posCounter];  //replace with the last i for loop to run
					
					targetPos[i]=targetPos[posCounter];
					
					halfDistance[i]=halfDistance[posCounter];
					velocityLastFrame[i]=velocityLastFrame[posCounter];
					travelledDistance[i]=travelledDistance[posCounter];
					timePassed[i]=timePassed[posCounter];
					
					
					i=i-1; //-1 to offset the last <i+=1>   so that it is still using that i
				}
			}
			else{
				gem[i].position=targetPos[i];
				posCounter-=1;
				
				gem[i]=gem[posCounter];  //replace with the last i for loop to run //cant be ==0 because minus posCounter earlier
				
				targetPos[i]=targetPos[posCounter];
				
				halfDistance[i]=halfDistance[posCounter];
				velocityLastFrame[i]=velocityLastFrame[posCounter];
				travelledDistance[i]=travelledDistance[posCounter];
				timePassed[i]=timePassed[posCounter];
				
				
				i=i-1; //-1 to offset the last <i+=1>   so that it is still using that i
			}
		}
		
		
		
		// Ending is reported only through eventCalledWhenEnd; this component does not disable
		// itself.
		if(posCounter==0 && eventCalledWhenEnd!=null){
			eventCalledWhenEnd();
		}
    }
	
	public void MyDestroy(){
		Destroy(gameObject);
	}
}

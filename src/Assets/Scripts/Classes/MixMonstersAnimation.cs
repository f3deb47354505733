/*
 * Plays a timed cut-in sequence that ends with a monster appearing. Init builds CutInGroup
 * children stacked down the screen and turns Update on a frame later. Update drives time up at 2
 * per second to fade the line and background materials in. At 1.9 it creates a dark backdrop
 * (background2) and a light bar, hooks UpdateLastEffect onto UpdateControl.myEvent and sets step
 * to 2 so time runs back down. UpdateLastEffect widens and then shrinks the light, calls
 * CreateMonster and closes the cut-ins. The monster's light animation calls GoToDestroyStep, which
 * swaps in DestroyStep to fade the backdrop and destroy this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MixMonstersAnimation : MonoBehaviour {
	
	/// <summary>
	/// Parallel lists: entry i of CutInGroup_T is the transform of the object whose CutInGroup
	/// component is entry i of CutInGroup.
	/// </summary>
	List<Transform> 					CutInGroup_T;
	List<CutInGroup> 					CutInGroup;
	List<float> 						angles;
	
	public GameObject 					line_GO, background_GO, light_GO, light_GO2;
	public GameObject 					finishedEffect;
	public Transform 					finalMonster_t;
	
	public Material 					line_Mat, bg_Mat;
	
	public static MixMonstersAnimation 	instance;
		
	public GameObject 					background2;
		
	/// <summary>
	/// Position and scale per key, read by the fixed Init calls; any key used there must be present
	/// or the lookup throws KeyNotFoundException.
	/// </summary>
	public Dictionary<int, Vector3> 	monsterCutIn_Position = new Dictionary<int, Vector3>(){
		{ 163, new Vector3( 1.1f, 0.5f, 0) },
		{ 166, new Vector3( -1.1f, -0.4f, 0) },
		{ 169, new Vector3( 0.75f, -0.5f, 0) },
		{ 172, new Vector3( -0.7f, 0.4f, 0) },
		{ 175, new Vector3(	0.6f, 0, 0) }
	};
	
	public Dictionary<int, Vector3> 	monsterCutIn_Scale = new Dictionary<int, Vector3>(){		
		{ 163, new Vector3( 2, 2, 2 ) },
		{ 166, new Vector3( 2, 2, 2 ) },
		{ 169, new Vector3( 2, 2, 2 ) },
		{ 172, new Vector3( 2, 2, 2 ) },
		{ 175, new Vector3( 2, 2, 2 ) }
	};
	
	public ParticleSystem fireBack;
	public ParticleSystem fireFront;
	public ParticleSystem frame;
	
	/// <summary>
	/// Fade-phase clock: it rises while step is 1, falls once step is 2, and also scrolls the line
	/// texture.
	/// </summary>
	float 								time;
	/// <summary>
	/// Used first by UpdateLastEffect to time the light, from 0 to past 170; StopParticle resets it
	/// to -3 for DestroyStep.
	/// </summary>
	float 								timeOfLastStep;
	float 								lightSize;
	/// <summary>
	/// Stays 1 while fading in and becomes 2 once background2 and light_GO exist, so that setup
	/// runs once and time reverses.
	/// </summary>
	int 								step = 1;		

	public void Init( int monsterCount  )
	{		
		instance = this;
		
		line_GO = Resources.Load("CutIn/EleLine") as GameObject;
		background_GO = Resources.Load("CutIn/Background") as GameObject;
		
		// These are copies, so the color and offset changes below leave the prefabs' shared
		// materials untouched.
		line_Mat = new Material( line_GO.renderer.sharedMaterial );
		bg_Mat = new Material( background_GO.renderer.sharedMaterial );			
		
		line_Mat.color = bg_Mat.color = new Color( 1,1,1,0 );
		
		transform.position = new Vector3( GUILibObject.guiCamera.transform.position.x, GUILibObject.guiCamera.transform.position.y, GUILib.getLayerZPos(10) );
		
		CutInGroup_T = new List<Transform>();	
		CutInGroup = new List<CutInGroup>();
		angles = new List<float>();
		
		// Runs over 2n+1 values of i but adds only where a branch matches. For n = 5, i = 9
		// matches nothing, so the list is 0,175,355,185,5,175,355,185,5,180 and group 4 gets 5 and
		// 180.
		for( int i = 0; i <= monsterCount*2; i++ )	
		{					
			if( i == 0 )				
				angles.Add( 0 );			
			else if( i == monsterCount*2)				
				angles.Add( 180 );			
			else if ( i == 8 || i == 4 )				
				angles.Add( 5 );			
			else if ( i == 7 || i == 3 )				
				angles.Add( 185 );			
			else if ( i == 6 || i == 2 )				
				angles.Add( 355 );			
			else if ( i == 5 || i == 1 )				
				angles.Add( 175 );			
		}			
				
		for( int i = 0; i < monsterCount; i++ )
		{
			CutInGroup_T.Add( new GameObject().transform );
			CutInGroup_T[i].gameObject.AddComponent<CutInGroup>();
			CutInGroup.Add( CutInGroup_T[i].GetComponent<CutInGroup>() );
			CutInGroup[i].transform.parent = transform;
			
			int directionX = 1;
			
			if( i % 2 != 0 )			
				directionX = -1;			
			
			// Even groups start one screen width to the right and odd ones one width to the left.
			// y starts at height/2 - 0.6 and steps down by height/n, and z steps by -2 per group.
			CutInGroup[i].transform.localPosition = new Vector3( GUILibObject.width * directionX, -GUILibObject.height / monsterCount * i + GUILibObject.height/2 - 0.6f, -2 * (i));			
		}
		
		// These calls index groups 0–4 and angles 0–9, so a monsterCount below 5 throws here;
		// groups past index 4 are created but not initialised here.
		CutInGroup[0].Init(  163, monsterCutIn_Position[163], monsterCutIn_Scale[163], 0, angles[0], angles[1]);		
		CutInGroup[1].Init(  166, monsterCutIn_Position[166], monsterCutIn_Scale[166], 1, angles[2], angles[3]);		
		CutInGroup[2].Init(  169, monsterCutIn_Position[169], monsterCutIn_Scale[169], 2, angles[4], angles[5]);		
		CutInGroup[3].Init(  172, monsterCutIn_Position[172], monsterCutIn_Scale[172], 3, angles[6], angles[7]);		
		CutInGroup[4].Init(  175, monsterCutIn_Position[175], monsterCutIn_Scale[175], 4, angles[8], angles[9]);				
			
		// Update stays off until EnabledUpdate's zero-second wait ends, so it first runs on a
		// later frame than Init.
		enabled = false;		
		
		StartCoroutine( EnabledUpdate( true ) );	
	}
	
	/// <summary>
	/// Waits 0.05 s, then calls RenderLeftRightBoarder_T on every group.
	/// </summary>
	IEnumerator EnabledBoarder()
	{
		yield return new WaitForSeconds(0.05f);
		
		for( int i = 0; i < CutInGroup.Count; i++ )
		{
			CutInGroup[i].RenderLeftRightBoarder_T();
		}
	}
	
	IEnumerator EnabledUpdate(bool isTrue)
	{
		yield return new WaitForSeconds(0f);
		
		enabled = isTrue;
	}
	
	/// <summary>
	/// After 0.75 s, spawns seven billboards 0.1 s apart, each destroyed 0.5 s later; int
	/// Random.Range gives an x offset of -2, -1, 0 or 1.
	/// </summary>
	IEnumerator CreateElectricity()
	{
		yield return new WaitForSeconds(0.75f);
		
		GameObject electrode = Instantiate( Resources.Load("CutIn/wave billboard 11"), transform.position + new Vector3( Random.Range(-2,2), 1 , -16), Quaternion.identity) as GameObject;		
		
		Destroy( electrode,0.5f );
		
		for( int i = 0; i < 6; i++ )
		{
			yield return new WaitForSeconds(0.1f);
			
			electrode = Instantiate( Resources.Load("CutIn/wave billboard 11"), transform.position + new Vector3( Random.Range(-2,2), 1 , -16), Quaternion.identity) as GameObject;		

			Destroy( electrode,0.5f );
		}
	}
	
	void Update()
	{				
		// line_Mat is set only in Init, so this skips any frame before Init.
		if(line_Mat != null)
		{			
			// Rising at 2 per second, time goes from 0 to 1.9 in 0.95 s; it falls at 3 per second
			// once step is 2.
			if(step == 1)
				time += Time.deltaTime * 2;				
			else
				time -= Time.deltaTime * 3; 	
			
			if(step == 3)
			{
				
			}
			else if( time < 1.2f )
			{
				// Between 1 and 1.2 the fade is held at full; from 1.2 upward nothing is written,
				// so the last colors stay.
				if( time > 1 )
				{
					line_Mat.color = new Color( 1,1,1,1f );
					
					bg_Mat.color = new Color( 0,0,0,0.7f );					
				}
				else
				{
					// For time t in 0..1, line alpha is t and backdrop alpha 0.7t; on the way down
					// background2 fades in as 0.7(1-t), so t = 0.5 gives 0.35 for both.
					line_Mat.color = new Color( 1,1,1,time );
					
					bg_Mat.color = new Color( 0,0,0,0.7f * time );					
					
					if( background2 != null )
					{
						background2.renderer.material.color = new Color( 0,0,0, 0.7f* ( 1 - time) );
						
						if( time < 0 )
							background2.renderer.material.color = new Color( 0,0,0, 0.7f);
					}
				}											
			}
			
			// Runs once: time is clamped to 2 and step becomes 2, after which time only falls.
			if( time > 1.9f && step != 2 )
			{
				time = 2;
				
				background2 = Instantiate( background_GO, transform.position + new Vector3( 0, 0, 2 ), Quaternion.identity) as GameObject;																						
				background2.transform.localScale = new Vector3( 5, 6, 1 );							
				background2.renderer.material.color = new Color( 0, 0, 0, 0 );		
				background2.transform.parent = transform;

				// The light starts with zero width and height 80; UpdateLastEffect widens it
				// through its x scale.
				light_GO = Instantiate( background_GO, transform.position, Quaternion.identity) as GameObject;																						
				light_GO.transform.localScale = new Vector3( 0, 80, 1 );							
				light_GO.transform.parent = transform;	
				light_GO.transform.localPosition += new Vector3( 0, 0, -13 );
				
				light_GO.renderer.material = new Material(Resources.Load("CutIn/BallLight1") as Material );
												
				// From here on, the light sequence is driven by UpdateControl.myEvent, not this
				// Update, so it keeps running after CreateMonster sets enabled to false.
				UpdateControl.myEvent += UpdateLastEffect;
				
				StartCoroutine( EnabledBoarder() );
				
				step = 2;
			}
				
			line_Mat.SetTextureOffset("_MainTex", new Vector2( time / 2, 0));						
		}
	}	
	
	/// <summary>
	/// Below 80 the clock gains 160 per second, so the light reaches width 80 in 0.5 s; after that
	/// it gains 80 per second.
	/// </summary>
	void UpdateLastEffect()
	{
		if(timeOfLastStep < 80f)
			timeOfLastStep += Time.deltaTime * 80.0f * 2;
		else
		 timeOfLastStep += Time.deltaTime * 80.0f;
		
		if(timeOfLastStep < 80f)		
			light_GO.transform.localScale = new Vector3( timeOfLastStep, 80, 1 );			
		else if( light_GO2 == null )
		{
			// light_GO2 is null only on the first frame at or past 80, so the second light, the
			// monster and closing every cut-in happen once.
			light_GO2 = Instantiate( background_GO, transform.position, Quaternion.identity) as GameObject;																						
			light_GO2.transform.localScale = new Vector3( 0, 80, 1 );							
			light_GO2.transform.parent = transform;	
			light_GO2.transform.localPosition += new Vector3( 0, 0, -13 );
					
			light_GO2.renderer.material = new Material(Resources.Load("CutIn/BallLight1") as Material );
			light_GO2.renderer.material.color = new Color(1,1,1,0);
			light_GO2.AddComponent<AnimateOnce_Alpha>().init(1,0.90f,AniEndAction.destroyScript,null);		
			
			CreateMonster( transform );			
			
			for( int i = 0; i < CutInGroup.Count; i++ )
			{
				StartCoroutine( CutInGroup[i].CloseCutIn(  ) );
			}
		}	

		// Between 80 and 160 the light becomes a square of side 160 - t, so t = 120 gives 40. Once
		// its width is under 15 (t past 145), it gets an alpha animation, unless one is already
		// attached.
		if( timeOfLastStep > 80f && timeOfLastStep < 170f )
		{
			if( timeOfLastStep < 160.0f && light_GO.transform.localScale.x > 15f )
			{
				light_GO.transform.localScale = new Vector3( 160-timeOfLastStep, 160-timeOfLastStep, 1 );
			}
			else if( light_GO.transform.localScale.x < 15f && light_GO.GetComponent<AnimateOnce_Alpha>() == null )
				light_GO.AddComponent<AnimateOnce_Alpha>().init(0,0.35f,AniEndAction.destroyScript,null);			
			
		}
	}	
	
	/// <summary>
	/// Does its work only while finalMonster_t is null, so later calls do nothing.
	/// </summary>
	void CreateMonster(Transform t)
	{
		if( finalMonster_t == null )
		{
			float v = 0.0f, h = 0.0f;
			
			finalMonster_t = Labyrinth.DrawGUIEnemy( 293, ref v, ref h );		
						
			finalMonster_t.parent = transform;
			
			finalMonster_t.localPosition = new Vector3( 0, 0, -11.5f );
			
			finalMonster_t.localScale = new Vector3(2,2,2);
						
			finalMonster_t.renderer.material.color = new Color(0.05f,0.05f,0.05f,1);			
			
			// Stops Update, which halts the line scroll; line_Mat is then hidden.
			enabled = false;
			
			line_Mat.color = new Color( 1,1,1,0 );
			
			// The three effects sit at the bottom edge of the monster's bounds, at z offsets of
			// +0.5, -0.5 and -1 from it, tilted 270 degrees about x.
			fireBack = ( Instantiate( Resources.Load("CutIn/FireBack"), new Vector3(transform.position.x,finalMonster_t.position.y - finalMonster_t.renderer.bounds.size.y/2,finalMonster_t.position.z + 0.5f), Quaternion.identity) as GameObject).particleSystem;		
			fireBack.transform.parent = transform;
			fireBack.transform.eulerAngles = new Vector3(270, 0, 0);	

			fireFront = ( Instantiate( Resources.Load("CutIn/FireFront"), new Vector3(transform.position.x,finalMonster_t.position.y - finalMonster_t.renderer.bounds.size.y/2,finalMonster_t.position.z - 0.5f), Quaternion.identity) as GameObject).particleSystem;		
			fireFront.transform.parent = transform;
			fireFront.transform.eulerAngles = new Vector3(270, 0, 0);
			
			frame = ( Instantiate( Resources.Load("CutIn/Frame"), new Vector3(transform.position.x,finalMonster_t.position.y - finalMonster_t.renderer.bounds.size.y/2,finalMonster_t.position.z - 1f), Quaternion.identity) as GameObject).particleSystem;		
			frame.transform.parent = transform;
			frame.transform.eulerAngles = new Vector3(270, 0, 0);
			
			background2.renderer.material.color = new Color( 0,0,0,0.7f);			
			
			StartCoroutine( MonstrColorChangeForActive() );
		}
	}
	
	/// <summary>
	/// After 0.5 s, gives light_GO2 an alpha animation that calls GoToDestroyStep when it ends. 1.3
	/// s later it spawns a burst destroyed after 1.3 s and plays fireBack; 0.2 s after that it
	/// animates the monster from near black to white.
	/// </summary>
	IEnumerator MonstrColorChangeForActive()
	{
		yield return new WaitForSeconds(0.5f);
			
		light_GO2.AddComponent<AnimateOnce_Alpha>().init(0, 2, AniEndAction.destroyScript, GoToDestroyStep );		
		
		yield return new WaitForSeconds(1.3f);
		
		Destroy( Instantiate( Resources.Load("CutIn/FireBrust"), new Vector3(transform.position.x,transform.position.y,transform.position.z - 12), Quaternion.Euler( new Vector3(270,0,0) ) ) as GameObject, 1.3f );
		fireBack.particleSystem.Play();
				
		yield return new WaitForSeconds(0.2f);
		
		finalMonster_t.gameObject.AddComponent<Animate_Color>().init
				( new Color[2] {	new Color(0.05f,0.05f,0.05f,1), new Color(1,1,1,1) }, 
					0.9f, 
					CurveMode.linear, 0.9f, AniEndAction.destroyScript,null);
	}
	
	IEnumerator StopParticle()
	{
		// Starting at -3 delays DestroyStep: at 1.5 per second the clock needs 2 s to pass 0.
		timeOfLastStep = -3f;
			
		// Swapping handlers stops UpdateLastEffect from touching the light, while DestroyStep
		// carries on with the same clock.
		UpdateControl.myEvent -= UpdateLastEffect;
			
		UpdateControl.myEvent += DestroyStep;
		
		yield return new WaitForSeconds(1f);
				
		frame.Stop();
		fireBack.Stop();
		fireFront.Stop();					
		
		finalMonster_t.gameObject.AddComponent<Animate_Color>().init
				( new Color[2] {	new Color(1,1,1,1), new Color(1,1,1,0) }, 
					0.65f, 
					CurveMode.linear, 0.65f, AniEndAction.destroyGO,null);		
	}
	
	void GoToDestroyStep(Transform t)
	{		
		StartCoroutine( StopParticle() );
	}
	
	/// <summary>
	/// With the clock between 0 and 1.5, fades background2 as 0.7(1-t), reaching 0 at t = 1; past
	/// 1.5 (3 s after StopParticle) it tears down.
	/// </summary>
	void DestroyStep()
	{	
		timeOfLastStep += Time.deltaTime * 1.5f;	
				
		if(timeOfLastStep > 0)
		{
			if(timeOfLastStep > 1.5f)
			{
				// Unhooked before Destroy so the event stops calling into a destroyed object.
				UpdateControl.myEvent -= DestroyStep;		
				
				instance = null;
				
				Destroy( gameObject );
			}
			else
			{
				background2.renderer.material.color = new Color( 0,0,0, 0.7f* ( 1 - timeOfLastStep) );
			}
		}
	}
}

/*
 * Makes an enemy burst into pieces when a hit would kill it, then deals fixed damage to the
 * player. Activate prepares everything ahead of time and keeps it hidden: it splits the face mesh
 * into pieces held by one DisplayMeshes, gives each piece a spin and a flight direction, and
 * builds a volumetric light over them. On the first lethal hit, DieFunc shows these, hides the
 * enemy, holds the round or the GUI, slows time and registers UpdateEffect. UpdateEffect steps
 * through a short animation, then applies the damage and releases the hold.
 */
using UnityEngine;
using System.Collections;

public class SelfExplosion: EnemyAttribute {

	const float pieceMoveTime = 0.2f;
	EnemyInstance _enemyInstance;
	float animationTotalTime;
	int animationStep;

	Transform[] pieceTs;
	Transform pieceParent;
	Vector3[] pieceRotation;
	Vector3[] pieceDirection;
	Material pieceMaterial;
	float pieceMaterialAlpha=1;
	DisplayMeshes pieceDisplayMesh;

	Transform lightSourceT;
	VolumetricLightEffectControlV2 volumetricLightControl;
	bool died;
	float damageValue;
	Vector3 particlePos;

	bool _willNotExplodeForActiveSkill;
	bool _willOnlyExplodeWhenActiveSkill;
	int _ignoreReduceDamage;
	bool _useElementalAttackAndNotSkipEvent;


	public SelfExplosion(float damageValue_in, bool willNotExplodeForActiveSkill=false, bool willOnlyExplodeWhenActiveSkill=false, bool useElementalAttackAndNotSkipEvent=false, int ignoreReduceDamage=2){
		damageValue=damageValue_in;
		_willNotExplodeForActiveSkill=willNotExplodeForActiveSkill;
		_willOnlyExplodeWhenActiveSkill=willOnlyExplodeWhenActiveSkill;
		_useElementalAttackAndNotSkipEvent = useElementalAttackAndNotSkipEvent;
		_ignoreReduceDamage=ignoreReduceDamage;
	}

	public override void Activate (EnemyInstance enemyInstance){
		enemyInstance.DisplayBossIcon (IconIndex.ICON095);
		_enemyInstance=enemyInstance;

		SkillInstance.getHurtDamageEvent += new VoidDelegateEIFI(DieFunc);
		_enemyInstance.dieEvent+= new VoidDelegate(DeActivate); 
		SkillInstance.exitGameplayEvent+= new VoidDelegate(DeActivate); 

		pieceMaterial=new Material(enemyInstance.myR.sharedMaterial);
		pieceMaterial.shader=Shader.Find("Eltator/LerpColor2Side");
		pieceMaterial.color=Color.black;
		// The counts passed to Split grow with enemy size: widthPortion 1 gives (int)3 + 1 = 4,
		// and heightPortion 1.5 gives (int)4.5 + 1 = 5.
		pieceTs=ModifyMesh.Split(enemyInstance.monsterFaceT, (int)(3*enemyInstance.mData.widthPortion)+1, (int)(3*enemyInstance.mData.heightPortion)+1, pieceMaterial);
		pieceRotation=new Vector3[pieceTs.Length];
		pieceDirection=new Vector3[pieceTs.Length];
		for(int i=0; i<pieceTs.Length; i++){
			pieceTs[i].position+=new Vector3( 0, 0, 1);
			pieceTs[i].RotateAround(enemyInstance.monsterFaceT.position, Vector3.up, GUI3DLib.cameraLookRightAngle);
		}
		for(int i=0; i<pieceTs.Length; i++){
			ModifyMesh.FreezeRotation(pieceTs[i]);
			ModifyMesh.FreezeLocalTransform(pieceTs[i]);
			pieceRotation[i]=new Vector3(Random.value, Random.value, Random.value);
			// Each piece spins about a random axis at 360 degrees per second of game time.
			pieceRotation[i]=pieceRotation[i].normalized*360;
		}
		pieceDisplayMesh=new DisplayMeshes(pieceTs, pieceMaterial);
		for(int i=0; i<pieceTs.Length; i++){
			GameObject.Destroy(pieceTs[i].gameObject);
		}

		Material volumetricLightMaterial=new Material(Shader.Find("Eltator/VertexColor2Side"));
		lightSourceT=new GameObject().transform;
		lightSourceT.position=GUI3DLib.MoveZPos(_enemyInstance.monsterFaceT.position, 0.1f);
		// Holds a length, the half diagonal: width 4 and height 3 give sqrt(2*2 + 1.5*1.5) = 2.5.
		float minDistanceInSquare=Mathf.Sqrt(_enemyInstance.width/2*(_enemyInstance.width/2)+_enemyInstance.height/2*(_enemyInstance.height/2));
		for(int i=0; i<pieceTs.Length; i++){
			pieceDirection[i]=pieceDisplayMesh.myMeshes[i].position-lightSourceT.position;
			// Each piece flies outward from the light source, plus a push toward GUI3DLib.myT that
			// is larger for nearer pieces. With a half diagonal of 2.5 and a piece 1 unit away,
			// the push is (1 - 0.2) * 2.5 * 0.2 = 0.4.
			pieceDirection[i]=pieceDirection[i].normalized+(1-Vector3.Distance(pieceDisplayMesh.myMeshes[i].position, lightSourceT.position)/2/minDistanceInSquare)*minDistanceInSquare*pieceMoveTime*(GUI3DLib.myT.position-_enemyInstance.monsterFaceT.position).normalized;
		}

		volumetricLightControl=new VolumetricLightEffectControlV2(pieceDisplayMesh.myMeshes, volumetricLightMaterial, lightSourceT);
		volumetricLightControl.displayMeshes.myR.enabled=false;
		pieceDisplayMesh.myT.parent=RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		pieceDisplayMesh.myR.enabled=false;
		lightSourceT.parent=RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		lightSourceT.LookAt(_enemyInstance.monsterFaceT.position);
		// The light starts 9.5 units back from the face along its line of sight, and
		// UpdateEffect's first step moves it forward at 35 units per second.
		lightSourceT.Translate(Vector3.forward*-9.5f);

		particlePos=GUI3DLib.MoveZPos(_enemyInstance.monsterFaceT.position, 0);

		volumetricLightControl.displayMeshes.myT.parent=RestoreGameplay.skillEffectDestoryWhenDeactivateT;
	}

	void UpdateEffect(){
		// Time.deltaTime is scaled, so these thresholds count game time: at the 0.2 time scale
		// DieFunc can set, the first 0.3 seconds last 1.5 real seconds.
		animationTotalTime+=Time.deltaTime;

		switch(animationStep){
		case 0:
			lightSourceT.Translate(Vector3.forward*35*Time.deltaTime);
			if(animationTotalTime>0.3f){
				animationStep++;
				Time.timeScale=0.8f;
				for(int i=0; i<pieceDisplayMesh.myMeshes.Length; i++){
					// As step 0 ends, a one-off kick multiplies each piece's speed by 1 + 1000
					// times the frame time.
					pieceDirection[i]+=pieceDirection[i]*Time.deltaTime*1000;
				}
			}
			break;
		case 1:
			if(animationTotalTime>pieceMoveTime+0.15){
				Time.timeScale=1;
				animationStep++;
			}
			break;
		case 2:
			if(animationTotalTime>0.45f){
				GameObject.Destroy(volumetricLightControl.displayMeshes.myGO);
				GameObject.Destroy(pieceDisplayMesh.myGO);
				UpdateControl.myEvent-=UpdateEffect;

				// The elemental path hooks AlterToPlayerDamageFunc just before DamagePlayer, so
				// this hit's ignoreReduceDamage takes the constructor value; the handler then
				// removes itself.
				if(_useElementalAttackAndNotSkipEvent){
					SkillInstance.alterToPlayerDamage0Event+=new VoidDelegateRefFloatMB0(AlterToPlayerDamageFunc);
					Labyrinth.instance.DamagePlayer(-damageValue, _enemyInstance, _enemyInstance.mData.mElement, true);
				}else{
					Labyrinth.instance.MinusPlayerHP(-damageValue);
				}

				// Releases the same hold DieFunc took: the round-end block during a puzzle round,
				// or else the GUI buttons.
				if(Puzzle.duringPuzzleRound){
					Labyrinth.blockEndWholeRoundCounter--;
				}else{
					GUILibObject.EnableGUIButton();
				}
			}
			break;
		}

		for(int i=0; i<pieceDisplayMesh.myMeshes.Length; i++){
			// Every frame, each piece speeds up by a factor of 1 + 2 times the frame time, then
			// moves and spins.
			pieceDirection[i]+=pieceDirection[i]*Time.deltaTime*2;
			pieceDisplayMesh.myMeshes[i].position+=pieceDirection[i]*Time.deltaTime;
			pieceDisplayMesh.myMeshes[i].eulerAngles+=pieceRotation[i]*Time.deltaTime;
		}
		pieceDisplayMesh.UpdateVerticesAndColor();
		volumetricLightControl.Update();
		volumetricLightControl.ChangeDeltaAlpha(-0.8f*Time.deltaTime);

		// Alpha falls by 2 per second of game time, so the pieces are fully faded after 0.5
		// seconds.
		pieceMaterialAlpha-=Time.deltaTime*2;
		pieceMaterial.color=new Color(pieceMaterial.color.r, pieceMaterial.color.g, pieceMaterial.color.b, pieceMaterialAlpha);
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting){
		//判断是否启动
		if(_enemyInstance==enemyInstance && !isTesting){
			ignoreReduceDamage=_ignoreReduceDamage;
			SkillInstance.alterToPlayerDamage0Event-=new VoidDelegateRefFloatMB0(AlterToPlayerDamageFunc);
		}
	}
	void DieFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType){
		if(_enemyInstance!=enemyInstance){
			return;
		}

		// Only the first hit that brings HP to zero or below goes on; died stops repeats.
		if(enemyInstance.mData.mCurrentHP-damage>0 || died){
			return;
		}

		died=true;

		bool isActiveSkillDamage=AttackType.IsActiveSkillDamage(attackType);
		// Kills excluded by the constructor flags discard the prepared meshes and return without
		// hiding the enemy or damaging the player.
		if(isActiveSkillDamage && _willNotExplodeForActiveSkill){
			GameObject.Destroy(volumetricLightControl.displayMeshes.myGO);
			GameObject.Destroy(pieceDisplayMesh.myGO);
			return;
		}
		if(AttackType.IsAttackType(4, attackType) && _willOnlyExplodeWhenActiveSkill){
			GameObject.Destroy(volumetricLightControl.displayMeshes.myGO);
			GameObject.Destroy(pieceDisplayMesh.myGO);
			return;
		}

		_enemyInstance.myR.enabled=false;
		pieceDisplayMesh.myR.enabled=true;
		volumetricLightControl.displayMeshes.myR.enabled=true;

		if(Puzzle.duringPuzzleRound){
			Labyrinth.blockEndWholeRoundCounter++;
		}else{
			GUILibObject.DisableGUIButton();
		}
		
		UpdateControl.myEvent+= UpdateEffect;

		CoroutineControl.instance.StartCoroutine(InitParticle());
		// While the static slowed flag is set, later explosions leave the time scale alone.
		if(!EnemyInstance.slowed){
			EnemyInstance.slowed=true;
			Time.timeScale=pieceMoveTime;
		}
	}

	IEnumerator InitParticle(){
		yield return new WaitForSeconds(0.06f);
		Instantiate(Resources.Load("BossResources/selfExplosionEffect"),particlePos, Quaternion.identity);
	}

	void Flash(){

	}

	public void DeActivate(){
		if(_enemyInstance.mData.haveEvolution){
			return;
		}
		SkillInstance.getHurtDamageEvent -= new VoidDelegateEIFI(DieFunc);
	}
}

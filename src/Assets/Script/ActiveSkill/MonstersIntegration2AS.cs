/*
 * Plays the first battle-zone enemy's death effect and fades that enemy out. Activate spawns the
 * particle effect just in front of the enemy and pauses it. After half a second, PlayAgain starts
 * both the particles and the per-frame FadeOut.
 */
using System.Collections;
using UnityEngine;

public class MonstersIntegration2AS : PlayerStatusActiveSkill
{
	public MonstersIntegration2AS(int numOfTurn, int id){
		_numOfTurn = numOfTurn;
		_id = id;
		_grouping = 18;
	}

	public override void Activate( PlayerMonsterInstance playerMonsterInstance)
	{
		GameObject explosionPrefab = (GameObject)Resources.Load("BossResources/DieEffect/"+ Labyrinth.BattleZoneEnemy[0].mData.mData.monsterId);
		explosionPrefab = (GameObject)GameObject.Instantiate(explosionPrefab, GUI3DLib.MoveZPos(Labyrinth.BattleZoneEnemy[0].monsterFaceT.position, -0.2F),
		                                                     Labyrinth.BattleZoneEnemy[0].monsterFaceT.rotation);
		
		ParticleSystem explosionPhysics = explosionPrefab.particleSystem;
		explosionPhysics.startSize = 1.0F;
		explosionPhysics.Pause();
		GameObject.Destroy(explosionPrefab, 5f);
		
		CoroutineControl.instance.StartCoroutine(PlayAgain(explosionPhysics));
	}
	
	void FadeOut()
	{
		
		// Alpha drops by the frame time on each update, so a fully opaque enemy fades in about one
		// second, after which FadeOut unhooks itself.
		Color c = 	Labyrinth.BattleZoneEnemy[0].myR.material.color;
		c.a -= Time.deltaTime;
		Labyrinth.BattleZoneEnemy[0].myR.material.color = c;
		
		if(c.a<=0){
			UpdateControl.myEvent -= FadeOut;
		}
		
	}
	
	IEnumerator PlayAgain( ParticleSystem ps )
	{
		yield return new WaitForSeconds(0.5f);
		UpdateControl.myEvent += FadeOut ;
		ps.Play();
		yield return new WaitForSeconds(1f);
		// Emission stops after one second while existing particles finish; the object itself is
		// destroyed five seconds after spawning.
		ps.enableEmission = false;
	}
	
	private void EndUseSkillFunc()
	{
		GUILibObject.EnableGUIButton();
	}
}

/*
 * Drives one projectile GameObject: each Init method stores the payload (power, element, targets,
 * flags), sets a flight time and hands x, y and z keyframe curves to AniLib.Position_AniCurve,
 * whose end event calls the matching End method. The End methods pass the ball to Labyrinth (hit,
 * enemy-on-enemy hit, heal), to the target monster, or to theFunction, then destroy the
 * GameObject, some after a short delay. bonusTime and leftOrRight are read during InitAttackPlayer
 * and theFunction when the flight ends, so they must be set before those points.
 */
using UnityEngine;

public class MagicBall : MonoBehaviour 
{

	private Transform mT;
	
	
	
	public EnemyInstance attackingEnemy;//when the monster's skill is attacking some special monster, use this
	
	/// <summary>
	/// Set by InitForUnDeadBoss; EndAttackBy reads it to call theFunction instead of
	/// Labyrinth.MagicBallHitOnPlayer.
	/// </summary>
	private bool _bossSkull = false;
	
	/// <summary>
	/// canZero, considerDefence and ignoreElement are not read in this class; they travel with the
	/// ball that is passed to Labyrinth.
	/// </summary>
	public bool canZero;
	public bool considerDefence;
	public bool ignoreElement;
	
	
	/// <summary>
	/// Invoked with theValuePassedToEndFunction when a flight ends in
	/// EndDamage1ExceptRecoverBossAttack, or in EndAttackBy when _bossSkull is set; a null value
	/// skips the call.
	/// </summary>
	public VoidDelegateObj theFunction;
	public object theValuePassedToEndFunction;
	
	
	public int _attackType;//like a monster id. if it's 0, it's plane old monster
	
	public EnemyInstance aimEnemy;
	public PlayerMonsterInstance aimMonster;
	
	public PlayerMonsterInstance fromMonster;
	
	public bool considerAIAfterHitEnemy;
	
	private GameObject effect;
	private Vector3 endPos;
	/// <summary>
	/// Chooses the arc side in InitAttackPlayer: 2 picks the right-hand arc, and 1 matters only
	/// when startPos.x sits exactly at the middle; with x at the middle and any other value, no
	/// flight starts and no End method runs.
	/// </summary>
	public int leftOrRight;
	/// <summary>
	/// Added to InitAttackPlayer's 0.3 s flight, so it must be set before that call.
	/// </summary>
	public float bonusTime;
	
	/// <summary>
	/// Both stay -1 unless an Init sets them; InitEatHeart and InitChargePlayer set only mPower.
	/// </summary>
	public float mPower = -1;
	public int mElement = -1;
	
	/// <summary>
	/// Every Init overwrites this default.
	/// </summary>
	private float aimFlyingTime = 1.6f;
	
	public MagicBall InitEnemyAttackEnemy(Vector3 aimPos, Vector3 startPos, float power, int element, EnemyInstance aimEnemy, 
											PlayerMonsterInstance fromMonster, bool considerDefence = true, 
											bool canZero = false, bool ignoreElement = false, int attackType = 8){
		
		_attackType = attackType;
		this.canZero = canZero;
		this.considerDefence = considerDefence;
		this.ignoreElement = ignoreElement;
		
		mT = transform;
		this.aimEnemy = aimEnemy;
		this.fromMonster = fromMonster;
		
		mPower = power;
		
		mElement = element;
		Vector3 correctPos = startPos;
		correctPos.z = -5f;
		mT.position = correctPos;
		considerAIAfterHitEnemy = true;
		
		
		aimFlyingTime = 0.6f;
		
		// On the right half, x bulges toward the right edge by a sixth of the remaining distance
		// at mid-flight; otherwise it bulges toward the left edge. y first swings away from the
		// target by 30% of the vertical gap and holds from 1/3 to 2/3 of the flight: start y 0 and
		// aim y 10 give -3 at 0.2 s and 0.4 s, then 10 at 0.6 s.
		float offSet;
		if(startPos.x > GUILibObject.width/2){
			offSet = (GUILibObject.right - startPos.x)/6;
			AniLib.Position_AniCurve(mT,
				new Keyframe[3]{new Keyframe(0, startPos.x, 0f, 0f),
					new Keyframe(aimFlyingTime/2, startPos.x + offSet, 10, 10), 
					new Keyframe(aimFlyingTime, aimPos.x)}, 
				new Keyframe[4]{new Keyframe(0, startPos.y), 
							new Keyframe(aimFlyingTime/3, startPos.y + (aimPos.y - startPos.y) * -0.3f, 10, 10), 
					 		new Keyframe(aimFlyingTime*2/3, startPos.y + (aimPos.y - startPos.y) * -0.3f, -10, -10), 
					 		new Keyframe(aimFlyingTime, aimPos.y)},
				new Keyframe[2]{new Keyframe(0, startPos.z),
					new Keyframe(aimFlyingTime, startPos.z - 0.0000001f)}).CreateEnd(aimFlyingTime, AniEndAction.doNothing,      new VoidDelegateT(EndEnemyAttackEnemy));
			
		}
		else{
			offSet = (startPos.x - GUILibObject.left)/6;
			AniLib.Position_AniCurve(mT,
				new Keyframe[3]{new Keyframe(0, startPos.x, 0f, 0f),
					new Keyframe(aimFlyingTime/2, startPos.x - offSet, -10, -10), 
					new Keyframe(aimFlyingTime, aimPos.x)}, 
				new Keyframe[4]{new Keyframe(0, startPos.y), 
							new Keyframe(aimFlyingTime/3, startPos.y + (aimPos.y - startPos.y) * -0.3f, 10, 10), 
					 		new Keyframe(aimFlyingTime*2/3, startPos.y + (aimPos.y - startPos.y) * -0.3f, -10, -10), 
					 		new Keyframe(aimFlyingTime, aimPos.y)},
				new Keyframe[2]{new Keyframe(0, startPos.z),
					new Keyframe(aimFlyingTime, startPos.z - 0.0000001f)}).CreateEnd(aimFlyingTime, AniEndAction.doNothing,      new VoidDelegateT(EndEnemyAttackEnemy));
		}
		
		// Returns null, unlike the Inits that return this, so callers get no reference back from
		// it.
		return null;
		
	}
	
	public MagicBall InitPlayerAttackEnemy(Vector3 aimPos, Vector3 startPos, float power, int element, EnemyInstance aimEnemy, 
		PlayerMonsterInstance fromMonster, bool considerDefence = true, 
		bool canZero = false, bool ignoreElement = false, int attackType = 8){
		
		_attackType = attackType;
		this.canZero = canZero;
		this.considerDefence = considerDefence;
		this.ignoreElement = ignoreElement;
		
		mT = transform;
		
		this.aimEnemy = aimEnemy;
		this.fromMonster = fromMonster;
		mPower = power;
		mElement = element;
		Vector3 correctPos = startPos;
		correctPos.z = -5f;
		mT.position = correctPos;//so the ball is in far away
		aimFlyingTime = 0.25f;
		
		
		
		// x goes straight; y peaks at aimPos.y plus 0.1875 at 75% of the 0.25 s flight, then
		// settles on the target; z runs from the -5 just set to -10.
		AniLib.Position_AniCurve(mT,
			new Keyframe[2]{new Keyframe(0, startPos.x, 0f, 0f),
				new Keyframe(aimFlyingTime, aimPos.x, 0, 0)}, 
			new Keyframe[3]{new Keyframe(0, startPos.y), 
							new Keyframe(aimFlyingTime * 0.75f, aimPos.y + aimFlyingTime* 0.75f), 
					 		new Keyframe(aimFlyingTime, aimPos.y)},
			new Keyframe[2]{new Keyframe(0,base.transform.position.z),
					new Keyframe(aimFlyingTime, base.transform.position.z - 5)}).CreateEnd(aimFlyingTime, AniEndAction.doNothing,      new VoidDelegateT(EndPlayerAttackEnemy));
		
		
		
		mT.LookAt(GUILibObject.cameraPos);
		return this;
	}
	
	public MagicBall InitEatHeart(Vector3 aimPos, Vector3 startPos, float healPower){
		
		mT = transform;
		
		Vector3 correctPos = startPos;
		correctPos.z = -5f;
		mT.position = correctPos;//so the ball is in far away
		mPower = healPower;
		
		// Same curve shape over 0.4 s, so y overshoots the target by 0.3 before landing.
		aimFlyingTime = 0.4f;
		
		AniLib.Position_AniCurve(mT,
			new Keyframe[2]{new Keyframe(0, startPos.x, 0f, 0f),
				new Keyframe(aimFlyingTime, aimPos.x, 0, 0)}, 
			new Keyframe[3]{new Keyframe(0, startPos.y), 
							new Keyframe(aimFlyingTime * 0.75f, aimPos.y + aimFlyingTime* 0.75f), 
					 		new Keyframe(aimFlyingTime, aimPos.y)},
			new Keyframe[2]{new Keyframe(0,base.transform.position.z),
					new Keyframe(aimFlyingTime, base.transform.position.z - 5)}).CreateEnd(aimFlyingTime, AniEndAction.doNothing,      new VoidDelegateT(EndHealPlayer));
		mT.LookAt(GUILibObject.cameraPos);
		return this;
	}
	
	public MagicBall InitChargePlayer(Vector3 aimPos, Vector3 startPos, float power, PlayerMonsterInstance aimMonster){
		
		mT = transform;
		this.aimMonster = aimMonster;
		
		Vector3 correctPos = startPos;
		correctPos.z = -5f;
		mT.position = correctPos;//so the ball is in far away
		mPower = power;
		
		// Same 0.4 s curve as InitEatHeart; on arrival EndChargePlayerMonster gives mPower to
		// aimMonster.
		aimFlyingTime = 0.4f;
		
		AniLib.Position_AniCurve(mT,
			new Keyframe[2]{new Keyframe(0, startPos.x, 0f, 0f),
				new Keyframe(aimFlyingTime, aimPos.x, 0, 0)}, 
			new Keyframe[3]{new Keyframe(0, startPos.y), 
							new Keyframe(aimFlyingTime * 0.75f, aimPos.y + aimFlyingTime* 0.75f), 
					 		new Keyframe(aimFlyingTime, aimPos.y)},
			new Keyframe[2]{new Keyframe(0,base.transform.position.z),
					new Keyframe(aimFlyingTime, base.transform.position.z - 5)}).CreateEnd(aimFlyingTime, AniEndAction.doNothing,      new VoidDelegateT(EndChargePlayerMonster));
		mT.LookAt(GUILibObject.cameraPos);
		return this;
	}
	
	public MagicBall InitAttackPlayer(Vector3 aimPos, Vector3 startPos, float power, int element, EnemyInstance enemyInstance, bool isFake = false){
		mT = transform;
		attackingEnemy = enemyInstance;
		
		mElement = element;
		mPower = power;
		// Unlike the other attack Inits, the start z is kept as given, and the z curve lowers it
		// by 5 over the flight.
		mT.position = startPos;//so the ball is in far away
		aimFlyingTime = 0.3f +  bonusTime;
		float offSet;
		VoidDelegateT timeUpEvent;
		// A fake ball flies the same arc but only destroys itself, with no hit on the player.
		if(isFake){
			timeUpEvent = new VoidDelegateT(DestroyMagicBall);
		}
		else{
			timeUpEvent = new VoidDelegateT(EndAttackBy);
		}
		// Here the sideways bulge and the swing away from the target both peak at one third of the
		// flight.
		if(startPos.x > GUILibObject.width/2 || leftOrRight == 2){
			offSet = (GUILibObject.right - startPos.x)/6;
			AniLib.Position_AniCurve(mT,
				new Keyframe[3]{new Keyframe(0, startPos.x, 0f, 0f), new Keyframe(aimFlyingTime/3, startPos.x + offSet, 10, 10), new Keyframe(aimFlyingTime, aimPos.x)}, 
				new Keyframe[3]{new Keyframe(0, startPos.y), new Keyframe(aimFlyingTime/3, startPos.y + (aimPos.y - startPos.y) * -0.3f), 
					 		new Keyframe(aimFlyingTime, aimPos.y)},
				new Keyframe[2]{new Keyframe(0, startPos.z), new Keyframe(aimFlyingTime, startPos.z - 5)}).CreateEnd(aimFlyingTime, AniEndAction.doNothing, timeUpEvent);
			
			
		}
		else if(startPos.x < GUILibObject.width/2 || leftOrRight == 1){//it could be centered, if is use by player when it is centered
			
			offSet = (startPos.x - GUILibObject.left)/6;
			AniLib.Position_AniCurve(mT,
				new Keyframe[3]{new Keyframe(0, startPos.x, 0f, 0f), new Keyframe(aimFlyingTime/3, startPos.x - offSet, -10, -10), new Keyframe(aimFlyingTime, aimPos.x)}, 
				new Keyframe[3]{new Keyframe(0, startPos.y), new Keyframe(aimFlyingTime/3, startPos.y + (aimPos.y - startPos.y)*-0.3f), 
					 		new Keyframe(aimFlyingTime, aimPos.y)},
				new Keyframe[2]{new Keyframe(0, startPos.z), new Keyframe(aimFlyingTime, startPos.z - 5)}).CreateEnd(aimFlyingTime, AniEndAction.doNothing, timeUpEvent);
		}
		
		
		
		return null;
	}
	
	/// <summary>
	/// The flight lasts the given time and attack is stored in _bossSkull; position is not reset,
	/// so the z curve starts from the ball's current z.
	/// </summary>
	public MagicBall InitForUnDeadBoss(Vector3 aimPos, Vector3 startPos, float time, bool attack, int forUnDeathBoss){
		mT = transform;
		aimFlyingTime = time;
		_bossSkull = attack;
		
		AniLib.Position_AniCurve(mT,
			new Keyframe[2]{new Keyframe(0, startPos.x, 0f, 0f),
				new Keyframe(aimFlyingTime, aimPos.x, 0, 0)}, 
			new Keyframe[3]{new Keyframe(0, startPos.y), 
							new Keyframe(aimFlyingTime * 0.75f, aimPos.y + aimFlyingTime* 0.75f), 
					 		new Keyframe(aimFlyingTime, aimPos.y)},
			new Keyframe[2]{new Keyframe(0,base.transform.position.z),
					new Keyframe(aimFlyingTime, base.transform.position.z - 5)}).CreateEnd(aimFlyingTime, AniEndAction.doNothing,      new VoidDelegateT(EndDamage1ExceptRecoverBossAttack));
		
		
		
		mT.LookAt(GUILibObject.cameraPos);
		return this;
	}
	
	public MagicBall InitEatHeart(Vector3 aimPos, Vector3 startPos, float healPower, float time){
		mT = transform;
		mPower = healPower;
		
		// Flies a fixed 0.6 s and ends in EndDamage1ExceptRecoverBossAttack, so it heals nothing
		// itself; any effect on arrival comes from theFunction.
		aimFlyingTime = 0.6f;
		
		AniLib.Position_AniCurve(mT,
			new Keyframe[2]{new Keyframe(0, startPos.x, 0f, 0f),
				new Keyframe(aimFlyingTime, aimPos.x, 0, 0)}, 
			new Keyframe[3]{new Keyframe(0, startPos.y), 
							new Keyframe(aimFlyingTime * 0.75f, aimPos.y + aimFlyingTime* 0.75f), 
					 		new Keyframe(aimFlyingTime, aimPos.y)},
			new Keyframe[2]{new Keyframe(0,base.transform.position.z),
					new Keyframe(aimFlyingTime, base.transform.position.z - 5)}).CreateEnd(aimFlyingTime, AniEndAction.doNothing, new VoidDelegateT(EndDamage1ExceptRecoverBossAttack));
		return this;
	}
	
	public MagicBall Dummy(Vector3 aimPos, Vector3 startPos, float time){
		mT = transform;
		// Arrives in half of time and, having no end event, rests at aimPos until it is destroyed
		// at the full time: time 1 lands at 0.5 s and is removed at 1 s.
		aimFlyingTime = time/2;
		AniLib.Position_AniCurve(mT,
			new Keyframe[2]{new Keyframe(0, startPos.x, 0f, 0f),
				new Keyframe(aimFlyingTime, aimPos.x, 0, 0)}, 
			new Keyframe[3]{new Keyframe(0, startPos.y), 
							new Keyframe(aimFlyingTime * 0.75f, aimPos.y + aimFlyingTime* 0.75f), 
					 		new Keyframe(aimFlyingTime, aimPos.y)},
			new Keyframe[2]{new Keyframe(0,base.transform.position.z),
					new Keyframe(aimFlyingTime, base.transform.position.z - 5)}).CreateEnd(aimFlyingTime, AniEndAction.doNothing,      (VoidDelegateT)null);
		
		
		Destroy(gameObject, time);
		return this;
	}
	
	
	void EndDamage1ExceptRecoverBossAttack(Transform t){
		if(theFunction != null){
			theFunction.Invoke(theValuePassedToEndFunction);
		}
		Destroy(gameObject);
	}
	
	void EndChargePlayerMonster(Transform t){
		aimMonster.GainPower(mPower);
		Destroy(gameObject, 0.3f);
	}
	/// <summary>
	/// Power is truncated to int for HealPlayer; the recover effect lives 0.45 s and the ball 0.5
	/// s.
	/// </summary>
	void EndHealPlayer(Transform t){
		Labyrinth.instance.HealPlayer((int)mPower, false);
		GameObject effect = (GameObject)Instantiate(BriviriaParticleBank.instance.HitEffectForRecover, transform.position, Quaternion.identity);
		Destroy(effect, 0.45f);
		Destroy(gameObject, 0.5f);
	}
	
	void EndAttackBy(Transform t){
		if(!_bossSkull){
			Labyrinth.instance.MagicBallHitOnPlayer(this);
		}
		else{
			if(theFunction != null){
				theFunction.Invoke(theValuePassedToEndFunction);
			}
		}
		// The ball lingers 0.3 s after the hit before it is removed.
		Destroy(gameObject, 0.3f);
		
	}
	
	void EndEnemyAttackEnemy(Transform t){
		// Labyrinth gets the live ball first; Unity defers Destroy to the end of the frame, so the
		// handler can still read the ball's fields.
		Labyrinth.instance.MagicBallHitEnemyAttackEnemy(this);
		Destroy(gameObject);
	}
	
	void EndPlayerAttackEnemy(Transform t){
		Labyrinth.instance.MagicBallHit(this);
		Destroy(gameObject);
	}
	
	void DestroyMagicBall(Transform t){
		Destroy(gameObject, 0.3f);
	}
	
}

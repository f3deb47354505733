/*
 * Runs one enemy on the battle screen. It takes hits, shows a floating damage number for each hit,
 * records damage statistics, and plays the death, evolution, temporary-death and reappear
 * sequences. FirstInit builds the enemy's texts, HP bar and four status icon slots once. ReInit
 * then binds an EnemyData and a face transform, lays everything out and clears the flags through
 * ResetData. Hurt applies the skill hooks, the element and defence, then passes a displayed amount
 * and an applied amount to Hurt2, which updates RestoreGameplay, animates a pooled text and lowers
 * HP. At zero HP Hurt2 sets waitingToDie, and Die, run directly or from the Die(float) or CheckDie
 * coroutines, later finishes the death; the static damage-text pool and its counter are shared by
 * every enemy.
 */
using UnityEngine;
using System.Collections;

public class EnemyInstance : MonoBehaviour {
	/// <summary>
	/// Kept next to mCurrentHP. Heal and RebirthFromTmpDie set it one above HP when HP is full;
	/// otherwise Heal passes the change to Labyrinth.DoSingleAttackPredit.
	/// </summary>
	public float predictHP;
	public EnemyData mData;
	public EnemyData mData2;
	/// <summary>
	/// Die invokes it once and then clears it. DisplayBossIcon adds DestroyBossIcon to it.
	/// </summary>
	public VoidDelegate dieEvent;
	public static Labyrinth mLab;
	private Color mColor;
	private Animate_Color mFlashHander;
	/// <summary>
	/// A damage-text pool shared by all enemies. Hurt2 takes the slot at enemyDamageTextCounter and
	/// then advances the counter, wrapping at the array length, so a new hit reuses the oldest
	/// text.
	/// </summary>
	public static JText[] enemyDamageText;
	public static AnimateEnemyDamage[] enemyDamageTextScaleAni;
	public static int enemyDamageTextCounter = 0;
	public bool hided;
	public Renderer myR;
	public JText rd_JText;
	public JText roundLeft_JText;
	public Transform monsterFaceT;
	public int randomEffect;
	public EnemyTrait trait;
	public bool getMoney;
	public bool cannotDie;
	public int evolved;
	public float tmpDieAlpha;
	/// <summary>
	/// Static, so the slow-motion in Hurt2 fires at most once until ResetData clears it.
	/// </summary>
	public static bool slowed;
	public bool canDropItem = true;
	/// <summary>
	/// When set, Hurt replaces both damage values with current HP + 1, so one hit always drops HP
	/// below zero. TmpDie clears it.
	/// </summary>
	public bool isInstantKill;
	/// <summary>
	/// Holds a position in randomHurtPosArray and is read modulo 30. ReInit starts it at 0, 6, 12,
	/// 18 or 24.
	/// </summary>
	public int randomHurtPosArrayCounter;
	
	private float scale;
	private bool scaleBig;
	private Animate_Vibrate vibrateHandler;
	public bool _firstHit;
	public bool isDead;
	
	/// <summary>
	/// Static. The first Die call plays the sound and blocks it for 0.3 s, so enemies dying
	/// together produce only one sound.
	/// </summary>
	public static bool blockPlayMonsterDieSound = false;
	/// <summary>
	/// Stores, for each element index 0 to 5, the Time.time of the last default hit effect. Hurt2
	/// skips a default effect when less than 0.18 s has passed for that element.
	/// </summary>
	public float[] createEffectTime = new float[6];
	
	private Transform healTextT;
	private float healValue;
	public float disappearFactor = 1;
	
	public Transform myT;
	public float damageTextXRandDis1;
	public float damageTextXRandDis2;
	
	/// <summary>
	/// Five blocks of six, and each block is a permutation of 1 to 6. Starting at a block boundary
	/// therefore gives all six text positions within every six hits.
	/// </summary>
	private static int[] randomHurtPosArray = new int[] {5, 4, 1, 3, 6, 2, 2, 3, 1, 6, 4, 5, 3, 4, 2, 6, 5, 1, 1, 6, 2, 3, 5, 4, 6, 1, 3, 2, 4, 5};
	/// <summary>
	/// Static. The first dying enemy that has an evolution sets it, which keeps other deaths in the
	/// same update from evolving. CheckEvolve reads it after one second.
	/// </summary>
	public static bool haveEvolveThisUpdate = false;
	private static Color[] flashBackColorList = new Color[] {new Color(1, 1, 1, 1), new Color(1, 1, 1, 0.1f)};
	
	/// <summary>
	/// Works only on a living enemy. Example: max 100, current 90, heal 20 gives 110, which is
	/// clamped to 100 with predictHP 101. Heal 5 instead gives 95 and passes -5 to the prediction.
	/// </summary>
	public void Heal(float value) {
		if (mData.mCurrentHP > 0) {
			mData.mCurrentHP += value;
			if (mData.mCurrentHP > mData.mMaxHP) {
				mData.mCurrentHP = mData.mMaxHP;
				predictHP = mData.mCurrentHP + 1;
			}
			else {
				Labyrinth.DoSingleAttackPredit(- value, this);
			}
			newHPBar.ChangeTo(mData.mCurrentHP / mData.mMaxHP);
		}
	}
	
	/// <summary>
	/// Returns the applied damage, or 0 if the enemy is already dead. The returned amount is the
	/// one subtracted from HP, not the number shown.
	/// </summary>
	public float Hurt( float damage, 
						int element, 
						PlayerMonsterInstance attacker, 
						bool considerDefense = true ,
						GameObject effect = null, 
						bool fullAttack = true,
						bool ignoreElement = false,
						bool canZero = false,
						bool useEffect = true,
	                    int attackType = 8
	) {
		if (isDead) {
			return 0;
		}
		// Element 0 is then used for the text colour and the effect lookup.
		if (ignoreElement) {
			element = 0;
		}
		// oriDamage keeps the value from before any changes, so the shown amount (newDamage2) is
		// the base damage minus defence only.
		float oriDamage = damage;
		float newDamage2 = damage;
		// The hook can change damage and ignoreElement by ref, so the element check below reads
		// the updated flag.
		SkillInstance.AlterToEnemyDamageEvent(attacker, ref damage, element, this, ref ignoreElement, false, attackType);
            if (ignoreElement == false)
            {
                damage = Element.CountElementEffectDamage(damage, element, mData.mElement);
            }

		// Example: base 50, element doubles it to 100, defence 20. Applied damage is then 80,
		// while the shown amount is 50 - 20 = 30.
		if (considerDefense) {
			newDamage2 = oriDamage - mData.mDefence;
			damage -= mData.mDefence;
		}
		// Any amount of 1 or less, including negatives, becomes 1, or 0 when canZero is set.
		if (newDamage2 <= 1) {
			if (canZero) {
				newDamage2 = 0;
			}
			else {
				newDamage2 = 1;
			}
		}
		if (damage <= 1) {
			if (canZero) {
				damage = 0;
			}
			else {
				damage = 1;
			}
		}
		// The hook runs after the floor, so it can still push either value below 1.
		SkillInstance.AlterToEnemyDamageAfterDefenceEvent(attacker, ref damage, ref newDamage2, element, this, false, attackType);
		if (isInstantKill) {
			newDamage2 = damage = mData.mCurrentHP + 1;
		}
		SkillInstance.GetHurtDamageEvent(attacker, this, damage, element, attackType);
		// Hurt2 receives the shown amount first and the applied amount second.
		Hurt2(newDamage2, damage, element, effect, useEffect, attacker, attackType);

		return damage;
	}
	
	/// <summary>
	/// oDamage is the number shown and aimDamage is subtracted from HP. Calling this directly skips
	/// the element, defence and skill hooks.
	/// </summary>
	public void Hurt2(	float oDamage, 
						float aimDamage, 
						int element, 
						GameObject effect = null, 
						bool useEffect = true,
						PlayerMonsterInstance attacker = null ,
                        int attackType = 8
	) {
		SkillInstance.GetHurtDamage2Event(this, aimDamage, element);
		// Boss-wave damage builds up only in the last battle zone during a puzzle round.
		if (Labyrinth.totalBattleZone == Labyrinth.currentBattleZoneIndex) {
			if (Puzzle.duringPuzzleRound) {
				RestoreGameplay.maxAttackCurrentRoundDuringBossWave += aimDamage;
			}
		}
		// The statistics below cut aimDamage down to an int, so a 0.7 hit counts as 0.
		if (aimDamage > RestoreGameplay.maxDamageToEnemy) {
			RestoreGameplay.maxDamageToEnemy = (int)aimDamage;
		}
		if (aimDamage < RestoreGameplay.minDamageToEnemy) {
			RestoreGameplay.minDamageToEnemy = (int)aimDamage;
		}
		if (attacker != null) {
			// Normal-attack totals and the min and max records are kept for each attacker by
			// arrayIndex.
			if (AttackType.IsAttackType(4, attackType)) {
				RestoreGameplay.totalNormalDamageDealByPlayer[attacker.arrayIndex] += (int)aimDamage;
				if (RestoreGameplay.minNormalDamageDealByPlayer > (int)aimDamage) {
					RestoreGameplay.minNormalDamageDealByPlayer = (int)aimDamage;
				}
				if (RestoreGameplay.maxNormalDamageDealByPlayerInt < (int)aimDamage) {
					RestoreGameplay.maxNormalDamageDealByPlayerInt = (int)aimDamage;
				}
				if (RestoreGameplay.maxNormalDamageDealByPlayer[attacker.arrayIndex] < (int)aimDamage) {
					RestoreGameplay.maxNormalDamageDealByPlayer[attacker.arrayIndex] = (int)aimDamage;
				}
			}
			if (AttackType.IsActiveSkillDamage(attackType) || AttackType.IsPassiveSkillDamage(attackType)) {
				RestoreGameplay.totalSkillDamageDealByPlayer[attacker.arrayIndex] += (int)aimDamage;
			}
			// Active-skill peaks and hit counts are recorded only outside puzzle rounds.
			if (Puzzle.duringPuzzleRound == false) {
				if (AttackType.IsActiveSkillDamage(attackType)) {
					if (RestoreGameplay.InstantSkillDamage[attacker.arrayIndex] < (int)aimDamage) {
						RestoreGameplay.InstantSkillDamage[attacker.arrayIndex] = (int)aimDamage;
					}
					CountActiveSkillAttackNum.Add(attacker.arrayIndex, this);
				}
			}
		}
		RestoreGameplay.totalDamageToEnemy += (int)aimDamage;
		RestoreGameplay.totalDamageCountToEnemy ++;
		// Takes the current pool slot. Its scale is reset because an earlier scale animation may
		// have left it changed.
		Transform damageT = enemyDamageText[enemyDamageTextCounter].myT;
		damageT.localScale = Vector3.one;
		enemyDamageText[enemyDamageTextCounter].fixedColor = element;
		// Slow motion is set only when all of these hold: last zone, the hit is larger than the
		// remaining HP, no other enemy is left, and the enemy's widthPortion is at least 2.9. It
		// then sets timeScale to 0.3 and starts CoroutineControl.TimeScale(0.6f).
		if (Labyrinth.currentBattleZoneIndex == Labyrinth.totalBattleZone) {
			if (aimDamage > mData.mCurrentHP) {
				if (Labyrinth.HaveEnemyLeft(this) == false) {
					if (mData.widthPortion >= 2.9f) {
						if (slowed == false) {
							slowed = true;
							Time.timeScale = 0.3f;
							CoroutineControl.instance.StartCoroutine(CoroutineControl.TimeScale(0.6f));
						}
					}
				}
			}
		}
		enemyDamageText[enemyDamageTextCounter].myR.enabled = true;
		enemyDamageText[enemyDamageTextCounter].myR.sharedMaterial =	MaterialLib.gamePlayMatWithColor;
		// Shows the shown amount, cut down to an int.
		enemyDamageText[enemyDamageTextCounter].text = string.Empty + (int)oDamage;
		// Placed just in front of the ready text in depth, at this enemy's button position.
		float damageZPos = rd_JText.myT.position.z - 0.1f;
		damageT.position = new Vector3(Labyrinth.enemyButtonT[mData.monsterIndex].position.x, Labyrinth.enemyButtonT[mData.monsterIndex].position.y, damageZPos);

		bool moveLeft;
		float upMove;
		
		// Odd entries set moveLeft and even entries clear it. Pairs 1-2, 3-4 and 5-6 pick a
		// vertical band of -0.2 to 0, 0.05 to 0.25, or 0.3 to 0.5. Default covers 6.
		switch (randomHurtPosArray[randomHurtPosArrayCounter % 30]) {
			case 1 :
				moveLeft = true;
				upMove = Random.Range(-0.2f, 0);
				break;
			case 2 :
				moveLeft = false;
				upMove = Random.Range(-0.2f, 0);
				break;
			case 3 :
				moveLeft = true;
				upMove = Random.Range(0.05f, 0.25f);
				break;
			case 4 :
				moveLeft = false;
				upMove = Random.Range(0.05f, 0.25f);
				break;
			case 5 :
				moveLeft = true;
				upMove = Random.Range(0.3f, 0.5f);
				break;
			default : // case 6 :
				moveLeft = false;
				upMove = Random.Range(0.3f, 0.5f);
				break;
		}
		// Compares the value before the increment. The modulo above keeps the index in range
		// either way.
		if (randomHurtPosArrayCounter ++ > randomHurtPosArray.Length) {
			randomHurtPosArrayCounter = 0;
		}
		// With moveLeft, the text starts 0.1 to 0.3 left of the button and travels right and up
		// for 0.55 s. DamageTextVer6_2 continues from there. The else branch mirrors this.
		if (moveLeft) {
			damageT.position -= new Vector3(Random.Range(0.1f, 0.3f), 0,0);
			AniLib.PositionOnce_Accelerate(
				damageT, 
				new Vector3(damageT.position.x + 0.4f * Random.Range(damageTextXRandDis1, damageTextXRandDis2), damageT.position.y + upMove, damageT.position.z), 	0.55f,
				new Vector3(0.4f, 4.2f, 0)
			).CreateEnd(0.55f, AniEndAction.doNothing, DamageTextVer6_2);
		}	
		else {
			damageT.position += new Vector3(Random.Range(0.1f, 0.3f), 0,0);
			AniLib.PositionOnce_Accelerate(
				damageT, 
				new Vector3(damageT.position.x - 0.4f * Random.Range(damageTextXRandDis1, damageTextXRandDis2), damageT.position.y + upMove, damageT.position.z), 		0.55f,
				new Vector3(-0.4f, 4.2f, 0)
			).CreateEnd(0.55f, AniEndAction.doNothing, DamageTextVer6_2L);
		}
		
		// The scale animation gets both amounts only when defence, element or hooks made them
		// differ.
		if (oDamage != aimDamage) {
			enemyDamageTextScaleAni[enemyDamageTextCounter].ReInit(aimDamage, oDamage);
		}


		Vector3 effectPos = monsterFaceT.position;
		// The small-effect position is the face shifted down by a fraction of this enemy's height,
		// scaled by the GUI height.
		effectPos.y = monsterFaceT.position.y - 0.25f * height / 4.66666f * 0.1171875f * GUILibObject.height;

		// An effect passed in is always spawned, twice and side by side for enemies with
		// widthPortion 3 or more. Otherwise the default element effect is throttled, large on the
		// first hit of a round and small after that.
		if (useEffect) {
			GUI3DLib.changeDepth(4.5f);
			if (effect != null) {
				if (mData.widthPortion >= 3) {
					GUI3DLib.addGO(centerX + 0.1f, centerY, (Instantiate(effect) as GameObject).transform);
					GUI3DLib.addGO(centerX - 0.1f, centerY, (Instantiate(effect) as GameObject).transform);
				}
				else {
					GUI3DLib.addGO(centerX, centerY, (Instantiate(effect) as GameObject).transform);
				}
			}
			else {
				if (Time.time - createEffectTime[element] > 0.18f) {
					if (_firstHit) {
						if (mData.widthPortion >= 3) {
							GUI3DLib.addGO(centerX + 0.1f, centerY, (Instantiate(mLab.GetEffect(element, true)) as GameObject).transform);
							GUI3DLib.addGO(centerX - 0.1f, centerY, (Instantiate(mLab.GetEffect(element, true)) as GameObject).transform);
						}
						else {
							GUI3DLib.addGO(centerX, centerY, (Instantiate(mLab.GetEffect(element, true)) as GameObject).transform);
						}
						_firstHit = false;
					}
					else {
						Instantiate(mLab.GetSmallEffect((int)element, true), GUILib.cameraPosToGUICameraPos(effectPos), Quaternion.identity);
					}
					createEffectTime[element] = Time.time;
				}
			}
		}
		// Advances the shared pool slot and wraps it to 0.
		enemyDamageTextCounter ++;
		if (enemyDamageTextCounter >= enemyDamageText.Length) {
			enemyDamageTextCounter = 0;
		}
		// Adds only the HP actually removed. Example: HP 30 and a hit of 50 adds 30; HP already at
		// or below 0 adds 0.
		RestoreGameplay.enemyDamageTakenPerWave[RestoreGameplay.currentWaveIndex1] += ((aimDamage < mData.mCurrentHP) ? aimDamage : ((mData.mCurrentHP > 0) ? mData.mCurrentHP : 0));
		mData.mCurrentHP -= aimDamage;
		
		// Marks the death but does not play it. Die, Die(float) or CheckDie finishes it later, and
		// the target is unlocked now.
		if (mData.mCurrentHP <= 0) {
			Labyrinth.dieMonsterCount ++;
			waitingToDie = true;
			Labyrinth.UnlockTarget(this);
		}
		// Restarts the shake only if it is not already running, so fast hits do not restart it.
		if (vibrateHandler.enabled == false) {
			vibrateHandler.reInit();
		}
		if (mData.mCurrentHP <= 0) {
			newHPBar.ChangeTo(0);
		}	
		else {
			// Keeps at least 2% of the bar visible while alive. Example: 1 of 100 HP gives 0.01,
			// which is shown as 0.02.
			float realCurrentHP = mData.mCurrentHP / mData.mMaxHP;
			if (realCurrentHP < 0.02f) {
				realCurrentHP = 0.02f;
			}
			newHPBar.ChangeTo(realCurrentHP);
		}
	}
	
	public void Attack() {
		mLab.EnemyAttack(this);
	}
	
	public void EndAttack() {
		UpdateRoundDisplay();
	}
	
	public void Flash() {
		mFlashHander.reInit(0.05f, 0.2f, AniEndAction.disableScript, null);
	}
	
	/// <summary>
	/// Runs Die only if waitingToDie is still set after the delay. Die itself and _AniReAppear
	/// clear it.
	/// </summary>
	public IEnumerator Die(float time) {
		yield return new WaitForSeconds(time);
		if (waitingToDie) {
			Die();
		}
	}
	
	/// <summary>
	/// Set by Hurt2 at zero HP and by _AniDie. Cleared by Die, ResetData and _AniReAppear.
	/// </summary>
	public bool waitingToDie;
	
	/// <summary>
	/// Waits the given time and then a further zero-second wait. During a puzzle round it lowers
	/// Labyrinth.blockEndWholeRoundCounter once: after the 1.3 s death fade if the enemy dies,
	/// otherwise right away.
	/// </summary>
	public IEnumerator CheckDie(float time) {
		yield return new WaitForSeconds(time);
		
		yield return new WaitForSeconds(0);

		if (waitingToDie) {
			Die();
			yield return new WaitForSeconds(1.3f);
			if (Puzzle.duringPuzzleRound) {
				Labyrinth.blockEndWholeRoundCounter --;
			}
		}
		else {
			if (Puzzle.duringPuzzleRound) {
				Labyrinth.blockEndWholeRoundCounter --;
			}
		}
	}
	/// <summary>
	/// isDead makes repeated calls do nothing. dieEvent fires once and status effects end before
	/// the flags change. Then one of three paths runs: evolution, temporary death (cannotDie), or
	/// final death.
	/// </summary>
	public void Die() {
		if (isDead) {
			return;
		}
		if (dieEvent != null) {
			dieEvent();
			dieEvent = null;
		}
		if (blockPlayMonsterDieSound == false) {
			AudioController.sfx.Play(Sound1.instance.monsterDie);
			blockPlayMonsterDieSound = true;
			CoroutineControl.instance.StartCoroutine(_UnBlockMonsterDieSound());
		}
		
		DeActivateAllStatus();
		isDead = true;
		monsterFaceT.renderer.material.shader = ShaderLib.monsterDieShader;
		
		waitingToDie = false;
		// Only the first evolving death in an update proceeds. In a puzzle round nothing more
		// happens here, and isDead stays set.
		if (mData.haveEvolution) {
			if (haveEvolveThisUpdate) {	
			}
			else {
				haveEvolveThisUpdate = true;
					if (Puzzle.duringPuzzleRound == false) {
						EvolveDuringPuzzleEnd();
					}
			}
		}
		else {
			if (cannotDie) {
				TmpDie();
			}
			else {
				// Money goes to the total at once. The visual drop runs only if DropMoney has not
				// already set getMoney.
				Labyrinth.totalGotMoney += mData.mMoney;
				
				if (getMoney == false) {
					CoroutineControl.instance.StartCoroutine(DropMoney());
				}
				
				// An item drops only when drops are allowed and lootType is not 0.
				if (canDropItem) {
					if (mData.lootType != 0) {
						StartCoroutine(Labyrinth.instance.DropItem(this));
					}
				}
				
				rd_JText.myR.material.shader = ShaderLib.normalShader;
				// Fades the ready text, face, round text and shadow to alpha 0 over 1.3 s. EndDie
				// then hands the enemy to Labyrinth.EnemyDie.
				Ani die = AniLib.ColorOnce_ConstVelocity(new Transform[] {rd_JText.myT, monsterFaceT, roundLeft_JText.myT, shadowGO.transform}, 0, 1.3f);
				die.CreateEnd(1.3f, AniEndAction.doNothing, EndDie);
				newHPBar.ChangeToInstantly(0);
				newHPBar.FadeOut(1.3f);
				DestroyIcon();
			}
		}
	}
	
	private void EndDie(Transform t) {
		mLab.EnemyDie(this);
	}
	
	/// <summary>
	/// Sets evolved and plays a power-up mask built from the face mesh and texture, destroyed after
	/// 3 s. Then it fades the enemy with _AniDie, hides its icons, and schedules CheckEvolve, which
	/// calls Evolve one second later.
	/// </summary>
	public void EvolveDuringPuzzleEnd() {
		evolved = 1;
		GameObject mask = Instantiate(BriviriaParticleBank.instance.MonsterPowerUp_Prefab, monsterFaceT.position - new Vector3(0,0,0.1f), Quaternion.Euler(monsterFaceT.localEulerAngles)) as GameObject;
		mask.animation.Play("MonsterPowerUpBefore");
		mask.renderer.material.SetTexture("_Mask", myR.material.mainTexture);
		mask.GetComponent<MeshFilter>().mesh = monsterFaceT.GetComponent<MeshFilter>().mesh;
		Destroy(mask, 3);
		_AniDie();
		DestroyIcon();
		CoroutineControl.instance.StartCoroutine(CheckEvolve());
	}
	/// <summary>
	/// Plays the money sound and particles 0.4 s after death, then marks the money as shown.
	/// </summary>
	private IEnumerator DropMoney() {
		yield return new WaitForSeconds(0.4f);
		AudioController.sfx.Play(Sound1.instance.dropMoney);
		Instantiate(BriviriaParticleBank.instance.Money_PS, new Vector3(monsterFaceT.position.x , monsterFaceT.position.y, monsterFaceT.position.z), Quaternion.identity);
		getMoney = true;
	}
	private IEnumerator _UnBlockMonsterDieSound() {
		yield return new WaitForSeconds(0.3f);
		blockPlayMonsterDieSound = false;
	}
	
	public bool haveChangeElementStatus;
	public bool haveFreezeStatus;
	
	public IEnumerator CheckEvolve() {
		yield return new WaitForSeconds(1);
		if (haveEvolveThisUpdate) {
			Evolve();
		}
	}
	/// <summary>
	/// Clearing haveEvolution makes the next death final. HP is refilled and the renderer is hidden
	/// while Labyrinth.instance.Evolve runs. ShowMonster shows it again after 1.7 s.
	/// </summary>
	public void Evolve() {
		mData.haveEvolution = false;
		mData.mCurrentHP = mData.mMaxHP;
		Labyrinth.instance.Evolve(this);
		
		myR.enabled = false;
		CoroutineControl.instance.StartCoroutine(ShowMonster());
	}
	
	/// <summary>
	/// Round counts above 3 turn red but keep their current alpha. A count of exactly 1 plays a
	/// spring pop, and any other count puts the scale field back to 1.
	/// </summary>
	public void UpdateRoundDisplay() {
		roundLeft_JText.text = string.Empty + mData.mReadyRound;
		if (mData.mReadyRound > 3) {
			float tmpAlpha = roundLeft_JText.myR.material.color.a;
			Color tmpColor = Color.red;
			tmpColor.a = tmpAlpha;
			roundLeft_JText.myR.material.color = tmpColor;
		}
		if (mData.mReadyRound == 1) {
			new AnimateScaleOnce_Spring().Init(roundLeft_JText.myT, 10, 10f, 1, 0.5f, AniEndAction.doNothing, AniLib.OneScale);
		}
		if (mData.mReadyRound != 1) {
			if (scale != 1) {
				scale = 1;
				roundLeft_JText.myT.localScale = new Vector3(scale, scale, scale);
			}
		}
	}
	
	/// <summary>
	/// Lets AddRoundNonRepeat add a round at most once between UpdateRound calls.
	/// </summary>
	private bool notUpdatedRoundThisRound = true;
	
	public void UpdateRound() {
		_firstHit = true;
		notUpdatedRoundThisRound = true;
		mData.UpdateRound();
	}
	
	/// <summary>
	/// Fades the text, face and shadow in over 1 s, fades the HP bar in, and asks Labyrinth to
	/// recheck the killer icon.
	/// </summary>
	public void AppearFromTransparent(float time = 1f) {
		Ani xx = 
		AniLib.ColorOnce_ConstVelocity(new Transform[] {rd_JText.myT, monsterFaceT, roundLeft_JText.myT, shadowGO.transform}, 1, 1);
		xx.CreateEnd(1, AniEndAction.doNothing);
		newHPBar.FadeIn(1);
		Labyrinth.CalculateDisplayKiller(this);
	}
	
	public void EndAppear() {
		myR.material.shader = ShaderLib.monsterFlashShader;
	rd_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
		shadowGO.renderer.sharedMaterial = MaterialLib.shadowMatWithColor;
		newHPBar.AlphaChange(1);
	}
	
	public void EnterNewRound() {
		_firstHit = true;
	}
	
	public void MonsterPowerUp(Mesh mesh, Texture tex, Vector3 position) {
		GameObject mask = Instantiate(BriviriaParticleBank.instance.MonsterPowerUp_Prefab, position - new Vector3(0,0,0.1f), Quaternion.Euler(monsterFaceT.localEulerAngles)) as GameObject;
		mask.animation.Play("MonsterPowerUp");
		mask.renderer.material.SetTexture("_Mask", tex);
		mask.GetComponent<MeshFilter>().mesh = mesh;
		Destroy(mask, 3);
	}
	
	/// <summary>
	/// At 1.7 s the face reappears opaque. At 2.2 s the HP bar, round text and ready text come
	/// back, and the GUI buttons and puzzle are re-enabled.
	/// </summary>
	public IEnumerator ShowMonster() {
		yield return new WaitForSeconds(1.7f);
		myR.enabled = true;
		myR.material.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(0.5f);
		newHPBar.AlphaChange(1);
		newHPBar.Enable();
		roundLeft_JText.myR.material.color = new Color(roundLeft_JText.myR.material.color.r, roundLeft_JText.myR.material.color.g, roundLeft_JText.myR.material.color.b, 1);
		rd_JText.myR.enabled = true;
		rd_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
		GUILibObject.EnableGUIButton();
		InactivatePuzzle.StartLighten();
	}
	
	public Transform GetFace() {
		return monsterFaceT;
	}
	
	public int GetElement() {
		return mData.mElement;
	}
	
	public int GetRound() {
		return mData.mReadyRound;
	}
	
	/// <summary>
	/// Depends on FirstInit having created the texts, HP bar and status icons, which this method
	/// positions and resets for the new EnemyData.
	/// </summary>
	public void ReInit(EnemyData theEnemy, Transform theFaceT, float currentEnemyStartPos) {
		// Random.Range(0, 5) gives 0 to 4, so the counter starts at the beginning of one six-entry
		// block.
		randomHurtPosArrayCounter = 0 + Random.Range(0, 5) * 6;
		mData = theEnemy;

		// Sets the damage-text spread from enemy width: widthPortion up to 1 gives 0.5 to 0.7,
		// below 1.5 gives 0.6 to 0.9, and wider gives 0.8 to 1.2.
		if (mData.widthPortion <= 1) {
			damageTextXRandDis1 = 0.5f;
			damageTextXRandDis2 = 0.7f;
		}
		else if (mData.widthPortion < 1.5f) {
			damageTextXRandDis1 = 0.6f;
			damageTextXRandDis2 = 0.9f;
		}
		else {
			damageTextXRandDis1 = 0.8f;
			damageTextXRandDis2 = 1.2f;
		}
		
		// A heightPortion above 2 sets the ready text at 0.06 of screen height below the top,
		// otherwise at 0.11.
		_readyTextT.position = new Vector3(currentEnemyStartPos * GUILibObject.width, (theEnemy.heightPortion > 2 ? 0.06f : 0.11f) * -GUILibObject.height, _readyTextT.position.z);
		rd_JText.myR.enabled = true;
		roundLeft_JText.myR.enabled = true;
		GUILibObject.currentGUIShader = ShaderLib.normalShader;

		mColor = Element.ELEMENTCOLOR[mData.mElement];
		monsterFaceT = theFaceT;

 		// shadowType counts from 1, so 1 selects entry 0 of the MaterialLib shadow tables.
 		int shadowIndex = 	mData.mData.shadowType - 1;

		// addPic leaves the new shadow in JO.tmpT and JO.tmpGO, so the next lines must read them
		// before another GUI3DLib object is created.
		GUI3DLib.addPic(centerX - MaterialLib.shadowWidthGamePlay[shadowIndex] / 2 + (mData.mData.shadowOffsetX / 640.0f) * 75f/85, 
		                y + normalisedHeight - (MaterialLib.shadowHeightGamePlay[shadowIndex] / 2 - (mData.mData.shadowOffsetY / 960.0f) * 75f/85) / 0.44444f, 
		                MaterialLib.shadowWidthGamePlay[shadowIndex], 
		                MaterialLib.shadowHeightGamePlay[shadowIndex] / 0.44444f, 
		                MaterialLib.shadowMatWithColor, 
		                MaterialLib.shadowUV[shadowIndex].x
		);
		JO.tmpT.parent = monsterFaceT;
		shadowGO = JO.tmpGO;
		ModifyMesh.ChangePivotPoint(CreateRect.tmpMesh, new Vector3(0, 0, -1));
		JO.tmpT.Translate(0, 0, 1);
	
		myR =  theFaceT.renderer;
		// Zero-alpha colours keep the round text and the element-tinted HP bar hidden until the
		// appear fade.
		Color tmpColor = new Color(1.0f, 63.0f / 255.0f, 52.0f / 255.0f);
		tmpColor.a = 0f;
		Color tmpMColor = mColor;
		tmpMColor.a = 0;
		myR.material.shader = ShaderLib.monsterDieShader;
		
		// A new flash component is added on each ReInit and kept disabled until Flash restarts it.
		mFlashHander = theFaceT.gameObject.AddComponent<Animate_Color>().init(
			flashBackColorList, 1, CurveMode.linear, -1, AniEndAction.disableScript
		);
		mFlashHander.enabled = false;
		rd_JText.fixedColor = 2;
		roundLeft_JText.text = string.Empty + mData.mReadyRound;
		
		GUILib.startGUILayer(-12);
		newHPBar.Enable();
		newHPBar.Setup(new Rect(16, 6, normalisedWidth * 640 - 32, 8), new Vector2(normalisedWidth * 640, 21));
		newHPBar.ChangeToInstantly(1);
		newHPBar.hp_9Sprtie.color = tmpMColor;
		newHPBar.myT.position = new Vector3(x * GUILibObject.width, -GUILibObject.height * HPBarY + 0.04f, GUILib.getLayerZPos(GUIDepthLayer.monsterFace));

		// In a normal start everything begins transparent for AppearFromTransparent. During a
		// restore the bar and ready text are shown at once.
		if (RestoreGameplay.isRestoring == false) {
			newHPBar.AlphaChange(0);
			roundLeft_JText.myR.material.color = tmpColor;
			rd_JText.myR.material.color = new Color(rd_JText.myR.material.color.r, rd_JText.myR.material.color.g, rd_JText.myR.material.color.b, 0);
			myR.material.color = new Color(1, 1, 1, 0);
			shadowGO.renderer.material.color = ColorLib.transparent;
		}
		else {
			rd_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
			newHPBar.AlphaChange(1);
		}
	
		GUILib.endGUILayer();
		
		// The shake component is added disabled. Hurt2 restarts it through reInit.
		vibrateHandler = theFaceT.gameObject.AddComponent<Animate_Vibrate>().init(
			0.1f, 3, 0.35f, 0.5f, AniEndAction.disableScript
		);
		vibrateHandler.enabled = false;
		vibrateHandler.StopAllCoroutines();
		theFaceT.parent = myT;
		
		// Status icons are children of the ready text, which moved above, so their rest positions
		// are read again.
		for (int i = 0; i < myStatusIconT.Length; i ++) {
			myStatusIconOriPos[i] = myStatusIconT[i].position;
		}
		ResetData();
	}
	/// <summary>
	/// Also resets the static enemyDamageTextCounter, haveEvolveThisUpdate and slowed.
	/// Reinitialising any enemy therefore resets them for all enemies.
	/// </summary>
	private void ResetData() {
		hided = false;
		evolved = 0;
		enemyDamageTextCounter = 0;
		canDropItem = true;
		isInstantKill = false;
		haveEvolveThisUpdate = false;
		randomEffect = 0;
		getMoney = false;
		cannotDie = false;
		tmpDieAlpha = 0;
		slowed = false;
		_firstHit = true; 
		isDead = false;
		waitingToDie = false;
		trait = null;
		notUpdatedRoundThisRound = true;
		haveChangeElementStatus = false;
		haveFreezeStatus = false;
	}
	/// <summary>
	/// One-time setup that must run before ReInit. It builds the ready and round texts, the HP bar
	/// and four hidden status slots under this transform.
	/// </summary>
	public void FirstInit() {
		myT = transform;
		myT.parent = RestoreGameplay.gameObjectDestoryEachGameT;
		
		float x = 0;
		float y = 0;
		
		GUILibObject.currentGUILayer = -9;
		// addJText returns the transform and leaves the JText in GUILibObject.tmpJText, so that
		// field is read straight after each call.
		_turnLeftTextT = GUILib.addJText(x + 0.055f, y, 1, "11", 0.022f, TextAnchor.UpperLeft);
		roundLeft_JText = GUILibObject.tmpJText;
		GUILibObject.currentGUILayer = -1;
		_readyTextT = GUILib.addJText(x, y + 0.004f, 1, "CD", 0.018f, TextAnchor.UpperLeft);
		rd_JText = GUILibObject.tmpJText;
		
		// The round text and status icons hang under the ready text, so placing the ready text in
		// ReInit moves them all.
		_readyTextT.parent = myT;
		_turnLeftTextT.parent = _readyTextT;
		
		rd_JText.myR.enabled = false;
		roundLeft_JText.myR.enabled = false;
		
		// The HP bar is scaled to 1/160 and disabled until ReInit enables it.
		newHPBar = ((GameObject)(Object.Instantiate(AssetBank.enemyHPBarGO) as GameObject)).GetComponent<GamePlayBar>();
		newHPBar.myT.localScale = new Vector3(1f / 160f, 1f / 160f, 1f / 160f);
		newHPBar.myT.parent = myT;
		newHPBar.Disable();
		
		float iconY = 0.03f;
		
		GUILibObject.currentGUIShader = ShaderLib.instance.tex_A_Shader;
		
		// Slot i is placed at y -179 - i*128, giving a downward column. Each slot has a turn-left
		// text parented to its icon.
		myStatusTurnLeftText = new JText[4];
		for (int i = 0; i < 4; i ++) {
			myStatusIconKIcon[i] = Icon.Create(null, IconIndex.NONE, IconAnchor.MiddleCenter);
			myStatusIconKIcon[i].SetPosition(63, - 179 - i * 128, GUILib.getLayerZPos(GUIDepthLayer.textLayer) - 1);
			myStatusIconKIcon[i].SetPresetScale(IconPresetScaleType.GAMEPLAY_ENEMY_STATUS);
			myStatusIconT[i] = myStatusIconKIcon[i].transform;
			myStatusIconOriPos[i] = myStatusIconT[i].position;
			myStatusIconT[i].parent = _readyTextT;
			GUILib.addJText(x + 0.055f, iconY + 0.05f * i * GUILibObject.widthToHeight + 0.0075f, 0.04f, "0", 0.022f, TextAnchor.MiddleLeft);
			myStatusTurnLeftText[i] = GUILibObject.tmpJText;
			myStatusTurnLeftText[i].myT.parent = myStatusIconT[i];
			myStatusIconGO[i] = myStatusIconKIcon[i].gameObject;
			myStatusIconGO[i].SetActive(false);
		}
		GUILibObject.currentGUIShader = ShaderLib.normalShader;
	}
	
	/// <summary>
	/// Waits 0.55 s, then fades t at a rate whose size is 1/0.55 and ends after 0.55 s.
	/// </summary>
	private IEnumerator PhaseOut(Transform t) {
		yield return new WaitForSeconds(0.55f);
		
		AniLib.ColorOnce_ConstVelocity(t, -1.8181818181818181818181818181818f).CreateEnd(0.55f, AniEndAction.disableR);
	}
	
	/// <summary>
	/// Second leg of the text path, 0.14 times the spread. If that would pass 0.15 inside the right
	/// edge, the text turns back left and continues on the mirrored path instead.
	/// </summary>
	private void DamageTextVer6_2(Transform t) {
		float disAdded = 0.14f * Random.Range(damageTextXRandDis1, damageTextXRandDis2);
		if (t.position.x + disAdded > GUILibObject.right - 0.15f) {
	
	AniLib.PositionOnce_Accelerate(t, 
				new Vector3(t.position.x - disAdded, t.position.y, t.position.z), 
				0.55f, 
				new Vector3(-0.14f, 1.225f, 0)
			)
			.CreateEnd(0.55f, AniEndAction.doNothing, DamageTextVer6_3L);
		}
		else {
		AniLib.PositionOnce_Accelerate(t, 
				new Vector3(t.position.x + disAdded, t.position.y, t.position.z), 
				0.55f, 
				new Vector3(0.14f, 1.225f, 0)
			)
				.CreateEnd(0.55f, AniEndAction.doNothing, DamageTextVer6_3);
		}
	}
	
	/// <summary>
	/// Third and last leg, 0.04 times the spread. PhaseOut starts here, so the fade begins as this
	/// leg ends, giving three 0.55 s legs followed by a 0.55 s fade.
	/// </summary>
	private void DamageTextVer6_3(Transform t) {
		CoroutineControl.instance.StartCoroutine(PhaseOut(t));
		float disAdded = 0.04f * Random.Range(damageTextXRandDis1, damageTextXRandDis2);
		if (t.position.x + disAdded > GUILibObject.right - 0.15f) {
			AniLib.PositionOnce_Accelerate(t, 
				new Vector3(t.position.x - disAdded, t.position.y, t.position.z), 
				0.55f, 
				new Vector3(-0.04f, 0.35f, 0)
			)
				.CreateEnd(0.55f, AniEndAction.doNothing);
		}
		else {
			AniLib.PositionOnce_Accelerate(t, 
				new Vector3(t.position.x + disAdded, t.position.y, t.position.z), 
				0.55f, 
				new Vector3(0.04f, 0.35f, 0)
			)
				.CreateEnd(0.55f, AniEndAction.doNothing);
		}
	}
	
	/// <summary>
	/// Mirror of DamageTextVer6_2 against the left edge, handing over to DamageTextVer6_3 when it
	/// turns back.
	/// </summary>
	private void DamageTextVer6_2L(Transform t) {
		float disAdded = 0.14f * Random.Range(damageTextXRandDis1, damageTextXRandDis2);
		if (t.position.x - disAdded < GUILibObject.left + 0.15f) {
			AniLib.PositionOnce_Accelerate(t, 
				new Vector3(t.position.x + disAdded, t.position.y, t.position.z), 
				0.55f, 
				new Vector3(0.14f, 1.225f, 0)
			)
				.CreateEnd(0.55f, AniEndAction.doNothing, DamageTextVer6_3);
		}
		else {
			AniLib.PositionOnce_Accelerate(t, 
				new Vector3(t.position.x - disAdded, t.position.y, t.position.z), 
				0.55f, 
				new Vector3(-0.14f, 1.225f, 0)
			)
				.CreateEnd(0.55f, AniEndAction.doNothing, DamageTextVer6_3L);
		}
	}
	
	/// <summary>
	/// Mirror of DamageTextVer6_3 against the left edge.
	/// </summary>
	private void DamageTextVer6_3L(Transform t) {
		CoroutineControl.instance.StartCoroutine(PhaseOut(t));
		float disAdded = 0.04f * Random.Range(damageTextXRandDis1, damageTextXRandDis2);
		if (t.position.x - disAdded < GUILibObject.left + 0.15f) {
			AniLib.PositionOnce_Accelerate(t, 
				new Vector3(t.position.x + disAdded, t.position.y, t.position.z), 
				0.55f, 
				new Vector3(0.04f, 0.35f, 0)
			)
				.CreateEnd(0.55f, AniEndAction.doNothing);
		}
		else {
			AniLib.PositionOnce_Accelerate(t, 
				new Vector3(t.position.x - disAdded, t.position.y, t.position.z), 
				0.55f, 
				new Vector3(-0.04f, 0.35f, 0)
			)
				.CreateEnd(0.55f, AniEndAction.doNothing);
		}
	}
	
	public Transform killerIconT;
	public Transform bossIconT;
	public Ani killerAni;
	public IconIndex lastBossIconUsed;
	
	/// <summary>
	/// Created only while the player is alive and only once. It sits at the enemy's right edge on
	/// the first status row, or below the boss icon if one exists.
	/// </summary>
	public void DisplayKiller() {
		if (PlayerData.mCurrentHP > 0) {
			if (killerIconT == null) {
				killerIconT = Icon.Create(null, IconIndex.ICON015, IconAnchor.MiddleCenter).SetPresetScale(IconPresetScaleType.GAMEPLAY_ENEMY_SKILL).transform;
				if (bossIconT == null) {
					killerIconT.position = new Vector3((x + normalisedWidth - 0.025f) * GUILibObject.width, myStatusIconT[0].position.y, GUILib.getLayerZPos(GUIDepthLayer.textLayer) - 1);
				}
				else {
					killerIconT.position = new Vector3((x + normalisedWidth - 0.025f) * GUILibObject.width, myStatusIconT[1].position.y - 0.01f, GUILib.getLayerZPos(GUIDepthLayer.textLayer) - 1);
				}
				killerAni = new AnimateScaleOnce_Spring().Init(killerIconT, 10, 10f, 1, 0.5f, AniEndAction.doNothing, AniLib.OneScale);
			}
		}
	}
	
	/// <summary>
	/// Shown once per enemy. It hangs under the per-game root, and dieEvent destroys it on death.
	/// </summary>
	public void DisplayBossIcon(IconIndex iconIndex) {
		if (bossIconT != null) {
			return;
		}
		lastBossIconUsed = iconIndex;
		bossIconT = Icon.Create(RestoreGameplay.gameObjectDestoryEachGameT, iconIndex, IconAnchor.MiddleCenter).SetPresetScale(IconPresetScaleType.GAMEPLAY_ENEMY_SKILL).transform;
		bossIconT.position = new Vector3((x + normalisedWidth - 0.025f) * GUILibObject.width, myStatusIconT[0].position.y, GUILib.getLayerZPos(GUIDepthLayer.textLayer) - 1);
		
		dieEvent += DestroyBossIcon;
	}
	
	/// <summary>
	/// Once the boss icon is gone, the killer icon moves up to the first status row.
	/// </summary>
	public void UnDisplayBossIcon() {
		if (bossIconT) {
			Destroy(bossIconT.gameObject);
		}
		if (killerIconT) {
			killerIconT.position = new Vector3(killerIconT.position.x, myStatusIconT[0].position.y, killerIconT.position.z);
		}
	}
	
	private void DestroyBossIcon() {
		if (bossIconT) {
			Destroy(bossIconT.gameObject);
		}
	}
	
	/// <summary>
	/// A temporary death: fades out, hides the killer and status icons, and turns off the face
	/// collider. The myStatus entries and counter stay as they are.
	/// </summary>
	public void TmpDie() {
		isInstantKill = false;
		hided = true;
		if (killerIconT) {
			killerAni.End();
			Destroy(killerIconT.gameObject);
		}
		_AniDie();
		_RemoveAllStatus();
		monsterFaceT.GetComponentInChildren<Collider>().enabled = false;
	}
	/// <summary>
	/// Sets the faded alpha at once. Unlike TmpDie it leaves isInstantKill, isDead and waitingToDie
	/// as they are.
	/// </summary>
	public void InstantTmpDie() {
		hided = true;
		if (killerIconT) {
			killerAni.End();
			Destroy(killerIconT.gameObject);
		}
		_InstantAniDie();
		_RemoveAllStatus();
		monsterFaceT.GetComponentInChildren<Collider>().enabled = false;
	}
	/// <summary>
	/// Refills HP and the ready round and sets predictHP to max + 1. isDead is cleared only after
	/// the 1.3 s fade in _AniReAppear, so hits before then return 0.
	/// </summary>
	public void RebirthFromTmpDie(bool reduceEndRoundBlock = false) {
		hided = false;
		monsterFaceT.GetComponentInChildren<Collider>().enabled = true;
		newHPBar.ChangeToInstantly(1);
		CoroutineControl.instance.StartCoroutine(_AniReAppear(reduceEndRoundBlock));
		mData.mCurrentHP = mData.mMaxHP;
		mData.mReadyRound = mData.mTotalReadyRound;
		UpdateRoundDisplay();
		predictHP = mData.mMaxHP + 1;
	}
	
	public void DestroyIcon() {
		if (killerIconT) {
			killerAni.End();
			Destroy(killerIconT.gameObject);
		}
		for (int i = 0; i < 4; i ++) {
			myStatusIconGO[i].SetActive(false);
		}
	}
	
	private void _RemoveAllStatus() {
		for (int i = 0; i < 4; i ++) {
			myStatusIconGO[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Fades everything to tmpDieAlpha over 1.3 s and marks the enemy dead and waiting to die.
	/// </summary>
	private void _AniDie() {
		myR.material.shader = ShaderLib.monsterDieShader;
		myR.gameObject.AddComponent<AnimateOnce_Alpha>().init(tmpDieAlpha, 1.3f, AniEndAction.destroyScript);
		rd_JText.myR.material.shader = ShaderLib.normalShader;
		rd_JText.gameObject.AddComponent<AnimateOnce_Alpha>().init(tmpDieAlpha, 1.3f, AniEndAction.destroyScript);
		roundLeft_JText.gameObject.AddComponent<AnimateOnce_Alpha>().init(tmpDieAlpha, 1.3f, AniEndAction.destroyScript);
		newHPBar.ChangeToInstantly(0);
		newHPBar.FadeOut(1.3f);
		shadowGO.AddComponent<AnimateOnce_Alpha>().init(tmpDieAlpha, 1.3f, AniEndAction.destroyScript);
		waitingToDie = true;
		isDead = true;
	}
	
	private void _InstantAniDie() {
		myR.material.color = new Color(1, 1, 1, tmpDieAlpha);
		rd_JText.myR.material.shader = ShaderLib.normalShader;
		rd_JText.myR.material.color = new Color(1, 1, 1, tmpDieAlpha);
		roundLeft_JText.myR.material.color = new Color(roundLeft_JText.myR.material.color.r, roundLeft_JText.myR.material.color.g, roundLeft_JText.myR.material.color.b, tmpDieAlpha);
		newHPBar.AlphaChange(tmpDieAlpha);
		shadowGO.renderer.material.color = new Color(1, 1, 1, tmpDieAlpha);
	}
	
	/// <summary>
	/// After the fade it restores the flash shader and clears the death flags. When asked, it also
	/// lowers the end-round block counter.
	/// </summary>
	private IEnumerator _AniReAppear(bool reduceEndRoundBlock = false) {
		myR.gameObject.AddComponent<AnimateOnce_Alpha>().init(1, 1.3f, AniEndAction.destroyScript);
		rd_JText.gameObject.AddComponent<AnimateOnce_Alpha>().init(1, 1.3f, AniEndAction.destroyScript);
		roundLeft_JText.gameObject.AddComponent<AnimateOnce_Alpha>().init(1, 1.3f, AniEndAction.destroyScript);
		newHPBar.FadeIn(1.3f);
		shadowGO.AddComponent<AnimateOnce_Alpha>().init(1, 1.3f, AniEndAction.destroyScript);
		
		yield return new WaitForSeconds(1.3f);
		myR.material.shader = ShaderLib.monsterFlashShader;
		waitingToDie = false;
		isDead = false;
		Labyrinth.CalculateDisplayKiller(this);
		if (reduceEndRoundBlock) {
			Labyrinth.blockEndWholeRoundCounter --;
		}
	}
	private GameObject attackHintGO;
	private Transform attackHintT;
	private static Vector3 tmpV3;
	/// <summary>
	/// ICON010 marks an element that is better against this enemy and ICON011 one that is worse.
	/// The two pulse in opposite directions between two heights, and a neutral element shows
	/// nothing.
	/// </summary>
	public void DisplayAttackHint(int element) {
		if (Element.IsBetterThan(element, mData.mElement)) {
			attackHintT = Icon.Create(null, IconIndex.ICON010, IconAnchor.MiddleCenter).SetPresetScale(IconPresetScaleType.GAMEPLAY_ATTACK_HINT).transform;
			tmpV3 = GUILib.cameraPosToGUICameraPos(monsterFaceT.position);
			attackHintT.position = new Vector3(tmpV3.x, -GUILibObject.height * HPBarY + 0.4f, GUILib.getLayerZPos(GUIDepthLayer.monsterFace) - 1);
			attackHintT.parent = monsterFaceT;
			attackHintGO = attackHintT.gameObject;
			attackHintGO.AddComponent<Animate_Transform>().Init(new Vector3[] {new Vector3(attackHintT.position.x, -GUILibObject.height * HPBarY + 0.1f, attackHintT.position.z), attackHintT.position}, 0.7f, CurveMode.pulse, -1, AniEndAction.disableGO, null);
		}
		else if (Element.IsWorseThan(element, mData.mElement)) {
			attackHintT = Icon.Create(null, IconIndex.ICON011, IconAnchor.MiddleCenter).SetPresetScale(IconPresetScaleType.GAMEPLAY_ATTACK_HINT).transform;
			tmpV3 = GUILib.cameraPosToGUICameraPos(monsterFaceT.position);
			attackHintT.position = new Vector3(tmpV3.x, -GUILibObject.height * HPBarY + 0.4f, GUILib.getLayerZPos(GUIDepthLayer.monsterFace) - 1);
			attackHintT.parent = monsterFaceT;
			attackHintGO = attackHintT.gameObject;
			attackHintGO.AddComponent<Animate_Transform>().Init(new Vector3[] {attackHintT.position, new Vector3(attackHintT.position.x, -GUILibObject.height * HPBarY + 0.1f, attackHintT.position.z)}, 0.7f, CurveMode.pulse, -1, AniEndAction.disableGO, null);
		}
	}
	
	public void UnDisplayAttackHint() {
		Destroy(attackHintGO);
	}
	
	/// <summary>
	/// Linear search of Labyrinth.BattleZoneEnemy. Returns -1 when this enemy is not in the list.
	/// </summary>
	public int GetID() {
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i ++) {
			if (Labyrinth.BattleZoneEnemy[i] == this) {
				return i;
			}
		}
		return -1;
	}
	
	private Transform _readyTextT;
	private Transform _turnLeftTextT;
	public GameObject shadowGO;
	public GamePlayBar newHPBar;
	public float x;
	public float y;
	public float yRelateToWidth;
	public float centerX;
	public float centerY;
	public float centerYRelateToWidth;
	public static float HPBarY;
	public float width;
	public float height;
	public float normalisedWidth;
	public float normalisedHeight;
	public float normalisedHeightRelateToWidth;
	public Vector3 guiPos;
	public Vector3 hpBarMiddlePos;
	
	/// <summary>
	/// Entries 0 to myStatusCounter - 1 are live, and slot i of the icon arrays shows entry i.
	/// </summary>
	public EnemyStatus[] myStatus = new EnemyStatus[4];
	public int myStatusCounter = 0;
	
	private Transform[] myStatusIconT = new Transform[4];
	private GameObject[] myStatusIconGO = new GameObject[4];
	private Icon[] myStatusIconKIcon = new Icon[4];
	private Vector3[] myStatusIconOriPos = new Vector3[4];
	private JText[] myStatusTurnLeftText;
	
	/// <summary>
	/// Each live status ticks once. A true result removes it and shifts later entries down, while
	/// nextIndex records which slot each entry came from. Example: A, B, C with B finishing gives
	/// nextIndex {0,2,2,3} and a counter of 2. The icon in slot 1 then jumps to slot 2's position
	/// and slides up to slot 1.
	/// </summary>
	public void UpdateStatusDuringEndRound() {
		if (isDead == false) {
			int[] nextIndex = new int[] {0, 1, 2, 3};
			for (int i = 0; i < myStatusCounter; i ++) {
				if (myStatus[i].FunctionCalledEachEndRound(this) == true) {
							for (int j = i; j < myStatusCounter - 1; j ++) {
								myStatus[j] = myStatus[j + 1];
								myStatusIconKIcon[j].SetIcon(myStatusIconKIcon[j + 1].iconIndex);
								nextIndex[j] = nextIndex[j + 1];
								if (myStatusTurnLeftText != null) {
									myStatusTurnLeftText[j].text = myStatusTurnLeftText[j + 1].text;
								}
							}
					myStatusIconGO[myStatusCounter - 1].SetActive(false);
							myStatusCounter --;
							// Checks the same index again, because a shifted entry now sits there.
							i --;
				}
				else {
					if (myStatusTurnLeftText != null) {
						myStatusTurnLeftText[i].text = myStatus[i].turnLeftDisplay;
					}
				}
			}
			for (int i = 0; i < myStatusCounter; i ++) {
					if (nextIndex[i] != i) {
						myStatusIconT[i].position = myStatusIconOriPos[nextIndex[i]];
						myStatusIconGO[i].AddComponent<Animate_TransformTarget>().Init(new Vector3(0, 10, 0), myStatusIconOriPos[i], -1, AniEndAction.disableGO, null);
					}
				}
		}
	}
	
	/// <summary>
	/// The new status is activated first. Any existing status that cannot coexist with it is
	/// deactivated and removed. The new one then goes into the next free slot, or, when all four
	/// are full, slot 0 is deactivated, the rest shift down and it lands in slot 3. Activate2 runs
	/// after it is stored.
	/// </summary>
	public void AddStatus(EnemyStatus status) {
		status.Activate(this);
		for (int i = 0; i < myStatusCounter; i ++) {
			if (Status.CheckCanCoexist(myStatus[i], status) == false) {
				myStatus[i].DeActivate();
				for (int j = i; j < myStatusCounter - 1; j ++) {
					myStatusIconKIcon[j].SetIcon(myStatusIconKIcon[j + 1].iconIndex);
					myStatus[j] = myStatus[j + 1];
					if (myStatusTurnLeftText != null) {
						myStatusTurnLeftText[j].text = myStatus[j + 1].turnLeftDisplay;
					}
				}
				--myStatusCounter;
				i --;
			}
		}
		if (myStatusCounter < 4) {
			myStatus[myStatusCounter] = status;
			myStatusIconGO[myStatusCounter].SetActive(true);
			if (myStatusTurnLeftText != null) {
				myStatusTurnLeftText[myStatusCounter].text = status.turnLeftDisplay;
			}
			myStatusIconKIcon[myStatusCounter].SetIcon(status.iconIndex);
			
			new AnimateScaleOnce_Spring().Init(myStatusIconT[myStatusCounter], 10, 10, 1, 0.5f, AniEndAction.doNothing, AniLib.OneScale);
			++myStatusCounter;
		}
		else {
			myStatus[0].DeActivate();
			for (int i = 0; i < 3; ++i) {
				myStatusIconKIcon[i].SetIcon(myStatusIconKIcon[i + 1].iconIndex);
				if (myStatusTurnLeftText != null) {
					myStatusTurnLeftText[i].text = myStatusTurnLeftText[i + 1].text;
				}
				myStatus[i] = myStatus[i + 1];
			}
			myStatusIconKIcon[3].SetIcon(status.iconIndex);
			myStatus[3] = status;
			if (myStatusTurnLeftText != null) {
				myStatusTurnLeftText[3].text = status.turnLeftDisplay;
			}
			new AnimateScaleOnce_Spring().Init(myStatusIconT[3], 10, 10, 1, 0.5f, AniEndAction.doNothing, AniLib.OneScale);
		}
		status.Activate2(this);
	}
	
	/// <summary>
	/// Adds the status 0.2 s later.
	/// </summary>
	public IEnumerator DelayAddStatus(EnemyStatus status) {
		yield return new WaitForSeconds(0.2f);
		AddStatus(status);
	}
	
	/// <summary>
	/// Ends every status but leaves their icons visible. DeActivateAllStatusWithIcon also hides
	/// them.
	/// </summary>
	public void DeActivateAllStatus() {
		for (int i = 0; i < myStatusCounter; i ++) {
			myStatus[i].DeActivate();
		}
		myStatusCounter = 0;
	}
	
	public void DeActivateAllStatusWithIcon() {
		for (int i = 0; i < myStatusCounter; i ++) {
			myStatusIconGO[i].SetActive(false);
			myStatus[i].DeActivate();
		}
		myStatusCounter = 0;
	}
	
	public bool HaveStatus(int id) {
		for (int i = 0; i < myStatusCounter; i ++) {
			if (myStatus[i].id == id) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first live status with that id, or null if there is none.
	/// </summary>
	public EnemyStatus GetStatus(int id) {
		for (int i = 0; i < myStatusCounter; i ++) {
			if (myStatus[i].id == id) {
				return myStatus[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Adds at most one ready round per round, because UpdateRound resets the guard.
	/// </summary>
	public void AddRoundNonRepeat(bool updateDisplay) {
		if (notUpdatedRoundThisRound) {
			notUpdatedRoundThisRound = false;
			mData.mReadyRound ++;
			if (updateDisplay) {
				UpdateRoundDisplay();
			}
		}
	}
	
	/// <summary>
	/// Refreshes the turn-left text of every live status with that id, which needs FirstInit to
	/// have created the texts.
	/// </summary>
	public void ResetStatusRoundNum(int id) {
		for (int i = 0; i < myStatusCounter; i ++) {
			if (myStatus[i].id == id) {
				myStatusTurnLeftText[i].text = myStatus[i].turnLeftDisplay;
			}
		}
	}
}

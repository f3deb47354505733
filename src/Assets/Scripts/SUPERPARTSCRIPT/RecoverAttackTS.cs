/*
 * A party skill that turns overhealing into damage. When a player HP change would push HP past
 * max, it sends a ball from each enemy with predicted HP above zero to the HP heart. When the ball
 * lands, PlayEffect hits that enemy with the excess times the adjusted multiplier. Round-end
 * counters rise while a ball flies and drop on landing, and outside puzzle rounds GUI buttons are
 * disabled and later re-enabled. Enable and Disable gate the effect without removing the hook.
 */
using UnityEngine;

public class RecoverAttackTS : PartySkill
{
	private float _multiplier;

	public float _adjustedMultiplier;

	public bool _considerOtherSkill;

	private bool isEnabled;

	private float lastInitTime;

	public RecoverAttackTS(float multiplier, bool considerOtherSkill)
	{
		this._multiplier = multiplier;
		this._considerOtherSkill = considerOtherSkill;
	}

	public void Disable()
	{
		this.isEnabled = false;
	}

	public void Enable()
	{
		this.isEnabled = true;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.isEnabled = true;
		this.id = id;
		// num scales the damage, so a multiplier of 1 with num 4 gives four times the excess.
		this._adjustedMultiplier = this._multiplier * (float)num;
		SkillInstance.getAlterPlayerHPEvent += new VoidDelegateF(this.GetAlterPlayerHPFunc);
	}

	public override void DeActivate()
	{
		SkillInstance.getAlterPlayerHPEvent -= new VoidDelegateF(this.GetAlterPlayerHPFunc);
	}

	private void GetAlterPlayerHPFunc(float magnitude)
	{
		if (!this.isEnabled)
		{
			return;
		}
		// The 0.99 margin ignores overshoots below one point. At 950 of 1000 HP, a change of 80
		// gives an excess of 30.
		if (magnitude + PlayerData.mCurrentHP > PlayerData.mMaxHP + 0.99f)
		{
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			{
				if (Labyrinth.BattleZoneEnemy[i].predictHP > 0f)
				{
					// This limits the hit effect at the HP bar to one every 0.25 seconds when
					// several enemies are hit together.
					if (Time.time - this.lastInitTime > 0.25f)
					{
						UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(BriviriaParticleBank.instance.HitEffectForPlayer, new Vector3(0.2f, Labyrinth.oHPBarPos.y, -3.7f), Quaternion.identity) as GameObject, 0.605f);
						this.lastInitTime = Time.time;
					}
					MagicBall component = (UnityEngine.Object.Instantiate(BriviriaParticleBank.instance.demoBallEffect[6], Labyrinth.newHPBar.heartIconT.position, Quaternion.identity) as GameObject).GetComponent<MagicBall>();
					component.InitForUnDeadBoss(GUILib.cameraPosToGUICameraPos(Labyrinth.BattleZoneEnemy[i].monsterFaceT.position), Labyrinth.newHPBar.heartIconT.position, 0.35f, true, 1);
					if (Puzzle.duringPlayerRound)
					{
						Labyrinth.blockEndPlayerRoundCounter++;
					}
					if (Puzzle.duringPuzzleRound)
					{
						Labyrinth.blockEndWholeRoundCounter++;
					}
					else
					{
						GUILibObject.DisableGUIButton();
					}
					component.theFunction = new VoidDelegateObj(this.PlayEffect);
					// The excess is worked out from current HP at this call and carried to
					// PlayEffect through the ball.
					component.theValuePassedToEndFunction = new RecoverAttackTS.AttackObj((magnitude + PlayerData.mCurrentHP - PlayerData.mMaxHP) * this._adjustedMultiplier, Labyrinth.BattleZoneEnemy[i]);
				}
			}
		}
	}

	public void PlayEffect(object j)
	{
		RecoverAttackTS.AttackObj attackObj = (RecoverAttackTS.AttackObj)j;
		EnemyInstance enemyInstance = attackObj.enemyInstance;
		// With _considerOtherSkill set, the value goes through Hurt and the returned damage feeds
		// the prediction. Otherwise Hurt2 applies the raw value.
		if (this._considerOtherSkill)
		{
			float magnitude_in = attackObj.attackValue;
			float damage = enemyInstance.Hurt(magnitude_in, 0, null, true, null, true, true, true, true, 8);
			Labyrinth.DoSingleAttackPredit(damage, enemyInstance);
		}
		else
		{
			float attackValue = attackObj.attackValue;
			enemyInstance.Hurt2(attackValue, attackValue, 0, BriviriaParticleBank.instance.physicEffect_go, true, null, 8);
			Labyrinth.DoSingleAttackPredit(attackValue, enemyInstance);
		}
		AudioController.sfx.Play(Sound1.instance.middleAttackEffect[1]);
		if (Puzzle.duringPlayerRound)
		{
			Labyrinth.blockEndPlayerRoundCounter--;
		}
		if (Puzzle.duringPuzzleRound)
		{
			Labyrinth.blockEndWholeRoundCounter--;
		}
		else if (enemyInstance.mData.mCurrentHP > 0f || Labyrinth.BattleZoneEnemy.Count > 1 || (Labyrinth.BattleZoneEnemy.Count == 1 && Labyrinth.BattleZoneEnemy[0] != enemyInstance))
		{
			GUILibObject.EnableGUIButton();
		}
	}

	public class AttackObj
	{
		public float attackValue;

		public EnemyInstance enemyInstance;

		public AttackObj(float attackValue, EnemyInstance enemyInstance)
		{
			this.attackValue = attackValue;
			this.enemyInstance = enemyInstance;
		}
	}
}

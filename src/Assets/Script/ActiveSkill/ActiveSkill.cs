// Base of the monsters' active skills. Each is made from its normal-skill id through initActiveSkill (the
// ids of the status skills are their status ids). The member's cool-down is kept by PlayerMonsterData; the
// skill says whether it can be used now, does its work, and saves the state it keeps between uses.
public abstract class ActiveSkill
{
	public int activeSkillType;
	public bool isAttackSkill;

	public static ActiveSkillDelegate[] initActiveSkill;

	static ActiveSkill()
	{
		InitActiveSkill();
	}

	public abstract void Activate(PlayerMonsterInstance playerMonsterInstance);

	public virtual bool CheckCanUse()
	{
		return true;
	}

	// The number a skill puts into its gameplay description (NORMAL_GAMEPLAY_<id>); -1: the plain description.
	public virtual int GetOverrideDescNum()
	{
		return -1;
	}

	// A skill with no state between uses saves nothing.
	public virtual void Save(int[] saveArray, ref int saveArrayCounter)
	{
	}

	public virtual void Load(int[] saveArray, ref int saveArrayCounter)
	{
	}

	public static void InitActiveSkill()
	{
		initActiveSkill = new ActiveSkillDelegate[]
		{
			() => new EmptyActiveSkill(),
			() => new Change3ElementToLv2_AS(Element.WATER),
			() => new Change3ElementToLv2_AS(Element.FIRE),
			() => new Change3ElementToLv2_AS(Element.GRASS),
			() => new Change3ElementToLv2_AS(Element.LIGHT),
			() => new Change3ElementToLv2_AS(Element.DARK), //5
			() => new RandomElement(),
			() => new RandomElementWithAddedChance(200, Element.HEART),
			() => new InstantKill(0.2f),
			() => new GodFinger(5f),
			() => new ChangePuzzleGem2AS(Element.HEART, Element.DARK, Element.WATER, 6, new SO_ChanceToResetCDImmediately(0.3f)), //10
			() => new ReducePlayerDamageTaken(3, 0.5f, 11),
			() => new HealEachTurn(3, 1f, 12),
			() => new PoisonActiveSkill(99, 1f, 13),
			() => new ReduceEnemyDefenceActiveSkill(3, 0.5f, 14),
			() => new ZeroRecoverAddAttackOnOffAS(2f), //15
			() => new DropHeartToDropOtherOnOffAS(Element.FIRE),
			() => new IncreaseEnemyAndSelfAttackAS(1.5f, 1.5f),
			() => new AugmentComboEffectAS(0.5f, 5),
			() => new ModifyDefenceAttackRecoverAS(0.5f, 0.5f, 1.5f),
			() => new CombineDragonDamage_OnOff(0.5f), //20
			() => new DragonAttackUpAndReduceDamage(1, 2, 0.5f, RaceType.Dragon, false, 1f, true, Element.FIRE, 21),
			() => new UseHptoAttack(3, 1f, 0.5f, true, 22),
			() => new SaverPower(1, 2f, 23),
			() => new CombineDragonDamage_AS(1, 24),
			() => new ChangeAttackDefence_AS(1.5f, 1.5f, 3, 25), //25
			() => new AccumulateAttackToNextRoundAS(3, 26),
			() => new ReduceDragonDamage_AS(0.1f, new int[] { RaceType.Dragon }, 3, 27),
			() => new heartEmblemAS(2f, 28),
			() => new heartEmblemV2AS(2f, 29),
			() => new MonstersIntegrationAS(0x103, 30), //30
			() => new MonstersIntegration2AS(1, 31),
			() => new NewPlayerStatusAS(32, IconIndex.NONE, new SkillCondition(), new SO_ChanceToResetCDImmediately(0.3f), 3, 32),
			() => new FixedAreaDamageSkill(1, 1000f)
		};
	}
}

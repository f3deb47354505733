// Base of the leader (passive) skills. Labyrinth makes the leader's and the helper's from their leader-skill
// ids through initPassiveSkill and activates them at the start of the battle, the higher priority first.
public abstract class PassiveSkill2
{
	public int activatePSPriority;

	public abstract void Activate(PlayerMonsterInstance caster);

	public abstract void DeActivate(PlayerMonsterInstance caster);

	// Puts back the state a skill shares between its copies, once its copies are off.
	public virtual void ReInit()
	{
	}

	// Takes the leader's and the helper's skills off (an enemy that disables leader skills), and back on.
	public static void DeactivatePassiveSkill()
	{
		if (Labyrinth.leaderPassiveSkill != null) Labyrinth.leaderPassiveSkill.DeActivate(Labyrinth.playerLeader);
		if (Labyrinth.helperPassiveSkill != null) Labyrinth.helperPassiveSkill.DeActivate(Labyrinth.playerHelper);
	}

	public static void ReActivatePassiveSkill()
	{
		PassiveSkill2 leader = Labyrinth.leaderPassiveSkill, helper = Labyrinth.helperPassiveSkill;
		bool leaderFirst = leader != null && (helper == null || leader.activatePSPriority > helper.activatePSPriority);
		if (leaderFirst) leader.Activate(Labyrinth.playerLeader);
		if (helper != null) helper.Activate(Labyrinth.playerHelper);
		if (leader != null && !leaderFirst) leader.Activate(Labyrinth.playerLeader);
	}

	public static PassiveSkillDelegate[] initPassiveSkill = new PassiveSkillDelegate[]
	{
		() => new EmptyPassiveSkill(),
		() => new AddSpecificElementDamage(Element.WATER, 2f),
		() => new AddSpecificElementDamage(Element.FIRE, 2f),
		() => new AddSpecificElementDamage(Element.GRASS, 2f),
		() => new AddSpecificElementDamage(Element.LIGHT, 2f),
		() => new AddSpecificElementDamage(Element.DARK, 2f), //5
		() => new ReduceSpecificElementDamage(Element.FIRE, 0.5f),
		() => new IncreaseSpecificRaceDamage(RaceType.Dragon, 2f),
		() => new AugmentOppositeElementDamage(Element.WATER, 2f),
		() => new IncreaseDamageBasedOnHPAndElement(2f, 1.5f),
		() => new IncreaseAttackAccordingToHP(0.3f, 2.5f), //10
		() => new DecreaseDamageAccordingToHP(),
		() => new DecreaseDamageAccordingToHPV2(0.6f),
		() => new AugmentDamageWhenSingleEnemy(),
		() => new AugmentComboEffect(0.25f),
		() => new ElementAlsoActAsHeart(Element.GRASS), //15
		() => new HealEveryTurn(1f),
		() => new RecoverWhenAttacked(0.2f),
		() => new RetributeOne(Element.FIRE, 2f),
		() => new RetributeAll(Element.DARK, 1f),
		() => new RetributeOpposite(2f) //20
	};
}

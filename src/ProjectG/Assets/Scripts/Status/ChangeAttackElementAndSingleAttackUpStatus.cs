// Player status: the team's normal attacks strike with the given element, and those aimed at a single enemy
// deal the given multiple of damage.
public class ChangeAttackElementAndSingleAttackUpStatus : PlayerStatus
{
	int _element;
	float _singleAttackMultiplier;

	public ChangeAttackElementAndSingleAttackUpStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_element = saveArray[saveArrayCounter++];
		// Stored in hundredths: 250 becomes a 2.5 times multiplier.
		_singleAttackMultiplier = saveArray[saveArrayCounter++] / 100f;
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON148;
		grouping = 63;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
	}

	void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		// Hits with no attacker, or that are not attack type 4, pass through untouched.
		if (attacker == null || !AttackType.IsAttackType(4, attackType))
		{
			return;
		}
		// When an earlier handler already set ignoreElement, the element effect is left as it is.
		// Otherwise the status's element is applied against the enemy's, and the flag is set so
		// the element is not counted again.
		if (!ignoreElement)
		{
			ignoreElement = true;
			damage = Element.CountElementEffectDamage(damage, _element, enemyInstance.mData.mElement);
		}
		// The multiplier is skipped while Labyrinth.fullCharge is set for the attacker's element;
		// otherwise 1000 damage with a 2.5 multiplier becomes 2500.
		if (!Labyrinth.fullCharge[attacker.mData.mElement])
		{
			damage *= _singleAttackMultiplier;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 33;
		saveArray[saveArrayCounter++] = _element;
		saveArray[saveArrayCounter++] = (int)(_singleAttackMultiplier * 100);
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}

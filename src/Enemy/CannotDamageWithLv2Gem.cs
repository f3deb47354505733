// Boss shield: no damage in a round where enhanced runestones of the attacking element (of any element if anyElement) were dissolved.
public class CannotDamageWithLv2Gem : DamageShieldEA
{
	bool _anyElement;

	public CannotDamageWithLv2Gem(bool anyElement) : base(IconIndex.ICON116)
	{
		_anyElement = anyElement;
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		if (!_anyElement)
		{
			return Puzzle.haveErasedLv2EachRound[element] ? 0 : 1;
		}
		for (int i = 1; i < 7; i++)
		{
			if (Puzzle.haveErasedLv2EachRound[i])
			{
				return 0;
			}
		}
		return 1;
	}
}

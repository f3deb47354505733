// Boss shield: a hit of the element that beats the enemy's element breaks it, and then every attack hurts;
// if reform, the shield comes back at the end of each round.
public class CanDamageWithOppositeElementOnlyV2 : DamageShieldEA
{
	bool _reform;
	bool broken;

	public CanDamageWithOppositeElementOnlyV2(bool reform) : base(IconIndex.ICON086)
	{
		_reform = reform;
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		if (Element.IsBetterThan(element, enemyInstance.mData.mElement))
		{
			broken = true;
		}
		return broken ? 1 : 0;
	}

	protected override void EndRound()
	{
		if (_reform)
		{
			broken = false;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = broken ? 1 : 0;
	}

	public override void Load(int[] saveArray)
	{
		broken = saveArray != null && saveArray[0] == 1;
	}
}

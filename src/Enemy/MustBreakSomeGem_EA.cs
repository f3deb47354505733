// Boss shield: the enemy can only be hurt in a round where at least the given number of groups of its own element were dissolved.
public class MustBreakSomeGem_EA : DamageShieldEA
{
	int _numOfGroup;

	public MustBreakSomeGem_EA(int numOfGroup) : base(IconIndex.ICON124)
	{
		_numOfGroup = numOfGroup;
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return groupsEaten[_enemyInstance.mData.mElement] >= _numOfGroup ? 1 : 0;
	}
}

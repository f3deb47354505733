// Boss shield: the enemy can only be hurt in a round where runestones of every listed element were dissolved.
public class EatSomeElementGemCanAttack : DamageShieldEA
{
	int[] _elements;

	public EatSomeElementGemCanAttack(int[] elements) : base(IconIndex.ICON111)
	{
		_elements = elements;
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		for (int i = 0; i < _elements.Length; i++)
		{
			if (!Puzzle.haveErasedEachRound[_elements[i]])
			{
				return 0;
			}
		}
		return 1;
	}
}

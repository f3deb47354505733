// Boss shield: the enemy is only hurt in a round with exactly the given number of combos (or more, or fewer).
public class FixedComboSimple : DamageShieldEA
{
	int _combo;
	bool _orMore;
	bool _orLess;

	public FixedComboSimple(int combo, bool orMore, bool orLess) : base(IconIndex.ICON092)
	{
		_combo = combo;
		_orMore = orMore;
		_orLess = orLess;
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		int combo = Puzzle.comboTextDisplayNum;
		return combo == _combo || (_orMore && combo > _combo) || (_orLess && combo > 0 && combo < _combo) ? 1 : 0;
	}
}

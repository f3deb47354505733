// Boss shield: the enemy asks for a number of combos between min and max; the damage it takes is scaled by
// the factor for the round's combos (2 less .. 2 more than asked). The number is drawn again each round if
// changeEachRound, otherwise after a round that met it. V2 walks through min..max instead of drawing;
// the A kinds shield every enemy of the wave.
public class DamageWithFixedCombo : DamageShieldEA
{
	int _minCombo;
	int _maxCombo;
	float[] _factor;
	bool _changeEachRound;
	protected bool inOrder;
	int askedCombo;

	public DamageWithFixedCombo(int minCombo, int maxCombo, float less2, float less1, float exact, float more1, float more2, bool changeEachRound) : base(IconIndex.ICON092)
	{
		_minCombo = minCombo;
		_maxCombo = maxCombo;
		_factor = new float[] {less2, less1, exact, more1, more2};
		_changeEachRound = changeEachRound;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		base.Activate(enemyInstance);
		askedCombo = inOrder ? _minCombo : RandLib.Range(_minCombo, _maxCombo + 1, 1);
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		int index = Puzzle.comboTextDisplayNum - askedCombo + 2;
		return index >= 0 && index < 5 ? _factor[index] : 0;
	}

	protected override void EndRound()
	{
		if (_changeEachRound || Puzzle.comboTextDisplayNum == askedCombo)
		{
			askedCombo = inOrder ? (askedCombo >= _maxCombo ? _minCombo : askedCombo + 1) : RandLib.Range(_minCombo, _maxCombo + 1, 1);
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = askedCombo;
	}

	public override void Load(int[] saveArray)
	{
		if (saveArray != null)
		{
			askedCombo = saveArray[0];
		}
	}
}

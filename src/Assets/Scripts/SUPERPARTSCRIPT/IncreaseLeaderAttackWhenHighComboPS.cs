/// <summary>
/// A party skill that hooks enemy damage. During a puzzle round, once the shown combo count reaches
/// a threshold, it multiplies damage from any non-null attacker.
/// </summary>
public class IncreaseLeaderAttackWhenHighComboPS : PartySkill
{
	private int _comboNum;

	private float _damagePercent;

	public IncreaseLeaderAttackWhenHighComboPS(int comboNum, float damagePercent)
	{
		this._comboNum = comboNum;
		this._damagePercent = damagePercent;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		SkillInstance.alterToEnemyDamageEvent += new VoidDelegateRefFloatS(this.AlterToEnemyDamageFunc);
	}

	public override void DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= new VoidDelegateRefFloatS(this.AlterToEnemyDamageFunc);
	}

	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, int attackType = -1)
	{
		// With a threshold of 8 and a factor of 2, any hit at combo 8 or more is doubled, and null
		// attackers are left unchanged.
		if (attacker != null && Puzzle.duringPuzzleRound && Puzzle.comboTextDisplayNum >= this._comboNum)
		{
			damage *= this._damagePercent;
		}
	}
}

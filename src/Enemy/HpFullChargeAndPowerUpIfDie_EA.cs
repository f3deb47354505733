// When the enemy dies, the other enemies of the wave recover all their HP, multiply their attack by the given
// power and get ready to attack in the given number of rounds.
public class HpFullChargeAndPowerUpIfDie_EA : EnemyAttribute
{
	EnemyInstance _enemyInstance;
	float _powerUp;
	int _readyRound;

	public HpFullChargeAndPowerUpIfDie_EA(float powerUp, int readyRound)
	{
		_powerUp = powerUp;
		_readyRound = readyRound;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON115);
		_enemyInstance.dieEvent += Die;
	}

	void Die()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			EnemyInstance other = Labyrinth.BattleZoneEnemy[i];
			if (other != _enemyInstance && !other.isDead && !other.waitingToDie && !other.hided)
			{
				other.Heal(other.mData.mMaxHP);
				other.mData.mAttack *= _powerUp;
				other.mData.mReadyRound = _readyRound;
				other.UpdateRoundDisplay();
				other.Flash();
			}
		}
		Labyrinth.CalculateDisplayKiller();
	}
}

using System.Collections.Generic;

// Enemies with this attribute must be killed in the same round: one that falls while another of them still
// stands only feigns death, and rises again with full HP at the end of the round.
public class MustKillTogether : EnemyAttribute
{
	static List<MustKillTogether> group = new List<MustKillTogether>();
	EnemyInstance _enemyInstance;

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON089);
		enemyInstance.cannotDie = true;
		group.Add(this);
		SkillInstance.endWholeRoundEvent += EndWholeRound;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		_enemyInstance.cannotDie = false;
		group.Remove(this);
		SkillInstance.endWholeRoundEvent -= EndWholeRound;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	void EndWholeRound()
	{
		if (group.Count == 0 || group[0] != this)
		{
			return;
		}
		bool allDown = true;
		bool anyDown = false;
		for (int i = 0; i < group.Count; i++)
		{
			if (group[i]._enemyInstance.hided)
			{
				anyDown = true;
			}
			else
			{
				allDown = false;
			}
		}
		if (allDown)
		{
			MustKillTogether[] members = group.ToArray();
			for (int i = 0; i < members.Length; i++)
			{
				members[i].DeActivate();
				members[i]._enemyInstance.isDead = false;
				members[i]._enemyInstance.Die();
			}
		}
		else if (anyDown)
		{
			for (int i = 0; i < group.Count; i++)
			{
				if (group[i]._enemyInstance.hided)
				{
					group[i]._enemyInstance.RebirthFromTmpDie();
				}
			}
		}
	}
}

/// <summary>
/// Active skill that plays a sound and starts a coroutine that, after 0.5 seconds, gives each
/// eligible enemy its own PoisonStatus with the poison particle effect.
/// </summary>
public class PoisonActiveSkill : EnemyStatusActiveSkill {
	float damagePercent;
	
	public PoisonActiveSkill(int totalRound, float damagePercent, int id) {
		_numOfTurn = totalRound;
		_id = id;
		_grouping = 8;
		this.damagePercent = damagePercent;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster) {
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		
		ActiveSkillControl.instance.StartCoroutine(EnemyStatus.AddToAll(0.5f, new PoisonStatus(playerMonster, damagePercent, _numOfTurn, _id), BriviriaParticleBank.instance.posisoneffect));
	}
}

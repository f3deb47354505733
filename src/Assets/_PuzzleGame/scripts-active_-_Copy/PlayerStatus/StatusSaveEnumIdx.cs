// The save codes of statuses: the index of each one's loader in Status.restoreStatus, saved first.
public static class StatusSaveEnumIdx
{
	public const int MaxAttackForRacePlayerStatus = 32;
	public const int AccumulateAttackToNextRoundASStatusIdx = 34;
	public const int heartEmblemASStatusIdx = 35;
	public const int ReduceDragonDamage_PlayerStatusIdx = 41;
	public const int ChangeAttackDefencePlayerStatusIdx = 42;
	public const int CombineDragonDamage_PlayerStatusIdx = 43;
	public const int heartEmblemV2ASStatusIdx = 46;
}

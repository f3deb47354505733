// The race numbers of PlayerMonsterData.race (the values of Monster.RacialType).
public static class RaceType
{
	public const int Dragon = (int)Monster.RacialType.DRAGON;
}

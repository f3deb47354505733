// DamageWithFixedComboV2 that shields every enemy of the wave while this one lives.
public class DamageWithFixedComboV2A : DamageWithFixedComboV2
{
	public DamageWithFixedComboV2A(int minCombo, int maxCombo, float less2, float less1, float exact, float more1, float more2, bool changeEachRound)
		: base(minCombo, maxCombo, less2, less1, exact, more1, more2, changeEachRound)
	{
		coverAll = true;
	}
}

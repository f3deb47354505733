// DamageWithFixedCombo whose asked number of combos goes up one by one from min to max and starts again.
public class DamageWithFixedComboV2 : DamageWithFixedCombo
{
	public DamageWithFixedComboV2(int minCombo, int maxCombo, float less2, float less1, float exact, float more1, float more2, bool changeEachRound)
		: base(minCombo, maxCombo, less2, less1, exact, more1, more2, changeEachRound)
	{
		inOrder = true;
	}
}

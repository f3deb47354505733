/*
 * Checks the element rules through Element's static helpers. A base damage of 100 becomes 150
 * against the element it beats, 50 against the one that beats it, and stays 100 otherwise. For
 * each element from WATER to DARK, its better and worse elements agree with IsBetterThan,
 * IsWorseThan and IsOpposite.
 */
using Xunit;

public class ElementTests
{
	[Fact]
	public void AdvantageRaisesDamageByHalfAndDisadvantageHalvesIt()
	{
		Assert.Equal(150f, Element.CountElementEffectDamage(100f, Element.FIRE, Element.GRASS));
		Assert.Equal(150f, Element.CountElementEffectDamage(100f, Element.GRASS, Element.WATER));
		Assert.Equal(150f, Element.CountElementEffectDamage(100f, Element.WATER, Element.FIRE));
		Assert.Equal(50f, Element.CountElementEffectDamage(100f, Element.FIRE, Element.WATER));
		// light and dark beat each other
		Assert.Equal(150f, Element.CountElementEffectDamage(100f, Element.LIGHT, Element.DARK));
		Assert.Equal(150f, Element.CountElementEffectDamage(100f, Element.DARK, Element.LIGHT));
		Assert.Equal(100f, Element.CountElementEffectDamage(100f, Element.FIRE, Element.LIGHT));
		Assert.Equal(100f, Element.CountElementEffectDamage(100f, Element.HEART, Element.FIRE));
	}

	[Fact]
	public void BetterAndWorseElementsFollowTheCycle()
	{
		// The loop treats WATER through DARK as one unbroken run of ints, so the constants must
		// stay consecutive.
		for (int e = Element.WATER; e <= Element.DARK; e++)
		{
			Assert.True(Element.IsBetterThan(Element.GetBetterElement(e), e));
			Assert.True(Element.IsWorseThan(Element.GetWorseElement(e), e));
			Assert.True(Element.IsOpposite(e, Element.GetWorseElement(e)));
		}
		Assert.False(Element.IsOpposite(Element.NONE, Element.WATER));
		Assert.Equal(Element.HEART, Element.GetBetterElement(Element.HEART));
		Assert.Equal(Element.NONE, Element.GetWorseElement(Element.NONE));
	}
}

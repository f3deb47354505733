// A diamond pack of the shop, built from the server's GameJSON.PurchaseOption.
public class PurchaseOption
{
	public string title;

	public int diamonds;

	public string formattedPrice;

	public PurchaseOption(GameJSON.PurchaseOption option)
	{
		title = option.title;
		diamonds = option.diamonds;
		formattedPrice = option.diamonds > 0 ? option.currencySymbol + option.price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
	}
}

/// <summary>
/// Charges Cost through the base purchase, then adds Multiplier to the saved multiplier and saves
/// again.
/// </summary>
public class MultiplierShopItem : ShopItem
{
	public int Multiplier;

	public override string Name
	{
		get
		{
			return "Multiplier" + Multiplier;
		}
	}

	public override void Buy(bool gui = false)
	{
		base.Buy(gui);

		SaveManager.Current.Multiplier += Multiplier;
		SaveManager.Save();
	}
}

/// <summary>
/// Premium-currency resource whose amount mirrors DozerDollarManager's balance; setting, changing,
/// loading and saving through it do nothing.
/// </summary>
public class PlayerResourcePremiumCurrency : PlayerResource
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.PremiumCurrency; }
	}
	
	public override int Amount
	{
		get { return DozerDollarManager.Instance.PlayerDozerDollars; }
		protected set {}
	}

	public override void change_amount(int delta)
	{
	}
	
	protected override void load()
	{
	}
	
	protected override void save()
	{
	}
}

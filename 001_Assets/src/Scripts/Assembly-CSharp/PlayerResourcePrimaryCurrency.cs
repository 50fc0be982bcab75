/// <summary>
/// Primary-currency resource whose amount mirrors CoinManager's player coins; setting, changing,
/// loading and saving through it do nothing.
/// </summary>
public class PlayerResourcePrimaryCurrency : PlayerResource
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.PrimaryCurrency; }
	}
	
	public override int Amount
	{
		get { return CoinManager.Instance.PlayerCoins; }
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

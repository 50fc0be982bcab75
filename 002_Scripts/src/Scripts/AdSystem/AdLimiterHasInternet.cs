//Serves only while the device is online: {"HasInternet": {}}.
public class AdLimiterHasInternet : AdLimiter
{
	public override bool can_show()
	{
		return NetworkStateManager.isConnected;
	}
}

/// <summary> Shared UI timing constants. </summary>
public static class Constants
{
	/// <summary> Seconds a short status message stays up (as the other "Internet Connection Required" messages). </summary>
	public const float STATUS_MESSAGE_SHORT_TIME = 3.0f;
}

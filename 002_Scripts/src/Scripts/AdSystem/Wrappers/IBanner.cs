//A banner ad network wrapper, as the AdSystem drives it.
public interface IBanner
{
	//Starts the banner cycle at the position; false when this network cannot serve a banner now
	bool enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in);
	void disable();
	void show();
	void hide();
	void next();
}

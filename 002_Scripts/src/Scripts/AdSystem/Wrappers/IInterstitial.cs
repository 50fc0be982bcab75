//An interstitial ad network wrapper, as the AdSystem drives it.
public interface IInterstitial
{
	void show(string placement_alias, string placement_id);
	void cache(string placement_alias, string placement_id);
	bool has_cached(string placement_id);
	void on_pause();
	void on_unpause();
	void on_quit();
}

/*
 * Provides a minimal adapter for banners and interstitials in which every call does nothing.
 * has_cached always reports false, so no interstitial ever appears ready, while IBanner.enable
 * always reports success. get_identity is the only member that returns meaningful data.
 */
using System.Collections;

public sealed class SampleAdapter : AdWrapperBase, IBanner, IInterstitial
{	
// IInterstitial methods start
	void IInterstitial.show(string placement_alias, string placement_id)
	{
	}
	
	void IInterstitial.cache(string placement_alias, string placement_id)
	{
	}
	
	bool IInterstitial.has_cached(string placement_id)
	{
		// Always false, so callers never treat an interstitial as ready.
		return false;
	}

	void IInterstitial.on_pause()
	{
	}
	
	void IInterstitial.on_unpause()
	{
	}
	
	void IInterstitial.on_quit()
	{		
	}
// IInterstitial methods end

// IBanner methods start
	bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
	{
		// Reports success even though no banner is created.
		return true;
	}
	
	void IBanner.disable()
	{
	}
	
	void IBanner.show()
	{
	}
	
	void IBanner.hide()
	{
	}
	
	void IBanner.next()
	{
	}
// IBanner methods end

	public override string get_identity()
	{
		return "SampleAdapter";
	}
	
	public override void initialize(string callback_handler)
	{
	}

	public override void shutdown()
	{
	}

	public override void enable_test_mode()
	{
	}
	
	public override void create_platform_banner(Hashtable value_table) { }
	
	public override void create_platform_interstitial(Hashtable value_table) { }

}

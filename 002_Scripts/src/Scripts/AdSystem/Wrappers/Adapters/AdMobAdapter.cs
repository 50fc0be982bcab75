/*
 * Adapts the AdMob bridge classes to IBanner and IInterstitial. initialize, skipped entirely in
 * the editor, sets up only the bridges whose ids are configured and records the interstitial id's
 * name in m_interstitial_default_placement. Interstitial calls build a per-placement key from that
 * name and the placement id, falling back to the default interstitial id. They pass the result
 * with alias, placement and provider name to the bridge. shutdown undoes only what initialize set
 * up.
 */
using UnityEngine;
using System.Collections;


public sealed class AdMobAdapter : AdWrapperBase, IBanner, IInterstitial
{
	bool m_banners_available = false;
	bool m_interstitials_available = false;
	bool m_initialized = false;
	
	// Banner
	[SerializeField] bool m_use_smart_banners = true;
	
	// Interstitial
	string m_interstitial_default_placement = string.Empty;
	
	void IInterstitial.show(string placement_alias, string placement_id)
	{
		string app_id = AppIDs.AdMobInterstitialId;
		// The key is name_placement: for default name N and placement id 3 the lookup is N_3, and
		// if that is not configured the default interstitial id is used. Before initialize sets
		// the name, the key is just _3.
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
		{
			app_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		}
		
		Hashtable params_in = new Hashtable();
		params_in["GC_PLACEMENT_ALIAS"] = placement_alias;
		params_in["GC_PLACEMENT_ID"] = placement_id;
		params_in["GC_PROVIDER_NAME"] = get_identity();
		params_in["GC_PROVIDER_ID"] = app_id;
		GCAdMobInterstitial.request_interstitial(params_in, false);
	}
	
	void IInterstitial.cache(string placement_alias, string placement_id)
	{
		string app_id = AppIDs.AdMobInterstitialId;
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
		{
			app_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		}
		
		Hashtable params_in = new Hashtable();
		params_in["GC_PLACEMENT_ALIAS"] = placement_alias;
		params_in["GC_PLACEMENT_ID"] = placement_id;
		params_in["GC_PROVIDER_NAME"] = get_identity();
		params_in["GC_PROVIDER_ID"] = app_id;
		GCAdMobInterstitial.request_interstitial(params_in, true);
	}
	
	bool IInterstitial.has_cached(string placement_id)
	{
		string app_id = AppIDs.AdMobInterstitialId;
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
		{
			app_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		}
		return GCAdMobInterstitial.has_cached_interstitial(app_id);
	}
	
	void IInterstitial.on_pause()
	{
	}
	
	void IInterstitial.on_unpause()
	{
		// Only unpause is forwarded; pause and quit do nothing.
		GCAdMobInterstitial.unpaused();
	}
	
	void IInterstitial.on_quit()
	{
	}
	
	bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
	{
		// Bypass the banner stuff in the editor
		if(UnityEngine.Application.isEditor)
		{
			// false tells the caller that no banner was created.
			return false;
		}
		GCAdMobBanner.create_banner(refresh_frequency_in_sec, position);
		return true;
	}
	
	void IBanner.disable()
	{
		GCAdMobBanner.destroy_banner();
	}
	
	void IBanner.show()
	{
		GCAdMobBanner.show_banner();
	}
	
	void IBanner.hide()
	{
		GCAdMobBanner.hide_banner();
	}
	
	void IBanner.next()
	{
		GCAdMobBanner.refresh_banner();
	}
	
	public override string get_identity()
	{
		return "AdMob";
	}
	
	public override void initialize(string callback_handler)
	{
		if(UnityEngine.Application.isEditor)
		{
			return;
		}
		
		// Availability depends only on whether each id is configured; an unconfigured type leaves
		// its bridge uninitialised and shutdown skips it.
		m_banners_available = AppIDs.has_string_id(ValidAppIDs.AdMobBannerID);
		m_interstitials_available = AppIDs.has_string_id(ValidAppIDs.AdMobInterstitialId);
		
		if(m_banners_available)
		{
			GCAdMobBanner.init(AppIDs.AdMobBannerID);
			GCAdMobBanner.set_callback_handler(callback_handler);
			GCAdMobBanner.use_smart_banners(m_use_smart_banners);
		}
		
		if(m_interstitials_available)
		{
			GCAdMobInterstitial.init(AppIDs.AdMobInterstitialId);
			m_interstitial_default_placement = AppIDs.get_app_id_name_by_enum(ValidAppIDs.AdMobInterstitialId);
			GCAdMobInterstitial.set_callback_handler(callback_handler);
		}
		
		m_initialized = true;
	}
	
	public override void shutdown()
	{
		// There is nothing to undo if initialize never ran or returned early in the editor.
		if(m_initialized == false || UnityEngine.Application.isEditor)
		{
			return;
		}
		
		if(m_banners_available)
		{
			(this as IBanner).disable();
		}
		if(m_interstitials_available)
		{
			GCAdMobInterstitial.stop();
			GCAdMobInterstitial.destroy();
		}
	}
	
	public override void enable_test_mode()
	{
		// Only the interstitial bridge gets test mode; banners are left unchanged.
		GCAdMobInterstitial.enable_test_mode();
	}
	
	public override void create_platform_banner(Hashtable value_table)
	{
		GCAdMobBanner.create_platform_banner(value_table);
	}

    public override void create_platform_interstitial(Hashtable value_table)
    {
		string app_id = AppIDs.AdMobInterstitialId;
		// Same id resolution as show, reading the placement id from the table; GC_PROVIDER_ID is
		// overwritten with the result.
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + value_table["GC_PLACEMENT_ID"]))
		{
			app_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + value_table["GC_PLACEMENT_ID"].ToString());
		}
		
		value_table["GC_PROVIDER_ID"] = app_id;
		GCAdMobInterstitial.create_platform_interstitial(value_table);
    }
}

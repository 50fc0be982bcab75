/*
 * Connects Facebook Audience Network interstitials to the ad system; banners and incentivized ads
 * are not handled, and their create methods are empty. The provider id is resolved from AppIDs in
 * the same way by show, cache, has_cached and create_platform_interstitial. If an entry named
 * "<default name>_<placement_id>" exists, its ID is used; otherwise the ID stored under the
 * default name is used. initialize records the default name and the callback handler. show and
 * cache do nothing until initialize has run.
 */
using System.Collections;

public sealed class FacebookANAdapter : AdWrapperBase, IInterstitial
{	
	private bool m_initialized = false;
	/// <summary>
	/// Holds the AppIDs entry name, not the ID itself, and serves as the prefix for per-placement
	/// override keys. It is set by initialize only when the interstitial ID is configured.
	/// </summary>
	private string m_interstitial_default_placement = string.Empty;
	
// IInterstitial methods start
	void IInterstitial.show(string placement_alias, string placement_id)
	{
		if (m_initialized == false) return;
		
		// Example: with default name "X" and placement_id "menu", the key "X_menu" is checked; if
		// it exists, its ID replaces the ID stored under "X".
		string provider_id = AppIDs.get_string_id(m_interstitial_default_placement);
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		
		Hashtable value_table = new Hashtable()
		{
			{ "GC_PLACEMENT_ALIAS", placement_alias },
			{ "GC_PLACEMENT_ID", placement_id },
			{ "GC_PROVIDER_NAME", get_identity() },
			{ "GC_PROVIDER_ID", provider_id }
		};
		
		// false requests a show; cache passes true to only preload.
		GCFacebookANInterstitial.request_interstitial(value_table, false);
	}
	
	void IInterstitial.cache(string placement_alias, string placement_id)
	{
		if (m_initialized == false) return;
		
		string provider_id = AppIDs.get_string_id(m_interstitial_default_placement);
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		
		Hashtable value_table = new Hashtable()
		{
			{ "GC_PLACEMENT_ALIAS", placement_alias },
			{ "GC_PLACEMENT_ID", placement_id },
			{ "GC_PROVIDER_NAME", get_identity() },
			{ "GC_PROVIDER_ID", provider_id }
		};
		
		GCFacebookANInterstitial.request_interstitial(value_table, true);
	}
	
	bool IInterstitial.has_cached(string placement_id)
	{
		string provider_id = AppIDs.get_string_id(m_interstitial_default_placement);
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		
		// Queries by the resolved provider id rather than the placement id, so the result matches
		// what cache requested.
		return GCFacebookANInterstitial.has_cached_interstitial(provider_id);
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
	
	public override string get_identity()
	{
		return "FacebookAN";
	}
	
	public override void initialize(string callback_handler)
	{
		if (AppIDs.has_string_id(ValidAppIDs.FacebookAudienceNetworkInterstitialID))
		{
			// The callback handler and default name are set only when the interstitial ID is
			// configured.
			GCFacebookANInterstitial.set_callback_handler(callback_handler);      		
			m_interstitial_default_placement = AppIDs.get_app_id_name_by_enum(ValidAppIDs.FacebookAudienceNetworkInterstitialID);
		}
		else
		{
			
		}
		
		// Set whether or not the interstitial ID was found.
		m_initialized = true;
	}

	public override void shutdown()
	{
	}

	public override void enable_test_mode()
	{
	}
	
	public override void create_platform_banner(Hashtable value_table) { }
	
	public override void create_platform_incentivized(Hashtable value_table) { }
	
	public override void create_platform_interstitial(Hashtable value_table)
	{
		string provider_id = string.Empty;
		// Applies the same override lookup as show, reading the placement from the table; the
		// chosen ID is written back into the caller's table.
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + value_table["GC_PLACEMENT_ID"]))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + value_table["GC_PLACEMENT_ID"].ToString());
		else
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement);
		value_table["GC_PROVIDER_ID"] = provider_id;
		
		GCFacebookANInterstitial.create_platform_interstitial(value_table);
	}

}

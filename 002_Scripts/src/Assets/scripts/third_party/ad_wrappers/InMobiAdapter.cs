/*
 * Connects the InMobi bridge classes for banners, interstitials and incentivized ads to the ad
 * system. initialize sets one flag per format from whether its ID is configured; the flags decide
 * which bridges are started and which are torn down in shutdown. Interstitial and incentivized
 * calls resolve a provider id the same way. Each starts from the format's configured InMobi ID and
 * switches to the ID under "<default name>_<placement_id>" when that entry exists. Banner calls
 * forward directly to GCInMobiBanner. In the editor, initialize returns early and leaves every
 * flag false.
 */
using System.Collections;

public sealed class InMobiAdapter : AdWrapperBase, IBanner, IIncentivized, IInterstitial
{	
	/// <summary>
	/// These flags are true only when the matching AppIDs ID is present; shutdown reads them to
	/// choose what to destroy.
	/// </summary>
	private bool m_banner_initialized = false;
	private bool m_interstitial_initialized = false;
	private bool m_incentivized_initialized = false;
	/// <summary>
	/// These hold the AppIDs entry names used as prefixes for per-placement keys, and stay empty
	/// until initialize finds the matching ID.
	/// </summary>
	private string m_interstitial_default_placement = string.Empty;
	private string m_incentivized_default_placement = string.Empty;

// IInterstitial methods start
	void IInterstitial.show(string placement_alias, string placement_id)
	{
		// Example: with prefix "X" and placement "shop", an entry "X_shop" replaces this fallback
		// ID.
		string provider_id = AppIDs.InMobiInterstitialID;
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);

		Hashtable value_table = new Hashtable()
		{
			{ "GC_PLACEMENT_ALIAS", placement_alias },
			{ "GC_PLACEMENT_ID", placement_id },
			{ "GC_PROVIDER_NAME", get_identity() },
			{ "GC_PROVIDER_ID", provider_id }
		};
		
		// false requests a show; cache sends true to only preload.
		GCInMobiInterstitial.request_interstitial(value_table, false);
	}
	
	void IInterstitial.cache(string placement_alias, string placement_id)
	{
		string provider_id = AppIDs.InMobiInterstitialID;
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		
		Hashtable value_table = new Hashtable()
		{
			{ "GC_PLACEMENT_ALIAS", placement_alias },
			{ "GC_PLACEMENT_ID", placement_id },
			{ "GC_PROVIDER_NAME", get_identity() },
			{ "GC_PROVIDER_ID", provider_id }
		};
		
		GCInMobiInterstitial.request_interstitial(value_table, true);
	}
	
	bool IInterstitial.has_cached(string placement_id)
	{
		string provider_id = AppIDs.InMobiInterstitialID;
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		
		// Checks by resolved provider id so the answer matches what cache requested for the same
		// placement.
		return GCInMobiInterstitial.has_cached_interstitial(provider_id);
	}

	void IInterstitial.on_pause()
	{
		
	}
	
	void IInterstitial.on_unpause()
	{
		// Only the interstitial bridge is told about resume.
		GCInMobiInterstitial.unpaused();
	}
	
	void IInterstitial.on_quit()
	{		
		
	}
// IInterstitial methods end
	
// IIncentivized methods start
	void IIncentivized.show(string placement_alias, string placement_id)
	{
		// Same resolution as the interstitial side, using the incentivized ID and prefix.
		string provider_id = AppIDs.InMobiIncentivizedID;
		if (AppIDs.has_string_id(m_incentivized_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + placement_id);
		
		Hashtable value_table = new Hashtable()
		{
			{ "GC_PLACEMENT_ALIAS", placement_alias },
			{ "GC_PLACEMENT_ID", placement_id },
			{ "GC_PROVIDER_NAME", get_identity() },
			{ "GC_PROVIDER_ID", provider_id }
		};
		
		GCInMobiIncentivized.request_incentivized(value_table, false);
	}
	
	void IIncentivized.cache(string placement_alias, string placement_id)
	{
		string provider_id = AppIDs.InMobiIncentivizedID;
		if (AppIDs.has_string_id(m_incentivized_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + placement_id);
		
		Hashtable value_table = new Hashtable()
		{
			{ "GC_PLACEMENT_ALIAS", placement_alias },
			{ "GC_PLACEMENT_ID", placement_id },
			{ "GC_PROVIDER_NAME", get_identity() },
			{ "GC_PROVIDER_ID", provider_id }
		};
		
		GCInMobiIncentivized.request_incentivized(value_table, true);
	}
	
	bool IIncentivized.has_cached(string placement_id)
	{
		string provider_id = AppIDs.InMobiIncentivizedID;
		if (AppIDs.has_string_id(m_incentivized_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + placement_id);
		
		// Checks by resolved provider id so the answer matches what cache requested for the same
		// placement.
		return GCInMobiIncentivized.has_cached_incentivized(provider_id);		
	}
	
	void IIncentivized.on_pause()
	{
		
	}
	
	void IIncentivized.on_unpause()
	{
		
	}
	
	void IIncentivized.on_quit()
	{		
		
	}
// IIncentivized methods end

// IBanner methods start
	bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
	{
		// Returns false in the editor so the caller knows no banner exists; elsewhere it returns
		// true without checking m_banner_initialized.
		if (UnityEngine.Application.isEditor) return false;

		GCInMobiBanner.create_banner(refresh_frequency_in_sec, position);
		return true;
	}

	void IBanner.disable()
	{
		GCInMobiBanner.destroy_banner();
	}

	void IBanner.show()
	{
		GCInMobiBanner.show_banner();
	}

	void IBanner.hide()
	{
		GCInMobiBanner.hide_banner();
	}

	void IBanner.next()
	{
		// Forces a new banner immediately instead of waiting for the refresh interval given to
		// enable.
		GCInMobiBanner.refresh_banner();
	}
// IBanner methods end

	public override string get_identity()
	{
		return "InMobi";
	}

	public override void initialize(string callback_handler)
	{
		if (UnityEngine.Application.isEditor) return;


		// Logging is on only in debug builds.
		if (UnityEngine.Debug.isDebugBuild) GCInMobiInterstitial.enable_sdk_logging();		

		// Handlers are set on all three bridges even for formats whose IDs are missing.
		GCInMobiInterstitial.set_callback_handler(callback_handler);
		GCInMobiIncentivized.set_callback_handler(callback_handler);
		GCInMobiBanner.set_callback_handler(callback_handler);
		
		m_banner_initialized = AppIDs.has_string_id(ValidAppIDs.InMobiBannerID);
		m_interstitial_initialized = AppIDs.has_string_id(ValidAppIDs.InMobiInterstitialID);
		m_incentivized_initialized = AppIDs.has_string_id(ValidAppIDs.InMobiIncentivizedID);
		
		if (m_interstitial_initialized)
		{
			m_interstitial_default_placement = AppIDs.get_app_id_name_by_enum(ValidAppIDs.InMobiInterstitialID);
			// Interstitial and incentivized each init with the shared account ID, and only when
			// their own ID is present.
			GCInMobiInterstitial.init(AppIDs.InMobiAccountID);
		}
		else
		{
			
		}
		
		if (m_incentivized_initialized)
		{
			m_incentivized_default_placement = AppIDs.get_app_id_name_by_enum(ValidAppIDs.InMobiIncentivizedID);
			GCInMobiIncentivized.init(AppIDs.InMobiAccountID);
		}
		else
		{
			
		}

		// The banner needs both the account ID and the banner ID.
		if (m_banner_initialized)
			GCInMobiBanner.init(AppIDs.InMobiAccountID, AppIDs.InMobiBannerID);
	}

	public override void shutdown()
	{
		if (m_banner_initialized)
			((IBanner)this).disable();

		if (m_interstitial_initialized)
		{
			GCInMobiInterstitial.stop();
			GCInMobiInterstitial.destroy();
		}
		
		if (m_incentivized_initialized)
		{
			// Incentivized is destroyed without a stop call, unlike interstitial.
			GCInMobiIncentivized.destroy();
		}
	}

	public override void enable_test_mode()
	{
		// Test mode reaches the interstitial and banner bridges only.
		GCInMobiInterstitial.enable_test_mode();
		GCInMobiBanner.enable_test_mode();
	}

	public override void create_platform_banner(Hashtable value_table)
	{
		GCInMobiBanner.create_platform_banner(value_table);
	}

	public override void create_platform_interstitial(Hashtable value_table)
	{
		// Same resolution as show, reading the placement from the table and writing the result
		// into the caller's table.
		string provider_id = AppIDs.InMobiInterstitialID;
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + value_table["GC_PLACEMENT_ID"]))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + value_table["GC_PLACEMENT_ID"].ToString());
		value_table["GC_PROVIDER_ID"] = provider_id;
		
		GCInMobiInterstitial.create_platform_interstitial(value_table);
	}

	public override void create_platform_incentivized(Hashtable value_table)
	{
		// Same resolution as the incentivized show, reading the placement from the table and
		// writing the result into the caller's table.
		string provider_id = AppIDs.InMobiIncentivizedID;
		if (AppIDs.has_string_id(m_incentivized_default_placement + "_" + value_table["GC_PLACEMENT_ID"]))
			provider_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + value_table["GC_PLACEMENT_ID"].ToString());
		value_table["GC_PROVIDER_ID"] = provider_id;
		
		GCInMobiIncentivized.create_platform_incentivized(value_table);
	}
}

/*
 * Adapts a rewarded-ad provider to the IIncentivized interface by forwarding calls to the static
 * GCVungleIncentivized bridge. initialize must run first: it registers the callback handler and
 * calls init only when an app ID is configured, which shutdown relies on to decide whether to call
 * destroy.
 */
using System.Collections;

public sealed class VungleAdapter : AdWrapperBase, IIncentivized {
	/// <summary>
	/// Set only by initialize; stays false in the editor or without an app ID.
	/// </summary>
	private bool m_incentivized_initialized = false;

	// ---------- IIncentivized ----------
	void IIncentivized.show(string placement_alias, string placement_id) {
		Hashtable options = new Hashtable ();
		options["GC_PLACEMENT_ALIAS"] = placement_alias;
		options["GC_PLACEMENT_ID"] = placement_id;
		options["GC_PROVIDER_NAME"] = get_identity();

		// Same options as cache; only the false flag differs.
		GCVungleIncentivized.request_incentivized (options, false);
	}

	void IIncentivized.cache(string placement_alias, string placement_id) {
		Hashtable options = new Hashtable ();
		options["GC_PLACEMENT_ALIAS"] = placement_alias;
		options["GC_PLACEMENT_ID"] = placement_id;
		options["GC_PROVIDER_NAME"] = get_identity();
		GCVungleIncentivized.request_incentivized (options, true);
	}

	bool IIncentivized.has_cached(string placement_id) {
		// placement_id is ignored; the bridge reports one cache state for all placements.
		return GCVungleIncentivized.has_cached_incentivized ();
	}

	void IIncentivized.on_pause() {}

	void IIncentivized.on_unpause() {}

	void IIncentivized.on_quit() {}

	// ---------- Wrapper ----------
	public override string get_identity() {
		return "Vungle";
	}

	public override void initialize(string callback_handler) {
		// Returning here skips handler registration, so no callbacks arrive in the editor.
		if (UnityEngine.Application.isEditor) {
			return;
		}
		GCVungleIncentivized.set_callback_handler(callback_handler);
		m_incentivized_initialized = AppIDs.has_string_id (ValidAppIDs.VungleAppID);
		if(m_incentivized_initialized) {
			GCVungleIncentivized.init(AppIDs.VungleAppID);
		}
	}

	public override void shutdown() {
		if(m_incentivized_initialized) {
			GCVungleIncentivized.destroy();
		}
	}

	public override void enable_test_mode() {}

	public override void create_platform_incentivized(Hashtable value_table) {
		GCVungleIncentivized.create_platform_incentivized (value_table);
	}
}

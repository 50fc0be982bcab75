/*
 * Connects an interstitial ad provider to the game's ad wrapper. initialize registers a callback
 * handler and credentials with GCPlayHavenInterstitial, and the IInterstitial calls forward show,
 * cache and unpause to that same static wrapper. Setup is skipped in the editor or when either app
 * ID string is missing. In that case m_initialized stays false, so shutdown makes no plugin calls.
 */
using System.Collections;
using UnityEngine;

public sealed class PlayHavenAdapter : AdWrapperBase, IInterstitial {
    private bool m_initialized;

    public PlayHavenAdapter() {
    }

    void IInterstitial.show(string placement_alias, string placement_id) {
        
        GCPlayHavenInterstitial.show_interstitial(placement_alias, placement_id);
    }

    void IInterstitial.cache(string placement_alias, string placement_id) {
        GCPlayHavenInterstitial.cache_interstitial(placement_alias, placement_id);
    }

    bool IInterstitial.has_cached(string placement_id) {
        return false;
    }

    void IInterstitial.on_pause() {
    }

    void IInterstitial.on_unpause() {
        GCPlayHavenInterstitial.unpaused();
    }

    void IInterstitial.on_quit() {
    }

    public override string get_identity() {
        return "PlayHaven";
    }

    public override void initialize(string callback_handler) {
        if(Application.isEditor == true) {
            return;
        }

        if(AppIDs.has_string_id(ValidAppIDs.PlayhavenID) == false || AppIDs.has_string_id(ValidAppIDs.PlayhavenSecret) == false) {
            return;
        }

        GCPlayHavenInterstitial.set_callback_handler(callback_handler);
        GCPlayHavenInterstitial.init(AppIDs.PlayhavenSecret, AppIDs.PlayhavenID);

        m_initialized = true;
    }

    public override void shutdown() {
        if(m_initialized == true) {
            GCPlayHavenInterstitial.stop();
            GCPlayHavenInterstitial.destroy();
        }
    }

    public override void enable_test_mode() {
    }

    public override void create_platform_banner(Hashtable value_table) {
    }

    public override void create_platform_interstitial(Hashtable value_table) {
        // Copies the placement ID into GC_PROVIDER_ID in the caller's own table before the whole
        // table goes to the plugin. A missing or non-string entry stores null.
        string placement_id = value_table["GC_PLACEMENT_ID"] as string;
        value_table["GC_PROVIDER_ID"] = placement_id;

        GCPlayHavenInterstitial.create_platform_interstitial(value_table);
    }
}

/*
 * Base ScriptableObject for ad adapters: every hook is a virtual no-op and get_identity returns
 * "undefined", so subclasses override only what their SDK supports.
 */
using UnityEngine;
using System.Collections;

public class AdWrapperBase : ScriptableObject
{
	// Services
	public virtual string get_identity() { return "undefined"; }
	
	// Interface
	public virtual void initialize(string callback_handler) {}
	
	public virtual void shutdown() {}
	
	public virtual void enable_test_mode() {}
	
	public virtual void create_platform_banner(Hashtable value_table) {}

    public virtual void create_platform_interstitial(Hashtable value_table) {}
	
	public virtual void create_platform_incentivized(Hashtable value_table) {}
}

/*
 * Acts as a single, scene-persistent owner of the game's purchase offers and sales. It gathers the
 * IAPOffer and IAPSale components on its own GameObject and, in Awake, picks an Amazon or Google
 * backend. It then relays that backend's events through its own public events. Callers must call
 * initialize() after Awake: it subscribes to the backend and starts the backend's init either at
 * once or, when offline, from a coroutine that checks connectivity every 10 seconds. A successful
 * purchase sets a per-session flag, which a new-session resume clears, and a lifetime flag kept in
 * PlayerPrefs. process_sales moves the active sale to the first sale that qualifies, and
 * enumerating the manager yields only enabled offers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Debug = UnityEngine.Debug;

/**
* Manages our ingame purchase options. On Dalratec, may offer
* options via Amazon's API or Android's.
*/
public class IAPManager : MonoBehaviour, IEnumerable<IAPOffer>
{
	#region static

	public static readonly string IAP_ASSET_NAME			= "IAPManager";
	public static readonly string IAP_ASSET_PATH			= "Assets/Resources/IAPManager.prefab";
	/// <summary>
	/// Used both to find an existing scene object and to rename the instantiated prefab, so later
	/// GameObject.Find calls return that same object.
	/// </summary>
	private static readonly string IAP_MANAGER_NAME			= "IAPManager";

	[SerializeField] private string m_offer_spreadsheet_name	= string.Empty;	//!< spreadsheet name for IAP Offers.  These two are stored here so that they can be of different
	[SerializeField] private string m_sale_spreadsheet_name		= string.Empty;	//!< spreadsheet names!  Otherwise we could simplify some sheet loading and reference code.

	/// <summary>
	/// Seconds between connectivity checks in init_coroutine.
	/// </summary>
	private const float INIT_COROUTINE_CHECK_INTERVAL		= 10.0f;
	private const string LIFETIME_PURCHASE_MADE_KEY			= "LIFETIME_PURCHASE_MADE";

	/// <summary>
	/// Loaded from PlayerPrefs in Awake, so it survives app restarts.
	/// </summary>
	private bool m_has_made_purchase_ever = false;
	/// <summary>
	/// Only cleared by on_resume_listener when a new session starts.
	/// </summary>
	private bool m_has_made_purchase_this_session = false;

	private bool m_is_manager_initialized = false;
	private List<IAPOffer> m_offers = new List<IAPOffer>();
	private List<IAPSale> m_sales = new List<IAPSale>();
	private IIAPPlatform m_iap_platform = null;
	private IAPSale m_current_sale = null;
	private static IAPManager s_instance = null;

	#endregion

	#region properties

	public string OfferSpreadsheetName
	{
		get { return this.m_offer_spreadsheet_name; }
	}

	public string SaleSpreadsheetName
	{
		get { return this.m_sale_spreadsheet_name; }
	}

	public static IAPManager Instance
	{
		get
		{
			// Lookup order is the cached instance, then a scene object with the manager name, then
			// a copy of the prefab loaded from Resources by IAP_ASSET_NAME; a component is added
			// if the object lacks one.
			if (s_instance == null)
			{
				GameObject game_object = GameObject.Find(IAP_MANAGER_NAME);
				if (game_object == null)
				{
					UnityEngine.Object obj = Resources.Load(IAP_ASSET_NAME);
					game_object = Instantiate(obj) as GameObject;
					game_object.name = IAP_MANAGER_NAME;
				}

				s_instance = game_object.GetComponent<IAPManager>();

                if (s_instance == null)
                {
                    s_instance = game_object.AddComponent<IAPManager>();
                }
            }

            return s_instance;
        }
    }
	
	private IIAPPlatform IAP
	{
		get { return this.m_iap_platform; }
	}

	public bool Initialized
	{
		// Both parts must hold. Because m_iap_platform is only created in Awake, reading this (or
		// the next two properties) before Awake throws a NullReferenceException.
		get { return this.m_is_manager_initialized && m_iap_platform.Initialized; }
	}

	public bool ReadyForPurchases
	{
		get { return this.m_iap_platform.ReadyForPurchases; }
	}

	public bool PurchaseInProgress
	{
		// A purchase counts as in progress for as long as the platform holds a transaction object.
		get { return this.m_iap_platform.OngoingTransaction != null; }
	}

	public IIAPSale CurrentSale
	{
		get { return this.m_current_sale; }
	}

	public bool MadePurchaseThisSession
	{
		get { return this.m_has_made_purchase_this_session; }
	}

	public bool MadePurchaseEver
	{
		get { return this.m_has_made_purchase_ever; }
		// Only true is written to PlayerPrefs; false changes memory only, which is why the debug
		// reset deletes the key separately.
		private set
		{
			this.m_has_made_purchase_ever = value;
			if (this.m_has_made_purchase_ever)
			{
				PlayerPrefs.SetInt(LIFETIME_PURCHASE_MADE_KEY, 1);
			}
		}
	}

	/// <summary>
	/// Calls to this method are removed from builds that do not define DEBUG.
	/// </summary>
	[Conditional("DEBUG")]
	public void debug_reset_made_purchase_ever()
	{
		this.MadePurchaseEver = false;
		PlayerPrefs.DeleteKey(LIFETIME_PURCHASE_MADE_KEY);
	}

	#endregion

	#region events

	public event Action on_initialized_event;									//!< called when IAPManager is initialized
	public event Action on_restore_transactions_successful_event;				//!< called when restore_transactions() completes successfully
	public event Action<string> on_restore_transactions_failed_event;			//!< called when restore_transactions() fails
	public event Action<IAPOffer> on_purchase_successful_event;					//!< called when a purchase has succeeded
	public event Action<string> on_purchase_failed_event;						//!< called when a purchase has failed, with reason being the device specific error
	public event Action<string> on_purchase_initiated_event;					//!< called when a purchase has started, with the sku passed as a parameter
	public event Action<IIAPSale, IIAPSale> on_active_sale_changed_event;		//!< called when the active IAP sale has changed
	#endregion

	#region init

	IEnumerator IEnumerable.GetEnumerator()
	{
		return get_offer_enumerator();
	}

	void Awake()
	{
		// The first manager to wake becomes the singleton; later copies still collect their own
		// offers but do not replace it.
		if (s_instance == null)
		{
			s_instance = this;
		}

		// Offers and sales are components on this same GameObject, not on children.
		IAPOffer[] offers = GetComponents<IAPOffer>();
		m_offers.AddRange(offers);

		IAPSale[] sales = GetComponents<IAPSale>();
		m_sales.AddRange(sales);
		// Any stored value other than 1, including a missing key, reads as false.
		this.m_has_made_purchase_ever = PlayerPrefs.GetInt(LIFETIME_PURCHASE_MADE_KEY, 0) == 1;

		if (Platforms.IsAmazon)
		{
			this.m_iap_platform = new IAPPlatformAmazon();
		}
		else
		{
			this.m_iap_platform = new IAPPlatformGoogle();
		}

		// Every offer shares the single backend, so IAPOffer.purchase() routes through it.
		foreach (IAPOffer offer in m_offers)
		{
			offer.set_iap_platform(this.m_iap_platform);
		}

		GameObject.DontDestroyOnLoad(gameObject);
	}

	public void initialize()
	{
        // The guard keeps repeated calls from subscribing the handlers a second time.
        if (this.m_is_manager_initialized)
        {
            return;
        }

		m_iap_platform.on_initialized_event				+= on_initialized_internal;
		m_iap_platform.on_purchase_initiated_event		+= on_purchase_initiated_internal;
		m_iap_platform.on_restore_transactions_successful_event += on_restore_transactions_successful_internal;
		m_iap_platform.on_restore_transactions_failed_event	+= on_restore_transactions_failed_internal;
		m_iap_platform.on_purchase_complete_event		+= on_purchase_successful_internal;
		m_iap_platform.on_purchase_failed_event			+= on_purchase_failed_internal;

        SessionManager.OnApplicationResumeEvent         += on_resume_listener;

		if (NetworkStateManager.isConnected)
		{
			m_iap_platform.init();
		}
		else
		{
			// When offline, the backend's init is deferred until connectivity appears.
			StartCoroutine(init_coroutine());
		}

        // Set before the backend finishes initializing, so Initialized also checks the platform.
        this.m_is_manager_initialized = true;
	}

	IEnumerator init_coroutine()
	{
		// The first check runs immediately; after that, one check runs every
		// INIT_COROUTINE_CHECK_INTERVAL seconds.
		while (!NetworkStateManager.isConnected)
		{
            yield return new WaitForSeconds(INIT_COROUTINE_CHECK_INTERVAL);
		}

		m_iap_platform.init();
	}

	#endregion

	#region offers

	public IAPOffer get_offer_by_name(string name)
	{
		// Case-insensitive and returns the first match, or null when no offer matches.
		return m_offers.Find(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
	}

	public IAPOffer get_offer_by_offer_id(string id)
	{
		return m_offers.Find(x => x.OfferID.Equals(id, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// Picks the first sale in component order whose should_activate() is true. When the chosen
	/// sale differs by reference from the current one, the old sale is deactivated, the new one
	/// activated, and the change event raised. Example: if sale A is active and no sale qualifies,
	/// A is deactivated, m_current_sale becomes null and the event receives (A, null).
	/// </summary>
	public void process_sales()
	{
		var current_sale = this.m_current_sale;
		IAPSale new_sale = null;

		if (new_sale == null)
		{
			foreach (var sale in this.m_sales)
			{
				if (sale.should_activate())
				{
					new_sale = sale;
					break;
				}
			}
		}

		if (current_sale != new_sale)
		{
			if (current_sale != null)
			{
				current_sale.deactivate();
			}

			if (new_sale != null)
			{
				new_sale.activate();
			}

			this.m_current_sale = new_sale;
			this.invoke_active_sale_changed_event(current_sale, new_sale);
		}
	}

	/// <summary>
	/// Includes disabled offers, unlike enumeration; the Amazon backend uses it to request product
	/// data.
	/// </summary>
	public string[] get_all_offer_ids()
	{
		return m_offers.Select(x => x.OfferID).ToArray();
	}

	private IEnumerator<IAPOffer> get_offer_enumerator()
	{
		foreach (var offer in m_offers)
		{
			if (offer.OfferEnabled)
			{
				yield return offer;
			}
		}

		yield break;
	}

	public IEnumerator<IAPOffer> GetEnumerator()
	{
		return get_offer_enumerator();
	}

	#endregion

	#region event listeners

	private void on_initialized_internal()
	{
		if (this.on_initialized_event != null)
		{
			this.on_initialized_event();
		}
	}

	private void on_purchase_initiated_internal(string sku)
	{
		if (this.on_purchase_initiated_event != null)
		{
			this.on_purchase_initiated_event(sku);
		}
	}

	/// <summary>
	/// Sets the session flag and the persisted lifetime flag before notifying listeners.
	/// </summary>
	private void on_purchase_successful_internal(IAPOffer offer)
	{
		this.m_has_made_purchase_this_session = true;
		this.set_made_purchase_ever_true_receiver();

		if (this.on_purchase_successful_event != null)
		{
			this.on_purchase_successful_event(offer);
		}
	}

	private void on_purchase_failed_internal(string reason)
	{
		if (this.on_purchase_failed_event != null)
		{
			this.on_purchase_failed_event(reason);
		}
	}

    /// <summary>
    /// Only a resume flagged as a new session clears the session purchase flag.
    /// </summary>
    private void on_resume_listener(bool new_session)
    {
        if (new_session)
        {
            this.m_has_made_purchase_this_session = false;
        }
    }

	private void invoke_active_sale_changed_event(IIAPSale old_sale, IIAPSale new_sale)
	{
		if (this.on_active_sale_changed_event != null)
		{
			this.on_active_sale_changed_event(old_sale, new_sale);
		}
	}
	#endregion

	#region restore transactions
	/// <summary>
	/// The outcome arrives later through the restore success or failure events.
	/// </summary>
	public void restore_transactions()
	{
		m_iap_platform.restore_transactions();
	}

	private void on_restore_transactions_successful_internal()
	{
		if (on_restore_transactions_successful_event != null)
		{
			on_restore_transactions_successful_event();
		}
	}

	private void on_restore_transactions_failed_internal(string reason)
	{
		if (on_restore_transactions_failed_event != null)
		{
			on_restore_transactions_failed_event(reason);
		}
	}
	#endregion

	/// <summary>
	/// The Amazon backend invokes this by name through SendMessage, so renaming it breaks that
	/// call.
	/// </summary>
	private void set_made_purchase_ever_true_receiver()
	{
		if (!this.MadePurchaseEver)
		{
			this.MadePurchaseEver = true;
		}
	}

	#region debug

	/// <summary>
	/// Kept in builds that define either UNITY_EDITOR or DEBUG.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	[Conditional("DEBUG")]
	public void debug_consume_all_purchased_entitlements()
	{
		this.m_iap_platform.debug_consume_all_purchased_entitlements();
	}

	#endregion
}

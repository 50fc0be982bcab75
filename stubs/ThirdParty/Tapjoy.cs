// SDK stand-ins (stubs/ThirdParty): own code written from the game's calls, not Tapjoy's.
// Stands in for the Tapjoy Unity SDK (namespace TapjoyUnity: Tapjoy, TJPlacement, TJActionRequest,
// Internal.ApiBindingAndroid). Connect succeeds; a placement is ready once its content is requested and, shown,
// reports show and then dismiss (the user looks at the offer wall and closes it). No offer is completed here, so the
// currency balance stays 0 and nothing is earned, unless a test grants currency with Tapjoy.test_grant_currency.
// Answers come on the main thread at the start of the next frame (ThirdParty.SdkCallbacks), as the SDK's do.
using System;
using ThirdParty;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		/// <summary>The name the currency balance is reported under.</summary>
		public const string CURRENCY_NAME = "Points";

		private static bool s_connected = false;
		private static bool s_connecting = false;
		private static bool s_debug_enabled = false;
		private static int s_user_level = 0;
		private static int s_balance = 0;

		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string, int> OnEarnedCurrency;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;

		public static bool IsConnected
		{
			get { return s_connected; }
		}

		public static void Connect(string sdk_key)
		{
			if (s_connected || s_connecting)
			{
				return;
			}
			s_connecting = true;
			SdkCallbacks.post(() =>
			{
				s_connecting = false;
				s_connected = true;
				debug_log("connected");
				if (OnConnectSuccess != null)
				{
					OnConnectSuccess();
				}
			});
		}

		public static void SetDebugEnabled(bool enabled)
		{
			s_debug_enabled = enabled;
		}

		public static void SetUserLevel(int level)
		{
			s_user_level = level;
			debug_log("user level " + s_user_level);
		}

		public static void ActionComplete(string action_id)
		{
			debug_log("action complete " + action_id);
		}

		public static void GetCurrencyBalance()
		{
			SdkCallbacks.post(() =>
			{
				if (!s_connected)
				{
					if (OnGetCurrencyBalanceResponseFailure != null)
					{
						OnGetCurrencyBalanceResponseFailure("Tapjoy is not connected");
					}
					return;
				}
				if (OnGetCurrencyBalanceResponse != null)
				{
					OnGetCurrencyBalanceResponse(CURRENCY_NAME, s_balance);
				}
			});
		}

		public static void SpendCurrency(int amount)
		{
			SdkCallbacks.post(() =>
			{
				string error = null;
				if (!s_connected)
				{
					error = "Tapjoy is not connected";
				}
				else if (amount <= 0 || amount > s_balance)
				{
					error = "Balance too low to spend " + amount;
				}
				if (error != null)
				{
					if (OnSpendCurrencyResponseFailure != null)
					{
						OnSpendCurrencyResponseFailure(error);
					}
					return;
				}
				s_balance -= amount;
				if (OnSpendCurrencyResponse != null)
				{
					OnSpendCurrencyResponse(CURRENCY_NAME, s_balance);
				}
			});
		}

		/// <summary>No currency sale is running: the multiplier is 1.</summary>
		public static float GetCurrencyMultiplier()
		{
			return 1f;
		}

		/// <summary>
		/// TEST HOOK, for tests only (nothing in the game or the start calls it): the user completed an offer worth
		/// amount. The balance grows by it and OnEarnedCurrency reports it next frame, as the SDK does when it notices
		/// earned currency.
		/// </summary>
		public static void test_grant_currency(int amount)
		{
			if (amount <= 0)
			{
				return;
			}
			s_balance += amount;
			SdkCallbacks.post(() =>
			{
				if (OnEarnedCurrency != null)
				{
					OnEarnedCurrency(CURRENCY_NAME, amount);
				}
			});
		}

		internal static void reset()
		{
			s_connected = false;
			s_connecting = false;
			s_debug_enabled = false;
			s_user_level = 0;
			s_balance = 0;
			OnConnectSuccess = null;
			OnConnectFailure = null;
			OnEarnedCurrency = null;
			OnGetCurrencyBalanceResponse = null;
			OnGetCurrencyBalanceResponseFailure = null;
			OnSpendCurrencyResponse = null;
			OnSpendCurrencyResponseFailure = null;
			TJPlacement.reset();
		}

		internal static void debug_log(string message)
		{
			if (s_debug_enabled)
			{
				UnityEngine.Debug.Log("[Tapjoy] " + message);
			}
		}
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		// The offer wall never asks the game for a purchase or a reward here: these two never fire.
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		private readonly string m_name;
		private bool m_requesting = false;
		private bool m_content_ready = false;
		private bool m_showing = false;

		private TJPlacement(string name)
		{
			m_name = name;
		}

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement(name);
		}

		internal static void reset()
		{
			OnRequestSuccess = null;
			OnRequestFailure = null;
			OnContentReady = null;
			OnContentShow = null;
			OnContentDismiss = null;
			OnPurchaseRequest = null;
			OnRewardRequest = null;
		}

		public string GetName()
		{
			return m_name;
		}

		public bool IsContentReady()
		{
			return m_content_ready;
		}

		public void RequestContent()
		{
			if (m_requesting)
			{
				return;
			}
			m_requesting = true;
			SdkCallbacks.post(() =>
			{
				m_requesting = false;
				if (!Tapjoy.IsConnected)
				{
					if (OnRequestFailure != null)
					{
						OnRequestFailure(this, "Tapjoy is not connected");
					}
					return;
				}
				if (OnRequestSuccess != null)
				{
					OnRequestSuccess(this);
				}
				m_content_ready = true;
				Tapjoy.debug_log("content ready for placement " + m_name);
				if (OnContentReady != null)
				{
					OnContentReady(this);
				}
			});
		}

		/// <summary>Shows the content: it reports shown next frame and dismissed the frame after (no offer is completed).</summary>
		public void ShowContent()
		{
			if (!m_content_ready || m_showing)
			{
				Tapjoy.debug_log("no content ready to show for placement " + m_name);
				return;
			}
			m_content_ready = false;
			m_showing = true;
			SdkCallbacks.post(() =>
			{
				if (OnContentShow != null)
				{
					OnContentShow(this);
				}
				SdkCallbacks.post(() =>
				{
					m_showing = false;
					if (OnContentDismiss != null)
					{
						OnContentDismiss(this);
					}
				});
			});
		}
	}

	/// <summary>A request from Tapjoy content for the game to act (the game only names the type).</summary>
	public class TJActionRequest
	{
	}
}

namespace TapjoyUnity.Internal
{
	/// <summary>The SDK's Android binding; Install() puts it in place before the first call (here: nothing).</summary>
	public static class ApiBindingAndroid
	{
		public static void Install()
		{
		}
	}
}

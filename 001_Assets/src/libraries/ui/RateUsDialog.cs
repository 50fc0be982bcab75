/*
 * Dialog that routes named UI callbacks through a CallbackRegistry to its rate-us and close
 * actions.
 */
using UnityEngine;
using System;

public class RateUsDialog : MonoBehaviour, ICallbackRegistry
{
	public static event Action on_rate_us_event;

	CallbackRegistry m_callback_registry = new CallbackRegistry();

	/// <summary>
	/// Both interface members forward to the private registry, so callers find handlers by the
	/// names registered in Awake.
	/// </summary>
	bool ICallbackRegistry.call(string name, int index, GameObject game_object)
	{
		return m_callback_registry.call(name, index, game_object);
	}

	void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
	{
		m_callback_registry.register_callback(name, callback);
	}

	/// <summary>
	/// Raises the static rate-us event first and then closes the dialog through DialogManager.
	/// </summary>
	void on_rate_us(int index = 0, GameObject game_object = null)
	{
		if (on_rate_us_event != null) on_rate_us_event();
		close_dialog(0, null);
	}

	void close_dialog(int index = 0, GameObject game_object = null)
	{
		MonoBehaviourSingleton<DialogManager>.Instance.close_parent_dialog(gameObject);
	}

	/// <summary>
	/// Registers the "on_rate_us" and "close_dialog" names when the object loads.
	/// </summary>
	void Awake()
	{
		((ICallbackRegistry)this).register_callback("on_rate_us", on_rate_us);
		((ICallbackRegistry)this).register_callback("close_dialog", close_dialog);
	}
}

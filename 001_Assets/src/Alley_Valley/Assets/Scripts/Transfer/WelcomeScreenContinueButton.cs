/*
 * Drives the welcome dialog's continue button. The first time the dialog is enabled in a run, a
 * coroutine plays a timed loading countdown, then reveals the button and raises a static event;
 * later enables reveal the button at once. Awake registers a "close_dialog" callback that closes
 * the parent dialog and switches to the main screen. That callback depends on the DialogManager
 * passed to the static init, so init must run before the callback fires.
 */
using UnityEngine;
using System.Collections;
using System;

public class WelcomeScreenContinueButton : MonoBehaviour, IDialogCallbacks, ICallbackRegistry {
	
	public static event Action on_loading_countdown_finished_event;
	
	[SerializeField]
	private GameObject m_continue_button;

	[SerializeField]
	private UILabel m_loading_text_label;

	/// <summary>
	/// This is static, so the countdown plays once per run across every instance, and it is set as
	/// soon as the coroutine starts rather than when it ends.
	/// </summary>
	static private bool s_loading_countdown_shown;

	private CallbackRegistry m_callback_registry = new CallbackRegistry();
	private static DialogManager s_dialog_manager = null;

	void IDialogCallbacks.on_enable () {
		if (!s_loading_countdown_shown) {
			StartCoroutine(loading_countdown_coroutine());
			s_loading_countdown_shown = true;
		}
		else {
			show_continue_button();
		}
	}

	bool ICallbackRegistry.call (string name, int index, GameObject game_object) {
		return m_callback_registry.call (name, index, game_object);
	}
	void ICallbackRegistry.register_callback (string name, CallbackRegistryDelegate callback) {
		m_callback_registry.register_callback (name, callback);
	}

	void IDialogCallbacks.on_parameters (System.Collections.Generic.Dictionary<DialogParamType, object> param_list) {}
	void IDialogCallbacks.on_create () {}
	void IDialogCallbacks.on_destroy () {}
	void IDialogCallbacks.on_disable () {}
	void IDialogCallbacks.on_showing () {}
	void IDialogCallbacks.on_shown () {}
	void IDialogCallbacks.on_covering () {}
	void IDialogCallbacks.on_covered () {}
	void IDialogCallbacks.on_uncovering () {}
	void IDialogCallbacks.on_uncovered () {}
	void IDialogCallbacks.on_hiding () {}
	void IDialogCallbacks.on_hidden () {}
	
	/// <summary>
	/// Registering under "close_dialog" routes ICallbackRegistry.call with that name to
	/// close_dialog.
	/// </summary>
	void Awake () {
		((ICallbackRegistry)this).register_callback ("close_dialog", close_dialog);
	}

	public static void init (DialogManager dialog_manager) {
		s_dialog_manager = dialog_manager;
	}

	IEnumerator loading_countdown_coroutine () {
		// Only performance levels below 5 get the countdown, which lasts 1.7 seconds in total
		// (0.4+0.4+0.35+0.25+0.15+0.15); higher levels go straight to the button and the event.
		if (Utility.get_performance_level () < 5) {
			yield return new WaitForSeconds (0.4f);
			m_loading_text_label.text = "Loading\n5";
			yield return new WaitForSeconds (0.4f);
			m_loading_text_label.text = "Loading\n4";
			yield return new WaitForSeconds (0.35f);
			m_loading_text_label.text = "Loading\n3";
			yield return new WaitForSeconds (0.25f);
			m_loading_text_label.text = "Loading\n2";
			yield return new WaitForSeconds (0.15f);
			m_loading_text_label.text = "Loading\n1";
			yield return new WaitForSeconds (0.15f);
		}
		show_continue_button();
		// An event with no subscribers is null, so it is checked before it is raised.
		if (on_loading_countdown_finished_event != null) {
			on_loading_countdown_finished_event();
		}
	}
	
	void show_continue_button () {
		// Clearing the label removes any countdown text that is still shown when the button
		// appears.
		m_loading_text_label.text = string.Empty;
		m_continue_button.SetActive (true);
	}

	private void close_dialog (int index, GameObject game_object) {
		// This uses the manager stored by the static init.
		s_dialog_manager.close_parent_dialog (gameObject);
		Menus.set_screen (ScreenType.Main, false);
	}

}

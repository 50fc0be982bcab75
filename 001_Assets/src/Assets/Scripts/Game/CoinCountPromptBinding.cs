/*
 * Shows and hides a coin-count prompt: activate loads the resource selector's resources, hides the
 * tap-here indicator and sets a shared visibility bool, while deactivate reverses each of those
 * steps. Awake must run before either call, because it creates the bool and registers the
 * ButtonClicked callback, through which a button click deactivates the prompt just as the hardware
 * back button does.
 */
using UnityEngine;

public class CoinCountPromptBinding : MonoBehaviour, ICallbackRegistry
{
	[SerializeField] private LeanplumResourceSelector m_you_have_coins_resource_selector;

	private NamedValueBool m_visible;

	private CallbackRegistry m_callbacks = new CallbackRegistry();

	void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
	{
		m_callbacks.register_callback(name, callback);
	}

	bool ICallbackRegistry.call(string name, int index, GameObject game_object)
	{
		return m_callbacks.call(name, index, game_object);
	}

	public bool Visible
	{
		get
		{
			return m_visible.Value;
		}

		private set
		{
			m_visible.Value = value;
		}
	}

	private void Awake()
	{
		// The bool lives in the root NamedValueRegistry under this key with an initial value of
		// false, and Visible reads and writes it there.
		m_visible = NamedValueRegistry.Root.set_bool("CoinCountPrompt.Visible", false);
		m_callbacks.register_callback("ButtonClicked", button_clicked);
	}

	public void activate()
	{
		if (m_you_have_coins_resource_selector != null)
		{
			m_you_have_coins_resource_selector.Loader.load();
		}

        TapHereIndicator tap_here_indicator = MonoBehaviourSingleton<TapHereIndicator>.Instance;
        tap_here_indicator.TapHereHidden = true;

		Visible = true;
	}

	public void deactivate()
	{
		if (m_you_have_coins_resource_selector != null)
		{
			m_you_have_coins_resource_selector.Loader.unload();
		}

        TapHereIndicator tap_here_indicator = MonoBehaviourSingleton<TapHereIndicator>.Instance;
        tap_here_indicator.TapHereHidden = false;

		Visible = false;
	}

	private void button_clicked(int index, GameObject button)
	{
		deactivate();
	}

	public void hardware_back_button_up()
	{
		deactivate();
	}
}

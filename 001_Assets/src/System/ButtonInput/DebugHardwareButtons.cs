using UnityEngine;

public class DebugHardwareButtons : MonoBehaviour, ICallbackRegistry	// ICallbackRegistry requires us to implement the register_callback method and the call method.
{
	private CallbackRegistry m_callbacks = new CallbackRegistry();

	// implements the ICallbackRegistry interface
	void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
	{
		 m_callbacks.register_callback(name, callback);
	}

	// implements the ICallbackRegistry interface
	bool ICallbackRegistry.call(string name, int index, GameObject game_object)
	{
		return m_callbacks.call(name, index, game_object);
	}

	void Awake()
	{
		// Awake destroys the whole GameObject, so this component does not persist in a scene.
		Destroy(this.gameObject);
		return;
	}

	void Start()
	{
		// Both listeners are empty, so a call to either name is consumed here and reports true.
		// That stops call_any from searching further up.
		m_callbacks.register_callback("HardwareMenu", hardware_menu_listener);
		m_callbacks.register_callback("HardwareBack", hardware_back_listener);
	}

	private void hardware_menu_listener(int index, GameObject game_object)
	{
	}

	private void hardware_back_listener(int index, GameObject game_object)
	{
	}
}

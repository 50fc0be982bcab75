/*
 * Drives lists of behaviours and GameObjects from the inherited bool state. Behaviours, and the
 * colliders, renderers and UIWidgets on the "show" objects, are enabled to match the state. The
 * activate list follows the state, while the deactivate list takes its opposite.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

// This is a toggle binding to a non-trivial value. It triggers only when the value changes and only if initial value is not specified in the inspector.
public class CDValueEnableBinding : CDValueBoolBinding
{
	[SerializeField] private Behaviour[] m_behaviors_to_enable;
	[SerializeField] private GameObject[] m_game_objects_to_show;
	[SerializeField] private GameObject[] m_game_objects_to_activate;
	[SerializeField] private GameObject[] m_game_objects_to_deactivate;

	/// <summary>
	/// Hides the base check. It logs an error only when Utility.validity_check_array fails for all
	/// four arrays, so one populated list is enough.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
		new private void validity_checks()
	{
		if (!Utility.validity_check_array<Behaviour>(m_behaviors_to_enable, this, false) &&
			!Utility.validity_check_array<GameObject>(m_game_objects_to_show, this, false) &&
			!Utility.validity_check_array<GameObject>(m_game_objects_to_activate, this, false) &&
			!Utility.validity_check_array<GameObject>(m_game_objects_to_deactivate, this, false))
		{
			Debug.LogError("No behaviors or game objects to change!", this);
		}
	}

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Example: when enabled_status is true, every listed behaviour and component is enabled, the
	/// activate objects go active and the deactivate objects go inactive; false reverses all of
	/// this. The show loop touches only components on each listed object itself, not on its
	/// children.
	/// </summary>
	protected override void trigger_binding(GameObject game_object, bool enabled_status)
	{
		for (int i = 0; i < m_behaviors_to_enable.Length; ++i)
		{
			m_behaviors_to_enable[i].enabled = enabled_status;
		}

		for (int i = 0; i < m_game_objects_to_show.Length; ++i)
		{
			Collider[] colliders = m_game_objects_to_show[i].GetComponents<Collider>();
			for (int j = 0; j < colliders.Length; ++j)
				colliders[j].enabled = enabled_status;

			Renderer[] renderers = m_game_objects_to_show[i].GetComponents<Renderer>();
			for (int j = 0; j < renderers.Length; ++j)
				renderers[j].enabled = enabled_status;

			UIWidget[] widgets = m_game_objects_to_show[i].GetComponents<UIWidget>();
			foreach (UIWidget widget in widgets)
				widget.enabled = enabled_status;
		}

		for (int i = 0; i < m_game_objects_to_activate.Length; ++i)
		{
			m_game_objects_to_activate[i].SetActive(enabled_status);
		}

		for (int i = 0; i < m_game_objects_to_deactivate.Length; ++i)
		{
			m_game_objects_to_deactivate[i].SetActive(!enabled_status);
		}
	}
}

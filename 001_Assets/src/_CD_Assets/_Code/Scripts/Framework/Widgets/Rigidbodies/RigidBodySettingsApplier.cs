/*
 * Applies Rigidbody settings at once, or for a limited time through one scene instance whose
 * coroutines run the timed changes. Overlapping timed changes to the same property of the same
 * body are reference-counted, so the original value is captured once and restored only when the
 * last change ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RigidBodySettingsApplier : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; until then apply_temporary_setting silently does nothing.
	/// </summary>
	private static RigidBodySettingsApplier s_instance = null;

	private readonly Dictionary<string, RigidBodySetting> m_original_settings = new Dictionary<string, RigidBodySetting>();
	private readonly Dictionary<string, int> m_active_counts = new Dictionary<string, int>();

	private void Awake()
	{
		s_instance = this;
	}

	public static void apply_temporary_setting(Rigidbody rigid_body, RigidBodySetting rigid_body_setting, float duration)
	{
		if(rigid_body == null)
		{
			return;
		}
		if(rigid_body_setting == null)
		{
			return;
		}
		if(s_instance == null)
		{
			return;
		}

		s_instance.StartCoroutine(s_instance.apply_setting_temporarily_coroutine(rigid_body, rigid_body_setting, duration));
	}

	public static void apply(Rigidbody rigid_body, RigidBodySetting[] rigid_body_settings)
	{
		if(rigid_body == null)
		{
			return;
		}
		if(rigid_body_settings == null)
		{
			return;
		}
		for(int i = 0; i < rigid_body_settings.Length; ++i)
		{
			if(rigid_body_settings[i] == null)
			{
				continue;
			}

			// Applied in array order, so a later entry of the same type wins.
			RigidBodySetting.set_setting(rigid_body, rigid_body_settings[i]);
		}
	}

	private IEnumerator apply_setting_temporarily_coroutine(Rigidbody rigid_body, RigidBodySetting rigid_body_setting, float duration)
	{
		// Keyed by body and property, so drag and mass changes on one body are counted separately.
		string key = rigid_body.GetInstanceID() + ":" + rigid_body_setting.Type;
		int count;
		if(!m_active_counts.TryGetValue(key, out count) || count == 0)
		{
			m_original_settings[key] = RigidBodySetting.get_setting(rigid_body, rigid_body_setting.Type);
		}
		m_active_counts[key] = count + 1;
		RigidBodySetting.set_setting(rigid_body, rigid_body_setting);

		yield return new WaitForSeconds(duration);

		count = m_active_counts[key] - 1;
		// Example: drag changes of 2 s and 5 s start together. At 2 s the first only drops the
		// count to 1, and the original drag returns at 5 s.
		if(count > 0)
		{
			m_active_counts[key] = count;
			yield break;
		}
		m_active_counts.Remove(key);
		RigidBodySetting original_setting = m_original_settings[key];
		m_original_settings.Remove(key);

		// Return our settings to normal
		RigidBodySetting.set_setting(rigid_body, original_setting);
	}
}

using UnityEngine;
using System.Collections;

public class RigidBodySettingsApplier : MonoBehaviour
{
	private static RigidBodySettingsApplier s_instance = null;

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

			RigidBodySetting.set_setting(rigid_body, rigid_body_settings[i]);
		}
	}

	private IEnumerator apply_setting_temporarily_coroutine(Rigidbody rigid_body, RigidBodySetting rigid_body_setting, float duration)
	{
		RigidBodySetting original_setting = RigidBodySetting.get_setting(rigid_body, rigid_body_setting.Type);
		RigidBodySetting.set_setting(rigid_body, rigid_body_setting);

		yield return new WaitForSeconds(duration);

		// Return our settings to normal
		RigidBodySetting.set_setting(rigid_body, original_setting);
	}
}

using System;
using UnityEngine;

/// <summary>
/// Lock state of a feature (a puzzle board, ...). FeaturePrerequisite components on the same object unlock it once they
/// are all met; FeatureUnlockWithDozerDollars unlocks it for dozer dollars. The state is kept under the save key id.
/// </summary>
public class FeatureLock : MonoBehaviour
{
	[SerializeField] private GameSaveKeys.Ids m_save_key_id = GameSaveKeys.Ids.Invalid;
	[SerializeField] private bool m_is_locked_by_default = true;

	private SmartValue<bool> m_is_locked = null;

	public event Action<bool> on_feature_lock_change_event;

	public SmartValue<bool> IsLockedValue
	{
		get
		{
			load();
			return m_is_locked;
		}
	}

	public bool IsLocked
	{
		get { return IsLockedValue.Value; }
		set
		{
			load();
			if (m_is_locked.Value == value)
			{
				return;
			}

			m_is_locked.Value = value;
			save();

			if (on_feature_lock_change_event != null)
			{
				on_feature_lock_change_event(value);
			}
		}
	}

	private void load()
	{
		if (m_is_locked != null)
		{
			return;
		}

		bool is_locked = m_is_locked_by_default;
		string save_key = GameSaveKeys.get_save_key(m_save_key_id);
		if (!string.IsNullOrEmpty(save_key))
		{
			is_locked = PlayerPrefHelper.load_bool(save_key, m_is_locked_by_default);
		}

		m_is_locked = new SmartValue<bool>("IsLocked", is_locked);
	}

	private void save()
	{
		string save_key = GameSaveKeys.get_save_key(m_save_key_id);
		if (!string.IsNullOrEmpty(save_key))
		{
			PlayerPrefHelper.save_bool(save_key, m_is_locked.Value);
		}
	}
}

using UnityEngine;

/// <summary>
/// Met once the named bonus of the bonus system (a prize line bonus) has reached a minimum level, e.g. a mini-game reward
/// or a coin that only appears once its prize line tier is unlocked.
/// </summary>
public class FeaturePrerequisiteBonusLevel : FeaturePrerequisite
{
	[SerializeField] private string m_bonus_identifier = string.Empty;
	[SerializeField] private int m_min_level = 1;

	private static BonusSystem s_bonus_system = null;

	public override bool IsMet
	{
		get
		{
			return s_bonus_system != null && s_bonus_system.get_bonus_level(m_bonus_identifier) >= m_min_level;
		}
	}

	public static void set_handlers(BonusSystem bonus_system)
	{
		s_bonus_system = bonus_system;
	}
}

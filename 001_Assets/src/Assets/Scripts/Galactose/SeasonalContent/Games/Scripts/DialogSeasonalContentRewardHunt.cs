using System;
using UnityEngine;

/// <summary>
/// Dialog of the seasonal reward hunt: once the game has opened it, shows the objects (meshes, particles) of the
/// game's holiday theme and the claim button when the hunt is over or waiting to be claimed.
/// </summary>
public class DialogSeasonalContentRewardHunt : MonoBehaviour
{
	[Serializable]
	private class ThemeObjects
	{
		public SeasonalContentThemeType ThemeType = SeasonalContentThemeType.Invalid;
		public GameObject[] Objects = new GameObject[0];
	}

	[SerializeField] private ThemeObjects[] m_theme_objects = new ThemeObjects[0];
	[SerializeField] private GameObject m_claim_button = null;

	public void setup_game_state(SeasonalContentRewardHunt reward_hunt)
	{
		if (reward_hunt == null)
		{
			return;
		}

		foreach (ThemeObjects theme_objects in m_theme_objects)
		{
			bool is_active_theme = theme_objects.ThemeType == reward_hunt.ThemeType;
			foreach (GameObject theme_object in theme_objects.Objects)
			{
				if (theme_object != null)
				{
					theme_object.SetActive(is_active_theme);
				}
			}
		}

		if (m_claim_button != null)
		{
			m_claim_button.SetActive(reward_hunt.IsAwaitingClaim || !reward_hunt.ArePrizesRemaining);
		}
	}
}

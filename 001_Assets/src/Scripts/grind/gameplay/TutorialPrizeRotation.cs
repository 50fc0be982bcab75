using UnityEngine;

/// <summary>
/// Prize carousel of the tutorial popup: shows its prize display objects one after another while the FTUE tutorial
/// of the tutorial popup is active.
/// </summary>
public class TutorialPrizeRotation : MonoBehaviour
{
	[SerializeField] private GameObject[] m_prize_display_objects = new GameObject[0];
	[SerializeField] private float m_seconds_per_prize = 1.5f;

	private static TutorialPopup s_tutorial_popup = null;

	private int m_current_index = -1;
	private float m_seconds_shown = 0.0f;

	public static void set_handlers(TutorialPopup tutorial_popup)
	{
		s_tutorial_popup = tutorial_popup;
	}

	private void OnEnable()
	{
		show_prize(0);
	}

	private void Update()
	{
		if (s_tutorial_popup == null || !s_tutorial_popup.FTUETutorialActive || m_prize_display_objects.Length < 2)
		{
			return;
		}

		m_seconds_shown += Time.deltaTime;
		if (m_seconds_shown >= m_seconds_per_prize)
		{
			show_prize((m_current_index + 1) % m_prize_display_objects.Length);
		}
	}

	private void show_prize(int index)
	{
		m_current_index = index;
		m_seconds_shown = 0.0f;

		for (int i = 0; i < m_prize_display_objects.Length; ++i)
		{
			if (m_prize_display_objects[i] != null)
			{
				m_prize_display_objects[i].SetActive(i == m_current_index);
			}
		}
	}
}

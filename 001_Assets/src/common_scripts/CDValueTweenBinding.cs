/*
 * Drives every UITweener on this GameObject from the inherited bool binding: true enables each
 * tweener, false disables it, and in both cases each one is reset to its beginning. Awake gathers
 * the tweeners after the base setup and hooks their finish events.
 */
using UnityEngine; 

public class CDValueTweenBinding : CDValueBoolBinding 
{
	private UITweener[] m_ui_tweener;

	protected override void trigger_binding(GameObject game_object, bool bool_value)
	{
		if (m_ui_tweener == null)
		{
			Debug.LogWarning("m_ui_tweener is null", this);
			return;
		}
		
		for (int i = 0; i < m_ui_tweener.Length; ++i)
		{
			m_ui_tweener[i].enabled = bool_value;
			m_ui_tweener[i].ResetToBeginning();
		}
	}

	public override void Awake() 
	{
		base.Awake();
		m_ui_tweener = GetComponents<UITweener>();
		for (int i = 0; i < m_ui_tweener.Length; ++i)
		{
			EventDelegate.Add(m_ui_tweener[i].onFinished, on_tweener_finished);
		}
	}

	private void on_tweener_finished()
	{
		bool at_least_one_tweener_enabled = false;
		for (int i = 0; i < m_ui_tweener.Length; ++i)
		{
			if (m_ui_tweener[i] != UITweener.current && m_ui_tweener[i].enabled)
			{
				at_least_one_tweener_enabled = true;
			}
		}
	}
}

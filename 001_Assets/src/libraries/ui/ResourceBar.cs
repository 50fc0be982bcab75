/*
 * Top resource bar that slides in and out with a position tween and shows a fly-off when premium
 * currency is spent.
 */
using UnityEngine;

public class ResourceBar : MonoBehaviour
{
	[SerializeField] private UILabel m_spend_text;
	[SerializeField] private GameObject m_premium_currency_fly_off_parent;

	[SerializeField] private TweenPosition m_tween_position;

	// ResourceBar behaviour
	public void show()
	{
		if (m_tween_position != null)
		{
			m_tween_position.PlayForward();
		}
	}

	public void hide()
	{
		if (m_tween_position != null)
		{
			m_tween_position.PlayReverse();
		}
	}

	/// <summary>
	/// Adds a finish handler and then plays the tween in reverse, so the object is destroyed only
	/// after it has slid out.
	/// </summary>
	public void dismiss()
	{
		if (m_tween_position != null)
		{
			EventDelegate.Add(m_tween_position.onFinished, on_tween_position_finished);
			m_tween_position.PlayReverse();
		}
	}

	private void on_tween_position_finished()
	{
		// The handler removes itself before destroying the object, so the tween's onFinished list
		// no longer points at it.
		EventDelegate.Remove(m_tween_position.onFinished, on_tween_position_finished);
		Destroy(gameObject);
	}

	public void on_dozer_dollar_spent_listener(int cost, DozerDollarSpendType type, string id, string source)
	{
		// A cost of 25 shows "-25".
		m_spend_text.text = "-" + cost.ToString();
		m_premium_currency_fly_off_parent.SetActive(true);
	}

	/// <summary>
	/// Unsubscribes from the static spend event; otherwise the static event would keep calling this
	/// destroyed bar.
	/// </summary>
	private void OnDestroy()
	{
		if (m_tween_position != null)
		{
			EventDelegate.Remove(m_tween_position.onFinished, on_tween_position_finished);
		}
		DozerDollarManager.on_dozer_dollar_spent_event -= on_dozer_dollar_spent_listener;
	}

	private void Awake()
	{
		DozerDollarManager.on_dozer_dollar_spent_event += on_dozer_dollar_spent_listener;
	}
}

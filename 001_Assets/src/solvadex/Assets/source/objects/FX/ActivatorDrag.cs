using System.Collections;
using UnityEngine;

/// <summary>
/// Slows an item down for a while when activated (typically on spawn) by raising the drag of its rigidbody, so that
/// it floats down onto the board; terminate() gives the item back its own drag at once.
/// </summary>
public class ActivatorDrag : Activator
{
	[SerializeField] private float m_drag = 10.0f;
	[SerializeField] private float m_duration = 1.0f;

	private Rigidbody m_rigidbody = null;
	private float m_original_drag = 0.0f;
	private bool m_is_dragging = false;

	protected override void validity_checks()
	{
		if (GetComponent<Rigidbody>() == null)
		{
			Debug.LogError(name + ": ActivatorDrag needs a Rigidbody!", this);
		}
	}

	protected override void activate()
	{
		if (m_is_dragging)
		{
			return;
		}

		m_rigidbody = GetComponent<Rigidbody>();
		if (m_rigidbody == null)
		{
			return;
		}

		m_original_drag = m_rigidbody.drag;
		m_rigidbody.drag = m_drag;
		m_is_dragging = true;

		StartCoroutine(drag_coroutine());
	}

	/// <summary>
	/// Ends the drag effect now.
	/// </summary>
	public void terminate()
	{
		if (!m_is_dragging)
		{
			return;
		}

		StopAllCoroutines();
		restore_drag();
	}

	private IEnumerator drag_coroutine()
	{
		yield return new WaitForSeconds(m_duration);

		restore_drag();
	}

	private void restore_drag()
	{
		m_is_dragging = false;

		if (m_rigidbody != null)
		{
			m_rigidbody.drag = m_original_drag;
		}
	}
}

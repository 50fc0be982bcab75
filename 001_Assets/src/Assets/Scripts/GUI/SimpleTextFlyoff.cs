/*
 * Shows a text label by playing a tween forward and reports IsPlaying until on_tweens_finished
 * hides the object; show does nothing if either reference is unset.
 */
using UnityEngine;

public class SimpleTextFlyoff : MonoBehaviour
{
	[SerializeField] private UILabel m_label;
	[SerializeField] private UIPlayTween m_tween;

	public bool IsPlaying { get; private set; }

	public void show(string text_value)
	{
		if (m_label == null)
		{
			return;
		}

		if (m_tween == null)
		{
			return;
		}

		IsPlaying = true;
		m_label.text = text_value;
		m_tween.Play(true);
	}

	public void on_tweens_finished()
	{
		gameObject.SetActive(false);
		IsPlaying = false;
	}
}

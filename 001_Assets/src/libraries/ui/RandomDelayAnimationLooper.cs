/*
 * Plays one clip over and over, waiting a random delay between plays.
 */
using System.Collections;
using UnityEngine;

public class RandomDelayAnimationLooper : MonoBehaviour
{
	[SerializeField] private Animation m_animation;
	[SerializeField] private AnimationClip m_animation_clip;
	[SerializeField] private float m_min_delay;
	[SerializeField] private float m_max_delay = 5.0f;

	private void Awake()
	{
		// Clamps a negative minimum to zero so the random wait is never negative.
		if (m_min_delay < 0.0f)
		{
			m_min_delay = 0.0f;
		}
	}

	private void OnEnable()
	{
		// A new loop coroutine is started on every enable.
		StartCoroutine(animation_loop_coroutine());
	}

	private IEnumerator animation_loop_coroutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(m_min_delay, m_max_delay));

			m_animation.Play(m_animation_clip.name);

			// Waiting for the clip's length means each random delay is counted from the end of the
			// previous play.
			yield return new WaitForSeconds(m_animation_clip.length);
		}
	}
}

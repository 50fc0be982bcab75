// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UIPlayTween: Play(forward) plays every UITweener of tweenTarget (default: this object;
// with includeChildren also those below it) whose tweenGroup matches, in playDirection (Reverse flips `forward`,
// Toggle toggles each tween). ifDisabledOnPlay says whether an inactive target is activated first, resetOnPlay /
// resetIfDisabled restart the tweens, disableWhenFinished deactivates the target once all of them ended in that
// direction, and onFinished runs (with UIPlayTween.current set) when the last of them finishes.
// The game calls only Play(bool); the click/hover triggers of NGUI's component are not part of this stand-in.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public class UIPlayTween : MonoBehaviour
{
	/// <summary>The UIPlayTween whose onFinished is running.</summary>
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public bool resetIfDisabled = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private UITweener[] m_tweens;
	private int m_active = 0;

	protected virtual void Start()
	{
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
	}

	protected virtual void Update()
	{
		if (disableWhenFinished == DisableCondition.DoNotDisable || m_tweens == null)
		{
			return;
		}
		bool all_finished = true;
		bool proper_direction = true;
		for (int i = 0; i < m_tweens.Length; ++i)
		{
			UITweener tw = m_tweens[i];
			if (tw == null || tw.tweenGroup != tweenGroup)
			{
				continue;
			}
			if (tw.enabled)
			{
				all_finished = false;
				break;
			}
			if ((int)tw.direction != (int)disableWhenFinished)
			{
				proper_direction = false;
			}
		}
		if (all_finished)
		{
			if (proper_direction)
			{
				NGUITools.SetActive(target_object, false);
			}
			m_tweens = null;
		}
	}

	public void Play(bool forward)
	{
		m_active = 0;
		GameObject go = target_object;

		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
			{
				return;
			}
			NGUITools.SetActive(go, true);
		}

		m_tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

		if (m_tweens == null || m_tweens.Length == 0)
		{
			if (disableWhenFinished != DisableCondition.DoNotDisable)
			{
				NGUITools.SetActive(go, false);
			}
			return;
		}

		bool activated = false;
		if (playDirection == Direction.Reverse)
		{
			forward = !forward;
		}

		for (int i = 0; i < m_tweens.Length; ++i)
		{
			UITweener tw = m_tweens[i];
			if (tw.tweenGroup != tweenGroup)
			{
				continue;
			}
			if (!activated && !NGUITools.GetActive(go))
			{
				activated = true;
				NGUITools.SetActive(go, true);
			}
			++m_active;

			if (playDirection == Direction.Toggle)
			{
				EventDelegate.Add(tw.onFinished, on_tween_finished, true);
				tw.Toggle();
			}
			else
			{
				if (resetOnPlay || (resetIfDisabled && !tw.enabled))
				{
					tw.Play(forward);
					tw.ResetToBeginning();
				}
				EventDelegate.Add(tw.onFinished, on_tween_finished, true);
				tw.Play(forward);
			}
		}
	}

	private GameObject target_object
	{
		get { return (tweenTarget == null) ? gameObject : tweenTarget; }
	}

	private void on_tween_finished()
	{
		if (--m_active == 0 && current == null)
		{
			current = this;
			EventDelegate.Execute(onFinished);
			current = null;
		}
	}
}

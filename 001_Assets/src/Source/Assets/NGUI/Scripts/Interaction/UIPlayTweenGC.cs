using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class has been modified to notify when all of its tweens have finished playing.
//  Change:
//  Added reference to tween method on_tween_finished_listener which is a listener to when a tween as finshed playing.
//  Counting the instances of tween being played through the variables m_active_tween_counter and mActive.
//  Added callback for when a tween has finised playing through the public list onAllTweensFinished. 
//  Callback will fire off when each and every tween has finished playing that this class has found.
/// </summary>

/// <summary>
/// Simple tween starter.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Play Tween(GC)")]
public class UIPlayTweenGC : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public AnimationOrTweenGC.Trigger trigger = AnimationOrTweenGC.Trigger.OnClick;
	public AnimationOrTweenGC.Direction playDirection = AnimationOrTweenGC.Direction.Forward;
	public bool resetOnPlay = false;
	public bool resetIfDisabled = false;
	public bool toggle_if_disabled = false;
	public AnimationOrTweenGC.EnableCondition ifDisabledOnPlay = AnimationOrTweenGC.EnableCondition.DoNothing;
	public AnimationOrTweenGC.DisableCondition disableWhenFinished = AnimationOrTweenGC.DisableCondition.DoNotDisable;
	public bool includeChildren = false;

	// Callback that will be called prior to running the final event (OnFinished)
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public List<EventDelegate> onAllTweensFinished = new List<EventDelegate>();

    #region Obsolete
    [HideInInspector][SerializeField] GameObject eventReceiver;
    [SerializeField][HideInInspector] string callWhenFinished;
    #endregion
    
	/// <summary>
	/// mActive counts the tweens started by the last Play. m_active_tween_counter counts finishes
	/// as they arrive through on_tween_finished_listener.
	/// </summary>
	UITweener[] mTweens;
	bool mStarted = false;
	bool mHighlighted = false;
	int mActive = 0;

    private int m_active_tween_counter = 0;

	void Awake ()
	{
		// When onFinished already holds valid delegates, the legacy receiver is cleared so
		// OnFinished does not report completion by both routes.
		if (eventReceiver != null && EventDelegate.IsValid(onFinished))
		{
			eventReceiver = null;
			callWhenFinished = null;
		}
	}

	void Start () { mStarted = true; if (tweenTarget == null) tweenTarget = gameObject; }

	void OnEnable ()
	{
		if (enabled && trigger == AnimationOrTweenGC.Trigger.OnEnable)
			Play(true);

		// Hover state is re-applied after re-enabling, but only once Start has run.
		if (mStarted && mHighlighted)
			OnHover(UICamera.IsHighlighted(gameObject));
	}

	void OnDisable ()
	{
		if (enabled && toggle_if_disabled)
			Play(false);
	}

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if (trigger == AnimationOrTweenGC.Trigger.OnHover ||
				(trigger == AnimationOrTweenGC.Trigger.OnHoverTrue &&  isOver) ||
				(trigger == AnimationOrTweenGC.Trigger.OnHoverFalse && !isOver) )
			{
				Play(isOver);
			}
			
			// The highlight is recorded even when the trigger does not match, so OnEnable can
			// restore it later.
			mHighlighted = isOver;
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if (trigger == AnimationOrTweenGC.Trigger.OnPress ||
				(trigger == AnimationOrTweenGC.Trigger.OnPressTrue &&  isPressed) ||
				(trigger == AnimationOrTweenGC.Trigger.OnPressFalse && !isPressed) )
			{
				Play(isPressed);
			}
		}
	}

	void OnClick () { if (enabled && trigger == AnimationOrTweenGC.Trigger.OnClick) Play(true); }

	void OnDoubleClick () { if (enabled && trigger == AnimationOrTweenGC.Trigger.OnDoubleClick) Play(true); }

	void OnSelect (bool isSelected)
	{
		if (enabled)
		{
			if (trigger == AnimationOrTweenGC.Trigger.OnSelect ||
				(trigger == AnimationOrTweenGC.Trigger.OnSelectTrue &&  isSelected) ||
				(trigger == AnimationOrTweenGC.Trigger.OnSelectFalse && !isSelected) )
			{
				// Unlike the other handlers, selection always plays forward, even on deselect.
				Play(true);
			}
		}
	}

	void OnActivate (bool isActive)
	{
		if (enabled)
		{
			if (trigger == AnimationOrTweenGC.Trigger.OnActivate ||
				(trigger == AnimationOrTweenGC.Trigger.OnActivateTrue &&  isActive) ||
				(trigger == AnimationOrTweenGC.Trigger.OnActivateFalse && !isActive) )
			{
				Play(isActive);
			}
		}
	}

	void Update ()
	{
		if (disableWhenFinished != AnimationOrTweenGC.DisableCondition.DoNotDisable && mTweens != null)
		{
			bool allFinished = true;
			bool properDirection = true;

			for (int i = 0, imax = mTweens.Length; i < imax; ++i)
			{
				UITweener tw = mTweens[i];

				if (tw.tweenGroup != tweenGroup) continue;

				if (tw.enabled)
				{
					allFinished = false;
					break;
				}

				// This compares raw values, so each DisableCondition value must equal the
				// Direction value it stands for.
				if ((int)tw.direction != (int)disableWhenFinished)
					properDirection = false;
			}

			if (allFinished)
			{
				if (properDirection) NGUITools.SetActive(tweenTarget, false);
				// Clearing mTweens stops this check until the next Play.
				mTweens = null;
			}
		}
	}

	public void Play (bool forward)
	{
		// Counters reset on every Play, so replaying while tweens are still running restarts the
		// count.
		mActive = 0;
        m_active_tween_counter = 0;
        GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;

		if (!NGUITools.GetActive(go))
		{
			// If the object is disabled, don't do anything
			if (ifDisabledOnPlay != AnimationOrTweenGC.EnableCondition.EnableThenPlay)
				return;

			// Enable the game object before tweening it
			NGUITools.SetActive(go, true);
		}

		mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

		if (mTweens.Length == 0)
		{
			// No tweeners found -- should we disable the object?
			if (disableWhenFinished != AnimationOrTweenGC.DisableCondition.DoNotDisable)
				NGUITools.SetActive(tweenTarget, false);
		}
		else
		{
			bool activated = false;

			if (playDirection == AnimationOrTweenGC.Direction.Reverse)
				forward = !forward;

			// Run through all located tween components
			for (int i = 0, imax = mTweens.Length; i < imax; ++i)
			{
				UITweener tw = mTweens[i];

				// If the tweener's group matches, we can work with it
				if (tw.tweenGroup == tweenGroup)
				{
					// Make sure the target game object is active
					if (!activated && !NGUITools.GetActive(go))
					{
						activated = true;
                        NGUITools.SetActive(go, true);
					}

					// Count the number of tweeners to be played
					++mActive;
					// The true argument is NGUI's one-shot flag, so each tween reports back once
					// per Play.
					EventDelegate.Add(tw.onFinished, OnFinished, true);

					if (playDirection == AnimationOrTweenGC.Direction.Toggle)
					{
						// Blindly toggle this tweener
						tw.Toggle();
					}
					else
					{
						// If we're supposed to play the tweener in its current direction, toggling it on each event would be wrong
						if (resetOnPlay || (resetIfDisabled && !tw.enabled))
                        {
							tw.ResetToBeginning();
                        }
                        
						tw.Play(forward);
					}
				}
			}
		}
	}

    private void on_tween_finished_listener(UITweener tween)
    {
        m_active_tween_counter++;
        if (m_active_tween_counter == mActive)
        {
            EventDelegate.Execute(onAllTweensFinished);
        }
    }

	void OnFinished ()
	{
		// Deprecated but maintained for backwards compatibility
		if (--mActive == 0)
		{
            // Delegate callbacks are more straightforward than notifications
			EventDelegate.Execute(onFinished);
			EventDelegate.Execute(onAllTweensFinished);

            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
            }
            // One-time event notification
            eventReceiver = null;
		}
	}
}

// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UIProgressBar (the base of UISlider): a value clamped to 0..1, snapped to numberOfSteps
// when it has more than one. When the value changes, and the bar is enabled and active, onChange runs with
// UIProgressBar.current set (as NGUI, also once at Start). A Filled foregroundWidget shows the value as its fillAmount.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	/// <summary>The bar whose onChange is running.</summary>
	public static UIProgressBar current;

	/// <summary>0 or 1: any value; more: the value snaps to that many evenly spaced steps.</summary>
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	/// <summary>The widget that shows the value (a Filled sprite's fillAmount follows it).</summary>
	public UIWidget foregroundWidget;

	[SerializeField] protected float m_value = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1)
			{
				return Mathf.Round(m_value * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			return m_value;
		}
		set
		{
			Set(value, true);
		}
	}

	/// <summary>Sets the value; with notify, onChange runs when the (stepped) value changed.</summary>
	public void Set(float val, bool notify)
	{
		val = Mathf.Clamp01(val);
		if (m_value == val)
		{
			return;
		}
		float before = value;
		m_value = val;
		if (before == value)
		{
			return;
		}
		ForceUpdate();
		if (notify && current == null && NGUITools.GetActive(this) && EventDelegate.IsValid(onChange))
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	protected virtual void Start()
	{
		if (current == null && onChange != null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
		ForceUpdate();
	}

	/// <summary>Shows the value on the foreground widget.</summary>
	public virtual void ForceUpdate()
	{
		UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
		{
			sprite.fillAmount = value;
		}
	}
}

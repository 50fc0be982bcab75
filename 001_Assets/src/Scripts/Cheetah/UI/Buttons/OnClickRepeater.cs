using UnityEngine;
using System.Collections;

public class OnClickRepeater : MonoBehaviour
{
	public const string ON_CLICK = "OnClick";
	public const string ON_PRESS = "OnPress";
	
	[SerializeField] private float m_delay; // Time to pause before starting the loop
	[SerializeField] private float m_click_rate; // Amount of time between loop iterations
	[SerializeField] private string m_message = ON_CLICK; // The message to call on the game object on a loop
	private bool m_sending;

	public string Message
	{
		get { return m_message; }
		set { m_message = value; }
	}

	public float Delay
	{
		get { return m_delay; }
		set { m_delay = value; }
	}
	
	public float ClickRate
	{
		get { return m_click_rate; }
		set { m_click_rate = value; }
	}
	
    private void OnPress(bool is_pressed)
    {
		// Ignores the OnPress(true) this script sends to its own object, which would otherwise
		// cancel and restart the repeat.
		if (m_sending) return;
		// Any release or new press cancels the running repeat before a new one may start.
		StopAllCoroutines();
		if (is_pressed && gameObject.activeInHierarchy)
		{
			StartCoroutine(repeat_coroutine());
		}
    }
	
	private IEnumerator repeat_coroutine()
	{		
		yield return new WaitForSeconds(m_delay);
		
		while (true)
		{
			if (m_message == ON_PRESS)
			{
				// NGUI does not constantly send a SendMessage(ON_PRESS, false);
				m_sending = true;
				SendMessage(ON_PRESS, true);
				m_sending = false;
			}
			else
			{
				SendMessage(m_message, SendMessageOptions.DontRequireReceiver);
			}
			yield return new WaitForSeconds(m_click_rate);
		}
	}
}

using UnityEngine;
using System.Collections;

// This class is used to set GameObjects to blink in three ways.
// 1) FirstInFirstOut = Blink each object after a certain delay, repeating after a pause.
// 2) LastInAllOut = Enable all objects and then disable them all at the same time.
// 3) OneAtATime = Enable a blink object for a certain amount of time and then disable it.  Once the last item is reached, begin at first again.
public class ObjectBlink : MonoBehaviour
{
	private enum BlinkTypes
	{
		FirstInFirstOut, // Each blink object starts blinking after delayed_start_time.  They will blink on at 0, time_between_enables, time_between_enables*2...
		LastInAllOut, // This will keep all blink objects on until all have been enabled.  Then it will wait time_between_cycles and do it again.
		OneAtATime // Only one object at a time will be enabled for the length of time_enabled.  The object will disappear right as the next one comes up.
	}

	[SerializeField] private GameObject[] m_blinking_objects = null; // Object to be blinked
	[SerializeField] private BlinkTypes m_disable_all_together; // How the objects blink
	[SerializeField] private float m_time_between_cycles = 1.5f; // The pause between blinks
	[SerializeField] private float m_time_between_enables = 1.5f; // The time inbetween the blinking enables
	[SerializeField] private float m_time_enabled = 3.0f; // The amount of time each group is enabled for.
	[SerializeField] private bool m_begin_on_enable = true; // If this is true, the animation will begin as soon as the object becomes enabled.  Versus being told to start from another script
	private bool[] m_objects_starting_phase = null;	// In what phase the artists made the lights in outside of the blink.



	/// <summary>
	/// Awake runs before the first OnEnable, so this snapshot is taken before start_blinking can
	/// change any object. Every array entry must be non-null.
	/// </summary>
	private void Awake()
	{
		// Set the array size to the number of objects in the list
		m_objects_starting_phase = new bool[m_blinking_objects.Length];
		// Save out whether each object is set to the default enabled/disabled value when the game scene starts, so we can reset them.
		for (int i = 0; i < m_blinking_objects.Length; ++i)
		{
			m_objects_starting_phase[i] = m_blinking_objects[i].activeSelf;
		}
	}

	/// <summary>
	/// Each call adds new coroutines. Ones already running keep going until stop_blinking.
	/// </summary>
	public void start_blinking()
	{
		if (m_disable_all_together == BlinkTypes.LastInAllOut)
		{
			// This method will enable all blink objects one after another, then disable them all.  Then it will wait time_between_cycles and do it again.
			StartCoroutine(blink_all_disabled());
		} 
		else if (m_disable_all_together == BlinkTypes.FirstInFirstOut)
		{
			// Staggered starts: with time_between_enables 1.5 and three objects, they first turn
			// on at 0, 1.5 and 3 seconds. Each then repeats every time_enabled +
			// time_between_cycles (3 + 1.5 = 4.5 s).
			for (int i = 0; i < m_blinking_objects.Length; ++i)
			{
				// This method will keep the blink objects on after one another after a certain delay.
				StartCoroutine(blink_individual_disabling(m_blinking_objects[i], m_time_between_enables * i, m_time_enabled));
			}
		} 
		else if (m_disable_all_together == BlinkTypes.OneAtATime)
		{
			StartCoroutine(blink_one_at_a_time());
		}
	}

	/// <summary>
	/// StopAllCoroutines also ends the nested blink coroutines, so an object cut off mid-blink is
	/// restored from the snapshot rather than left on.
	/// </summary>
	public void stop_blinking()
	{
		// Stop all the blinks currently executing and reset the objects back to their starting position
		StopAllCoroutines();
		for (int i = 0; i < m_blinking_objects.Length; ++i)
		{
			m_blinking_objects[i].SetActive(m_objects_starting_phase[i]);
		}
	}

	private void OnEnable()
	{
		// Start blinking as soon as this script becomes enabled offer being disabled.
		if (m_begin_on_enable)
		{
			start_blinking();
		}
	}

	/// <summary>
	/// Restores the starting states on disable, so the next enable begins from the scene's original
	/// layout.
	/// </summary>
	private void OnDisable()
	{
		stop_blinking();
	}

	private IEnumerator blink(GameObject target, float time_enabled)
	{
		// Enable the given target, wait for time_enabled, disable the target.  Return control once the wait is over.
		target.SetActive(true);
		yield return new WaitForSeconds(time_enabled);
		target.SetActive(false);
	}

	/// <summary>
	/// Needs at least one object. The counter wraps to 0 after the last, so three objects run 0, 1,
	/// 2, 0...
	/// </summary>
	private IEnumerator blink_one_at_a_time() 
	{
		int counter = 0;
		// Infinite loop.  Run blink method, wait till it returns, move on to next object, when the end is reached, begin again at first.
		while (true)
		{
			// Waiting on the nested blink means the next object is enabled only after the previous
			// one has been disabled.
			yield return StartCoroutine(blink(m_blinking_objects[counter], m_time_enabled));
			++counter;
			if (counter >= m_blinking_objects.Length)
			{
				counter = 0;
			}
		}
	}

	private IEnumerator blink_individual_disabling(GameObject target, float delayed_start, float time_enabled)
	{
		// Start after a delayed_start amount of time.  
		yield return new WaitForSeconds(delayed_start);

		// Infinite loop
		while (true)
		{
			// Enable the given target, wait for time_enabled, disable the target.  Return control once the wait is over.
			yield return StartCoroutine(blink(target, time_enabled));
			// Once blink returns, wait time_between_cycles
			yield return new WaitForSeconds(m_time_between_cycles);
		}
	}

	/// <summary>
	/// The wait follows every enable, including the last. With three objects at 1.5 s, the last
	/// turns on at 3 s and all turn off at 4.5 s, then time_between_cycles passes.
	/// </summary>
	private IEnumerator blink_all_disabled()
	{
		while (true)
		{
			// Enable ALL objects, turning on each one with a certain pause between enables
			for (int i = 0; i < m_blinking_objects.Length; ++i)
			{
				m_blinking_objects[i].SetActive(true);
				yield return new WaitForSeconds(m_time_between_enables);
			}
			for (int i = 0; i < m_blinking_objects.Length; ++i)
			{
				m_blinking_objects[i].SetActive(false);
			}
			yield return new WaitForSeconds(m_time_between_cycles);
		}
	}
}

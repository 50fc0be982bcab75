/*
 * Binds a UISlider to the master volume: Start sets eleven steps, loads the current volume into
 * the slider, and then writes every later slider change back to Sound.
 */
using UnityEngine;

[RequireComponent (typeof (UISlider))]
public class VolumeSlider : MonoBehaviour {
	private const int NUM_OF_VOLUME_LEVELS = 11;
	private UISlider m_volume_slider;

	void Start () {
		m_volume_slider = GetComponent<UISlider>();
		m_volume_slider.numberOfSteps = NUM_OF_VOLUME_LEVELS;
		m_volume_slider.value = Sound.Instance.MasterVolume;
		EventDelegate.Add(m_volume_slider.onChange, on_volume_slider_changed_listener);
	}

	void on_volume_slider_changed_listener () {
		Sound.Instance.MasterVolume = m_volume_slider.value;
	}

}

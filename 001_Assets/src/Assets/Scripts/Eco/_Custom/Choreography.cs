using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Choreography : MonoBehaviour {
	public struct Options {
		public BezierPath.Options BezierOptions;
		public Options[] SubOptions;
		public Transform ChoreographyOrigin;
		public Vector3 ChoreographyOriginOffset;
		public UIAtlas Atlas;
		public ResourceID WidgetID;
		public string SpriteName;
		public string Text;
		public float ShowDelay;
		public bool HideTargetAfterLand;
		public bool ScreenSpace;
		public bool DestroyOnFinish;
	}
	/// <summary>
	/// These static events are shared by every choreography. Each listener filters for its own
	/// sub-choreographies.
	/// </summary>
	protected static event Action<Choreography> on_finished_event;
	protected static event Action<Choreography> on_destroy_event;

	[SerializeField] protected UITweener[] m_tweens_show;
	[SerializeField] protected UITweener[] m_tweens_path;
	[SerializeField] protected UITweener[] m_tweens_land;
	[SerializeField] protected List<Choreography> m_sub_choreography;
	[SerializeField, Range(0.01f, 10.0f)] protected float m_min_scale = 1.0f;
	[SerializeField, Range(0.01f, 10.0f)] protected float m_max_scale = 1.0f;
	[SerializeField] protected BezierPath m_bezier;
	[SerializeField] protected UILabel m_label;
	[SerializeField] protected WidgetIcon2D m_icon;
	[SerializeField] protected Transform m_widget_attach;
	[SerializeField] protected float m_show_delay;
	[SerializeField] protected bool m_hide_target_after_land;
	[SerializeField] protected bool m_screen_space;
	[SerializeField] private Sound.SerializableSoundData m_on_bezier_play_sound;
	[SerializeField] private Sound.SerializableSoundData m_on_bezier_finish_sound;
	[SerializeField, Range(-179,179)] protected float m_random_rotation;

	protected Transform m_transform;
	protected bool m_playing;
	protected Options m_options = new Options();

	/// <summary> Gets a value indicating whether this <see cref="Choreography"/> is playing; play sub-choreography if happening. </summary>
	public bool Playing { get { 
		// Counts as playing while any sub-choreography still plays, checked at every depth.
		if (m_sub_choreography != null) {
			for (int i = m_sub_choreography.Count, j=0; j<i; ++j) {
				if (m_sub_choreography[j].Playing) { return true; }
			}
		}
		return m_playing; } }

	/// <summary> Gets and sets the bezier path. </summary>
	public BezierPath BezierPath { get { return m_bezier; } set { m_bezier = value; } }

	/// <summary> Plays animation sequence with default parameters. </summary>
	public void play() { play(new Options()); }

	/// <summary> Plays animation sequence using bezier parameters with no extra parameters. </summary>
	/// <remarks> Most commonly used method for plays that don't require options. </remarks>
	public virtual void play(Action on_bezier_finished_listener) {
		BezierPath.Options options = new BezierPath.Options();
		options.OnFinishedEvent += on_bezier_finished_listener;
		play(options);
	}

	/// <summary> Plays animation sequence using bezier parameters. </summary>
	public virtual void play(BezierPath.Options bezier_options) { play(new Options(){BezierOptions=bezier_options}); }

	/// <summary> Plays animation sequence using all parameters. </summary>
	public virtual void play(Options options) {
		m_playing = true;
		gameObject.SetActive(true); //  Bezier-path is attached to this one's gameObject.
		reset_to_begining(options);
		StartCoroutine(wait_to_show_coroutine());
	}

	/// <summary> Resets the bezier target to the beginning of its tweens. </summary>
	public void reset_to_begining() { reset_to_begining(new Options()); }

	/// <summary> Resets the bezier target to the beginning of its tweens using all available parameters. </summary>
	public void reset_to_begining(Options options) {
		m_options = options;

		// The cast to Vector2 drops the screen depth, so z becomes 0.
		if (!m_options.ScreenSpace && !m_screen_space && m_options.ChoreographyOrigin != null) {
			Vector3 world_point = UICamera.mainCamera.WorldToScreenPoint(m_options.ChoreographyOrigin.position + m_options.ChoreographyOriginOffset);
			gameObject.transform.position = (Vector2)UICamera.mainCamera.ScreenToWorldPoint(world_point);
		}

		if (m_label != null) {
			// An empty Text hides the label by alpha only and leaves its old text in place.
			if (!string.IsNullOrEmpty(m_options.Text)) {
				m_label.text = m_options.Text;
				m_label.alpha = 1.0f;
			}
			else {
				m_label.alpha = 0.0f;
			}
		}
		if (m_icon != null) {
			m_icon.change_sprite(m_options.SpriteName, m_options.Atlas);
			m_icon.Sprite.alpha = 1.0f;
		}
		if (m_widget_attach != null) {
			UIHelper.attach_widget(m_options.WidgetID, m_widget_attach);
		}
		if (m_tweens_land != null) {
			for (int i = m_tweens_land.Length, j = 0; j < i; ++j) { m_tweens_land[j].ResetToBeginning(); }
		}
		if (m_tweens_path != null) {
			for (int i = m_tweens_path.Length, j = 0; j < i; ++j) { m_tweens_path[j].ResetToBeginning(); }
		}
		if (m_tweens_show != null) {
			for (int i = m_tweens_show.Length, j = 0; j < i; ++j) { m_tweens_show[j].ResetToBeginning(); }
		}
		// m_bezier and its Target are required from here on.
		m_bezier.reset_to_beginning(m_options.BezierOptions);
		// The target stays hidden through the delay; on_show turns it back on.
		if (m_options.ShowDelay > 0 || m_show_delay>0) { m_bezier.Target.gameObject.SetActive(false); }
		if (m_random_rotation != 0) {
			// Adds a random z rotation between 0 and m_random_rotation degrees, so -30 gives
			// -30..0.
			m_bezier.Target.transform.Rotate(0,0,m_random_rotation < 0 ? UnityEngine.Random.Range(m_random_rotation, 0) : UnityEngine.Random.Range(0, m_random_rotation));
		}
		// Random scale applies only when both bounds differ from 1.
		if (m_min_scale != 1 && m_max_scale != 1) {
			float temp = UnityEngine.Random.Range(m_min_scale, m_max_scale);
			m_bezier.Target.transform.localScale = new Vector3(temp,temp,temp);
		}
	}

	/// <summary> Calculates the duration, excluding sub-choreography. </summary>
	public float calculate_duration(Options options) {
		// Show delay + show tweens + land tweens + bezier Duration, e.g. 0.5 + 0.3 + 0.2 + 1.0 =
		// 2.0 s. Path tweens run alongside the bezier, so they are not added.
		float delay = m_options.ShowDelay > 0 ? m_options.ShowDelay : m_show_delay;
		delay += UIHelper.get_tween_duration(m_tweens_show);
		delay += UIHelper.get_tween_duration(m_tweens_land);
		delay += m_bezier.Duration;
		return delay;
	}

	/// <summary> Sets the static event listeners. Using statics so they can be shared between multiple choreography sequences. </summary>
	protected virtual void set_listeners() {
		// Subscribed in Awake and removed in OnDestroy, so the static events never hold a
		// destroyed instance.
		on_finished_event += on_finished_listener;
		on_destroy_event += on_destroy_listener;
	}
	
	/// <summary> Removes the static event listeners. </summary>
	protected virtual void remove_listeners() {
		on_finished_event -= on_finished_listener;
		on_destroy_event -= on_destroy_listener;
	}
	
	/// <summary> Shows the choreography, will activate target. </summary>
	protected virtual void on_show() {
		if (!m_bezier.Target.gameObject.activeSelf) {
			m_bezier.Target.gameObject.SetActive(true);
		}
	}

	/// <summary> All sub-choreography must be finished before final finish is called. </summary>
	protected virtual bool on_finished() { 
		// The own flag is cleared first so Playing reflects only the subs. A later sub finish
		// re-enters here through on_finished_listener.
		m_playing = false;
		if (Playing) { return false; }

		//  Tell everyone we're done, this is static-event, it's shared by everyone.
		if (on_finished_event != null) { on_finished_event(this); }

		// The destroy is deferred to the end of the frame, so the reset below still runs.
		if (m_options.DestroyOnFinish) { UnityEngine.Object.Destroy(gameObject); }
		m_options = new Options();
		return true;
	}

	private IEnumerator wait_to_show_coroutine() {
		//  Wait until we are ready to show.
		yield return new WaitForSeconds(m_options.ShowDelay > 0 ? m_options.ShowDelay : m_show_delay);
		on_show();

		//  Start any sub-choreographies after the reset-wait has finished.
		if (m_sub_choreography != null) {
			for (int i = 0; i < m_sub_choreography.Count; ++i) {
				// Sub options match by index; missing entries get defaults.
				Options sub_params = m_options.SubOptions != null && i < m_options.SubOptions.Length ? m_options.SubOptions[i] : new Options();
				m_sub_choreography[i].play(sub_params);
			}
		}

		//  Turn on planing tweens.
		UITweener final_tween = UIHelper.play_tweens(m_tweens_show);
		// The path starts when the last show tween ends, or at once if there is none.
		if (final_tween != null) { GameHelper.wait_to_call(this, play_path, final_tween.delay + final_tween.duration); }
		else { play_path(); }
	}

	private void play_path() {
		// The handler is added to this instance's copy of the options, so the caller's options
		// never keep it.
		m_options.BezierOptions.OnFinishedEvent += on_bezier_finished;

		MonoBehaviourSingleton<Sound>.Instance.play_sfx(m_on_bezier_play_sound);
		m_bezier.play(m_options.BezierOptions);

		UIHelper.play_tweens(m_tweens_path);
		if (m_random_rotation != 0) {
			UIHelper.begin_rotation(m_bezier.Target, m_bezier.Duration, m_bezier.Target.transform.localRotation.eulerAngles, Vector3.zero);
		}
	}

	private void on_bezier_finished() {
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(m_on_bezier_finish_sound);
		UITweener final_tween = UIHelper.play_tweens(m_tweens_land);
		if (final_tween != null) { GameHelper.wait_to_call(this, on_land_finished, final_tween.delay + final_tween.duration); }
		else { on_finished(); }
	}
	
	private void on_land_finished() {
		if (m_hide_target_after_land || m_options.HideTargetAfterLand) { m_bezier.Target.gameObject.SetActive(false); }
		on_finished();
	}

	private void on_finished_listener(Choreography choreography) {
		// A finish from a sub only counts once this one's own path is done and it is still active.
		if (m_playing || !gameObject.activeSelf) { return; }
		if (m_sub_choreography != null && m_sub_choreography.Contains(choreography)) { on_finished(); }
	}

	private void on_destroy_listener(Choreography choreography) {
		if (m_sub_choreography != null && m_sub_choreography.Contains(choreography)) {
			m_sub_choreography.Remove(choreography);
		}
	}

	private void OnDestroy() { 
		remove_listeners();
		//  Tell everyone we're done, this is static-event, it's shared by everyone.
		if (on_destroy_event != null) { on_destroy_event(this); }
	}

	protected virtual void Awake() {
		m_transform = transform;
		set_listeners();
	}
}

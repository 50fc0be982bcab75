/*
 * Announces each flyoff through shared static events when its target is shown and when it
 * finishes, and deactivates its GameObject on finish.
 */
using UnityEngine;
using System;

public class FlyoffBase : Choreography {
	public static event Action<FlyoffBase> on_show_event;
	public static event Action<FlyoffBase> on_dismiss_event;

	public ResourceID ResourceID { get; set; }
	[SerializeField] private FlyoffDepth m_depth;
	public FlyoffDepth Depth { get { return m_depth; } }
	public virtual float Duration { get { return calculate_duration(new Choreography.Options()); } }

	public override void play(Choreography.Options options) { base.play(options); }
	protected override void on_show() { base.on_show(); if (on_show_event != null) { on_show_event(this); } }
	protected override bool on_finished() { 
		// The base returns false while a sub-choreography still plays, so hiding and the dismiss
		// event wait for a later call that succeeds.
		if (!base.on_finished()) { return false; }
		gameObject.SetActive(false);
		if (on_dismiss_event != null) { on_dismiss_event(this); } 
		return true;
	}
}

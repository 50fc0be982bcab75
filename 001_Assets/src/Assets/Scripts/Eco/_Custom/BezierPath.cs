using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class BezierPath : MonoBehaviour {	
	public struct Options {
		public object Start;
		public object End;
		public Vector3 JitterStart;
		public Vector3 JitterWaypoints;
		public Vector3 JitterEnd;
		public float? T_Start;
		public float? T_End;
		public float Duration;
		public bool IsEndMoving;
		public bool FaceNextPoint;
		public bool LookAtPath;

		public event Action OnPlayEvent;
		public event Action OnFinishedEvent;
		internal void execute_on_play_event() { if (OnPlayEvent != null) { OnPlayEvent(); } }
		internal void execute_on_finished_event() { if (OnFinishedEvent != null) { OnFinishedEvent(); } }
	}
	private const string CONTROL_POINT = "ControlPoint";
	[SerializeField, Range(0.0f, 1.0f)]float m_t;
	[SerializeField, HideInInspector]Vector3[] m_points;
	[SerializeField, HideInInspector]List<Transform> m_transforms;
	[SerializeField]Transform m_target;
	[SerializeField]bool m_look_at_path;
	[SerializeField]float m_duration;
	[SerializeField, Range(3.0f, 40.0f)]int m_num_points = 3;
	[SerializeField]Vector3 m_jitter_start = Vector3.zero;
	[SerializeField]Vector3 m_jitter_waypoints = Vector3.zero;
	[SerializeField]Vector3 m_jitter_end = Vector3.zero;
	private Options m_options = new Options();

	/// <summary> True when the path is playing; false otherwise. </summary>
	public bool Playing { get; private set; }

	/// <summary> Duration in seconds to play; zero will play with a deltaTime-multiplier of 1.0f which is usually 1 second. </summary>
	public float Duration { get { return m_options.Duration > 0 ? m_options.Duration : m_duration; } }

	/// <summary> Gets and sets the points that control the shape of the bezier path; setting these will refresh the transforms. </summary>
	public Vector3[] Points { get { return m_points; } set { m_points = value; m_num_points = m_points.Length; refresh_transforms(); }}

	/// <summary> Gets and sets the target (usually animating GameObject). </summary>
	public Transform Target { get { return m_target; } set { m_target = value; }}

	/// <summary> Clamps the jitter values to number greater than zero. </summary>
	public void validate_jitter() { MathHelper.abs(ref m_jitter_start); MathHelper.abs(ref m_jitter_waypoints);}

	/// <summary> 
	/// Finds and resizes transforms to match the other array variables -- userful for resizing after changes in
	/// editor properties. Points may be empty.
	/// </summary>
	public void validate_transforms(bool use_transforms = true) {
		// Nothing is rebuilt while the point array exists and the child count already matches the
		// point count.
		if (m_points != null && m_transforms != null && m_num_points == m_transforms.Count) { return; }
		m_transforms = new List<Transform>();
		m_transforms.AddRange(GetComponentsInChildren<Transform>(true));
		m_transforms.Remove(transform);
		for (int i = 0; i < m_transforms.Count; ++i) {
			// Every other child, nested ones included, is destroyed: anything not named with the
			// prefix or lacking a BezierControlPoint.
			if (m_transforms[i].name.IndexOf(CONTROL_POINT) != 0 || m_transforms[i].GetComponent<BezierControlPoint>() == null) {
				DestroyImmediate(m_transforms[i].gameObject);
			}
		}

		m_transforms.RemoveAll(x=>x==null);
		// Sorting by name restores index order, because new children get a two-digit suffix
		// ("ControlPoint03").
		m_transforms.Sort((x,y)=>x.name.CompareTo(y.name));
		// Control points beyond the point count are destroyed.
		for (int i = m_num_points; i < m_transforms.Count; ++i) {
			DestroyImmediate(m_transforms[i].gameObject);
		}
		m_transforms.RemoveAll(x=>x==null);
		for (int i = 0; i < m_num_points; ++i) {
			if (i >= m_transforms.Count) {
				GameObject temp = new GameObject(CONTROL_POINT + i.ToString("00"));
				temp.transform.parent = transform;
				GameHelper.reset_locals(temp.transform);
				temp.AddComponent<BezierControlPoint>().BezierPath = this;
				m_transforms.Add(temp.transform);
			}
		}
	}

	/// <summary> Gets the position attribut at "t". </summary>
	/// <param name="t">A time "t" on the path represented as a value between zero and one.</param>
	public Vector3 get_position(float t) {
		Vector3 position = Vector3.zero;
		Vector3 direction = Vector3.zero;

		evaluate(t, out position, out direction);
		return position;
	}

	/// <summary> Refreshes the array of points that are used to define the bezier path, based on the current transforms that define the path. </summary>
	public void refresh_points() {
		// Needs at least as many transforms as points; call validate_transforms first if the count
		// may have changed.
		m_points = new Vector3[m_num_points];
		for (int i = 0; i < m_num_points; ++i) {
			m_transforms[i].localScale = Vector3.one;
			m_transforms[i].localRotation = Quaternion.identity;
			m_points[i] = m_transforms[i].transform.localPosition;
		}
	}

	/// <summary> Refreshes the transforms (child game objects) that define the bezier path, based on the current array of path-defining points. </summary>
	/// <seealso cref="refresh_points"/>
	public void refresh_transforms() {
		validate_transforms();
		for (int i = 0; i < m_num_points; ++i) {
			m_transforms[i].localScale = Vector3.one;
			m_transforms[i].localRotation = Quaternion.identity;
			m_transforms[i].transform.localPosition = m_points[i];
		}
	}

	/// <summary> Moves the target to the beginning of the bezier curve. </summary>
	public void reset_to_beginning(Options bezier_params) {
		m_options = bezier_params;
		refresh_start();
		refresh_end();
		evaluate(0.0f);
	}

	/// <summary> Plays the animation along the bezier curve using the Target. </summary>
	public void play(Options bezier_params) {
		gameObject.SetActive(true);
		// Restarting cancels any run in progress, and that run's finished event never fires.
		StopAllCoroutines();
		reset_to_beginning(bezier_params);
		StartCoroutine(play_coroutine());
	}

	private void apply_waypoint_jitter() {
		// Interior points only; first and last come from refresh_start and refresh_end. Jitter
		// from Options wins over the serialized jitter.
		if (m_jitter_waypoints == Vector3.zero && m_options.JitterWaypoints == Vector3.zero) { return; }
		for (int i = 1; i < m_num_points - 1; ++i) {
			// Re-read from the transform before jittering, so one play's jitter does not stack
			// onto the next.
			m_points[i] = m_transforms[i].transform.localPosition;
			if (m_options.JitterWaypoints != Vector3.zero) { MathHelper.jitter(ref m_points[i], m_options.JitterWaypoints); }
			else if (m_jitter_waypoints != Vector3.zero) { MathHelper.jitter(ref m_points[i], m_jitter_waypoints); }
		}
	}

	private void refresh_start() {
		//  Apply the custom start position.
		if (m_options.Start != null) {
			// Start may be a Transform or a Vector3, given in world space and stored local to this
			// path. Any other type is ignored.
			if (m_options.Start is Transform) { m_points[0] = transform.InverseTransformPoint((m_options.Start as Transform).position); }
			else if (m_options.Start is Vector3?) { m_points[0] = transform.InverseTransformPoint((m_options.Start as Vector3?).Value); }
		}

		//  Apply jitter onto the start position.
		if (Playing) {
			if (m_options.JitterStart != Vector3.zero) { MathHelper.jitter(ref m_points[0], m_options.JitterStart); }
			else if (m_jitter_start != Vector3.zero) { MathHelper.jitter(ref m_points[0], m_jitter_start); }
		}
	}

	private void refresh_end() {
		if (m_options.End == null) { return; }
		if (m_options.End is Transform) { m_points[m_points.Length - 1] = transform.InverseTransformPoint((m_options.End as Transform).position); }
		else if (m_options.End is Vector3?) { m_points[m_points.Length - 1] = transform.InverseTransformPoint((m_options.End as Vector3?).Value); }
		if (Playing) {
			if (m_options.JitterEnd != Vector3.zero) { MathHelper.jitter(ref m_points[m_points.Length-1], m_options.JitterEnd); }
			else if (m_jitter_end != Vector3.zero) { MathHelper.jitter(ref m_points[m_points.Length - 1], m_jitter_end); }
		}
	}
	
	private IEnumerator play_coroutine() {
		Playing = true;
		m_options.execute_on_play_event();

		refresh_start();
		apply_waypoint_jitter();
		
		// Rate of t per second. With a Duration of 0 it is 1, so t = 1 takes one second.
		float dt = (1.0f / (Duration > 0 ? Duration : 1.0f));
		float t = m_options.T_Start.HasValue ? m_options.T_Start.Value : 0.0f;
		// Any t of 1 or more holds the target on the last point, so the default end of 1.75 rests
		// there. With Duration 2 the run takes 3.5 s, the last 1.5 s of it at the end.
		float t_end = m_options.T_End.HasValue ? m_options.T_End.Value : 1.75f;
		// A do-while evaluates at least one frame even when T_Start is already past t_end.
		do {
			evaluate(t);
			t += Time.deltaTime * dt;
			yield return null;
		} while (t < t_end);
		// The loop overshoots by up to one frame's step, so snap exactly to t_end.
		evaluate(t_end);
		gameObject.SetActive(false);
		Playing = false;
		m_options.execute_on_finished_event();
		// Clears the listeners of this run, so the next play needs fresh options.
		m_options = new Options();
	}

	private void evaluate(float t) {
		if (m_target == null) { return; }

		Vector3 position = Vector3.zero;
		Vector3 direction = Vector3.zero;
		evaluate(t, out position, out direction);
		m_target.localPosition = position;
		if (m_look_at_path || m_options.LookAtPath) {
			m_target.rotation = Quaternion.LookRotation(direction);
		}
		else if (m_options.FaceNextPoint) {
			Vector3 temp = m_target.localScale;
			// Mirrors only the x scale toward the direction of travel and keeps its size.
			m_target.localScale = new Vector3(Mathf.Abs(temp.x) * (direction.x < 0.0f ? -1 : 1), temp.y, temp.z);
		}
	}

	private void evaluate(float raw_t, out Vector3 position, out Vector3 direction) {
		// t is split into one slice per point. Example with 4 points: t = 0.6 gives raw 2.4, slice
		// 2 at 0.4 along it. Needs at least 2 points.
		raw_t *= m_points.Length;
		int t = Mathf.Clamp(Mathf.FloorToInt(raw_t), 0, m_points.Length - 1);
		float inner_t = raw_t - t;

		Vector3 c0 = Vector3.zero;
		Vector3 c1 = Vector3.zero;
		Vector3 control = Vector3.zero;
		// The first and last slices are straight lines between an end point and the midpoint next
		// to it.
		if (t == 0) {
			c0 = m_points[0];
			c1 = (m_points[1] + m_points[0]) * 0.5f;
			position = Vector3.Lerp(c0, c1, inner_t);
			direction = c1 - c0;
		}
		else if (t == m_points.Length - 1) {
			int i = m_points.Length - 1;
			c0 = (m_points[i - 1] + m_points[i]) * 0.5f;
			c1 = m_points[i];
			position = Vector3.Lerp(c0, c1, inner_t);
			direction = c1 - c0;
		}
		else {
			// On the last curved slice, the end is re-read every frame from Options.End so it can
			// follow a moving target.
			if (m_options.IsEndMoving && t == m_num_points - 2) { refresh_end(); }
			// Middle slices are quadratic curves from midpoint to midpoint, pulled toward the
			// point between them. This keeps neighbouring slices joined.
			c0 = (m_points[t - 1] + m_points[t]) * 0.5f;
			c1 = (m_points[t + 1] + m_points[t]) * 0.5f;
			control = m_points[t];
			position = bezier_interpolate(c0, c1, control, inner_t);
			direction = bezier_direction(c0, c1, control, inner_t);
		}
	}

	private Vector3 bezier_direction(Vector3 start, Vector3 end, Vector3 control, float t) {
		// Derivative of the quadratic curve: 2(1-t)(control-start) + 2t(end-control), expanded.
		return ((start * 2.0f) - (control * 4.0f) + (end * 2.0f)) * t + (control * 2.0f) - (start * 2.0f);
	}

	private Vector3 bezier_interpolate(Vector3 start, Vector3 end, Vector3 control, float t) {
		float ta = 1.0f - t;
		// Quadratic Bezier: (1-t)^2*start + 2(1-t)t*control + t^2*end.
		return ta * ta * start + 2.0f * ta * t * control + t * t * end;
	}
}

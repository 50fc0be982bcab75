// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's TweenRotation: turns the transform's localRotation from the Euler angles `from` to `to`
// (the angles are interpolated, so 0 -> 720 spins twice).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(lerp(from, to, factor));
	}
}

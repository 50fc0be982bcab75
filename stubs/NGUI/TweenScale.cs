// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's TweenScale: scales the transform's localScale from `from` to `to`.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = lerp(from, to, factor);
	}
}

/// <summary> Helpers over arrays of NGUI tweens. </summary>
public static class TweenHelper
{
	/// <summary> Plays every tween forward or in reverse (from its start when reset_to_beginning); returns the one that
	/// ends last (its onFinished marks the end of the group), or null when there is none. </summary>
	public static UITweener play_tweens(UITweener[] tweens, bool forward, bool reset_to_beginning)
	{
		if (tweens == null)
		{
			return null;
		}

		UITweener last_tween = null;
		for (int i = 0; i < tweens.Length; ++i)
		{
			UITweener tween = tweens[i];
			if (tween == null)
			{
				continue;
			}

			if (reset_to_beginning)
			{
				tween.ResetToBeginning();
			}

			tween.Play(forward);

			if (last_tween == null || tween.delay + tween.duration > last_tween.delay + last_tween.duration)
			{
				last_tween = tween;
			}
		}

		return last_tween;
	}

	public static void reset_tweens(UITweener[] tweens)
	{
		if (tweens == null)
		{
			return;
		}

		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i] != null)
			{
				tweens[i].ResetToBeginning();
			}
		}
	}

	public static void set_tweens_enabled(UITweener[] tweens, bool enabled)
	{
		if (tweens == null)
		{
			return;
		}

		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i] != null)
			{
				tweens[i].enabled = enabled;
			}
		}
	}
}

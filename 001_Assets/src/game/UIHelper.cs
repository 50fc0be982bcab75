using System;
using UnityEngine;

public class UIHelper : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_forced_dynamic_font_generators;

    private void Start()
    {
        // There's a dynamic font atlas bug that forces the font to be
        // regenerated every time a scene is loaded, even if it already exists. 
        GameHelper.wait_to_call(this, () =>
        {
            // This runs after the wait, so the generators stay active until then. The array must
            // be set, because Array.ForEach throws on null.
            Array.ForEach(m_forced_dynamic_font_generators, x => x.SetActive(false));
        });
    }

    // Plays the tweens forward; returns the one that ends last (null when there is none).
    public static UITweener play_tweens(UITweener[] tweens)
    {
        return TweenHelper.play_tweens(tweens, true, false);
    }

    // The time until the last of the tweens ends (delay plus duration).
    public static float get_tween_duration(UITweener[] tweens)
    {
        float duration = 0.0f;
        // A null array and null entries are skipped, and an empty array gives 0. Delay 0.5 with
        // duration 1 and delay 0 with duration 1.2 give 1.5.
        for (int i = 0; tweens != null && i < tweens.Length; ++i)
        {
            if (tweens[i] != null && tweens[i].delay + tweens[i].duration > duration)
            {
                duration = tweens[i].delay + tweens[i].duration;
            }
        }
        return duration;
    }

    // Puts a new instance of the widget resource under the attach point, in place of the one attached before.
    public static void attach_widget(ResourceID widget_id, Transform attach_point)
    {
        // Invalid input returns early, which leaves the existing children in place.
        if (widget_id == null || !widget_id.IsValid || attach_point == null)
        {
            return;
        }

        // Destroy is deferred to the end of the frame, so the old children still exist alongside
        // the new one for the rest of this frame.
        for (int i = attach_point.childCount - 1; i >= 0; --i)
        {
            Destroy(attach_point.GetChild(i).gameObject);
        }
        MonoBehaviourSingleton<ResourceManager>.Instance.create(widget_id, attach_point);
    }

    // Turns the target's local rotation from one set of euler angles to another (the short way) over the duration.
    public static void begin_rotation(Transform target, float duration, Vector3 from_euler_angles, Vector3 to_euler_angles)
    {
        // Stopping the coroutine under the same target and key first means a new rotation replaces
        // a running one instead of competing with it.
        CoroutineManager.Instance.stop_coroutine(target, "UIHelper.begin_rotation");
        CoroutineManager.Instance.start_coroutine(target, "UIHelper.begin_rotation", rotation_coroutine(target, duration, from_euler_angles, to_euler_angles));
    }

    private static System.Collections.IEnumerator rotation_coroutine(Transform target, float duration, Vector3 from_euler_angles, Vector3 to_euler_angles)
    {
        Vector3 delta = to_euler_angles - from_euler_angles;
        // Each axis is wrapped into -180 to 180 so the turn goes the short way. From 10 to 350,
        // the delta 340 becomes -20. The +540 handles C#'s negative remainders: -340 becomes 20.
        delta = new Vector3(((delta.x % 360.0f) + 540.0f) % 360.0f - 180.0f, ((delta.y % 360.0f) + 540.0f) % 360.0f - 180.0f, ((delta.z % 360.0f) + 540.0f) % 360.0f - 180.0f);
        // The loop stops if the target is destroyed. A duration of zero or less skips straight to
        // the final angles.
        for (float time = 0.0f; time < duration && target != null; time += Time.deltaTime)
        {
            target.localRotation = Quaternion.Euler(from_euler_angles + delta * (time / duration));
            yield return null;
        }
        if (target != null)
        {
            // Snap to the exact end angles, since the last frame's fraction stays below 1.
            target.localRotation = Quaternion.Euler(to_euler_angles);
        }
    }
}

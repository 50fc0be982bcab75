/*
 * Moves the object's y position along a repeating triangle wave between m_max_amplitude and
 * m_min_amplitude, one full cycle per m_pulse_interval seconds. Updates are skipped while the
 * interval is zero.
 */
using UnityEngine;

public class PulsateBehavior : MonoBehaviour
{
    [SerializeField] float m_pulse_interval     = 1.75f;
    [SerializeField] float m_min_amplitude      = 0.0f;
    [SerializeField] float m_max_amplitude      = 0.5f;

    Transform m_transform;

    void Awake()
    {
        m_transform = transform;
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (MathHelper.is_zero(m_pulse_interval))
        {
            Debug.LogError("m_pulse_interval is zero!", this);
        }
    }

    void Update()
    {
        if (MathHelper.is_zero(m_pulse_interval))
        {
            return;
        }

        // With an interval of 1.75: t=0 gives ratio 1, t=0.875 gives 0, and t=1.3125 gives 0.5.
        float ratio = Mathf.Abs((((Time.time % m_pulse_interval) / m_pulse_interval) - 0.5f) * 2.0f);
        TransformUtil.set_y_pos(m_transform, m_min_amplitude + (m_max_amplitude - m_min_amplitude) * ratio);
    }
}

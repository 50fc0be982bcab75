/*
 * Sets this object's local y scale once in Awake from the screen's height-to-width ratio, fitting
 * a background height to the space left below a banner; the x and z scale are kept.
 */
using UnityEngine;

public class PuzzleBoardScaleHeight : MonoBehaviour
{
    [SerializeField]
    float m_base_height = 1024f;

    [SerializeField]
    float m_banner_height = 80.5f;

    [SerializeField]
    float m_base_aspect_ratio = 1.65f;

    [SerializeField]
    float m_bg_height = 671.2029f;

    [SerializeField]
    float m_bg_offset_y = 28f;

    void Awake()
    {
        // Example at the base ratio 1.65: the full height stays 1024, so 512 - 80.5 + 28 = 459.5,
        // and 459.5 / (671.2029 / 2) gives a y scale of about 1.37.
        float aspect_ratio = (float) Screen.height / (float) Screen.width;
        
        float scale_height_ratio = aspect_ratio / m_base_aspect_ratio;
        float new_full_height = Mathf.RoundToInt(m_base_height * scale_height_ratio);
        float new_banner_relative_height = ((new_full_height * 0.5f) - m_banner_height) + m_bg_offset_y;

        float scale_mult = new_banner_relative_height / (m_bg_height * 0.5f);

        Transform my_xform = this.transform;
        Vector3 temp_scale = my_xform.localScale;
        temp_scale.y = scale_mult;
        my_xform.localScale = temp_scale;
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if (Mathf.Approximately(m_base_aspect_ratio, 0f))
            Debug.LogError("m_base_aspect_ratio cannot be 0.", this);

        if (Mathf.Approximately(m_bg_height, 0f))
            Debug.LogError("m_bg_height cannot be 0.", this);

        if (m_base_height <= 1f)
            Debug.LogError("m_base_height is invalid.", this);
    }
}

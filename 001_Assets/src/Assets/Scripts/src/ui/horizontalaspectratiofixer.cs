/*
 * Rescales the object once on each enable, during play only, from the screen's pixel aspect ratio.
 * The local scale captured in Awake is the base, so repeated enables do not compound.
 */
using UnityEngine;

/// <summary>
/// Applies an initial scale to the GameObject in relation to its target
/// aspect ratio.
/// </summary>
[ExecuteInEditMode]
public class HorizontalAspectRatioFixer : MonoBehaviour
{
    public Vector3 DefaultScale { get; private set; }

    [SerializeField]
    private bool m_inverse;
    [SerializeField]
    private float m_target_aspect_ratio = 1.777f;
    [SerializeField]
    private bool m_scale_x = true;
    [SerializeField]
    private bool m_scale_y = true;

    private Transform m_transform;

    private void Awake()
    {
        m_transform = transform;
        DefaultScale = m_transform.localScale;
    }

    private void OnEnable()
    {
        if (Application.isPlaying)
        {
            update_scale();
        }
    }

    /// <summary>
    /// Each enabled axis becomes default * target ratio * screen ratio, optionally inverted;
    /// disabled axes and z keep their current values. Example: default 1, target 1.777 and
    /// 1920x1080 (about 1.778) give about 3.159, or about 0.317 with m_inverse.
    /// </summary>
    private void update_scale()
    {
        Camera camera = UICamera.mainCamera;
        float aspect_ratio = (float)camera.pixelWidth / camera.pixelHeight;
        Vector3 scale = transform.localScale;

        float width = scale.x;
        if (m_scale_x)
        {
            width = DefaultScale.x * m_target_aspect_ratio * aspect_ratio;
            // A zero result is left as is to avoid dividing by zero.
            if (m_inverse && !MathHelper.is_zero(width))
            {
                width = 1 / width;
            }

        }

        float height = scale.y;
        if (m_scale_y)
        {
            height = DefaultScale.y * m_target_aspect_ratio * aspect_ratio;
            if (m_inverse && !MathHelper.is_zero(height))
            {
                height = 1 / height;
            }
        }
        
        transform.localScale = new Vector3(width, height, scale.z);
    }
}

/*
 * Sets the UIRoot's manual height on enable, in edit mode too, by scaling a base height with the
 * camera's height-to-width ratio divided by a base aspect ratio.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIRoot))]
public class NGUIHorizontalAspectRatioFixer : MonoBehaviour 
{
	[SerializeField] private Camera m_camera;
	private UIRoot m_ui_root;

	[SerializeField] private int m_base_height = 1024; 
	[SerializeField] private float m_base_aspect_ratio = 16f/9f;
	
	void Awake ()
	{
		m_ui_root = GetComponent<UIRoot> ();	
	}
	
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void validity_checks()
	{
		if (m_camera == null)
		{
			Debug.LogError("m_camera is null.", this);
		}

		if (Mathf.Approximately(m_base_aspect_ratio, 0f))
		{
			Debug.LogError("m_base_aspect_ratio cannot be 0.", this);
		}
	}
	
	void update_aspect_ratio()
	{
		// Returns without change when there is no camera, the base ratio is zero or the camera
		// width is zero, which avoids dividing by zero.
		if (m_camera == null)
		{
			return;
		}

		if (Mathf.Approximately(m_base_aspect_ratio, 0f))
		{
			return;
		}

		if (Mathf.Approximately(m_camera.pixelWidth, 0f))
		{
			return;
		}

		// With the defaults, a 1920x1080 camera gives 0.5625 / 1.778 ≈ 0.316, so manualHeight
		// becomes round(1024 × 0.316) = 324.
		var aspect_ratio    = (float)m_camera.pixelHeight / m_camera.pixelWidth;
        var modifier_ratio  = aspect_ratio / m_base_aspect_ratio;

        m_ui_root.manualHeight = Mathf.RoundToInt( (float)m_base_height * modifier_ratio );
    }

	void OnEnable()
	{
		update_aspect_ratio();
	}
}

/*
 * Every frame, scales x and y by the screen's height-to-width ratio divided by the configured
 * pixel ratio, and keeps z at 1.
 */
using UnityEngine;

public class FixedHeightScaler : MonoBehaviour 
{
  [SerializeField]
  private int m_pixel_height = 1024;

  [SerializeField]
  private int m_pixel_width = 624;

  void Update () 
  {
    // With the defaults, a 1920 by 1080 screen gives 1.778 / 1.641, a scale of about 1.083.
    float screen_aspect_ratio = (float)Screen.height / (float)Screen.width;
    float assets_aspect_ratio = (float)m_pixel_height / (float)m_pixel_width;

    // Update the scale every frame.
    float scaler = screen_aspect_ratio / assets_aspect_ratio;
    Vector3 scale = MathHelper.VECTOR3_ONE;
    scale.Set(scaler, scaler, 1);

    transform.localScale = scale;
	}
}

using UnityEngine;

/// <summary>
/// Positions here are scaled by the longer screen side on both axes, so x and y keep the same units
/// and the aspect ratio is kept.
/// </summary>
public class NormalizedScreenCoordinates
{
	/// <summary>
	/// Example: on 1920x1080, pixel (960, 540) divides by 1920 to give (0.5, 0.28125).
	/// </summary>
	public static Vector2 from_pixel(Vector2 pixel_pos_in)
	{
		// Divides by the largest value between the width and height of the screen to allow us to convert between the relative screen sizes
		return pixel_pos_in / (float)Mathf.Max(Screen.width, Screen.height);
	}
	
	/// <summary>
	/// Example: on 1920x1080, (0.5, 0.28125) gives (960, 540). Flooring sends negative fractions
	/// down, so -0.3 pixels becomes -1.
	/// </summary>
	public static Vector2 to_pixel(Vector2 normalized_screen_pos_in)
	{
		// Multiplies in the largest value between the width and height of the screen and then floors pixel position.
		// Flooring pixel positions instead of retaining decimal values works as we are always going to be dealing with a full pixel increments drawing UI elements and their text.
		float normalizing_value = Mathf.Max(Screen.width, Screen.height);
		normalized_screen_pos_in.x = Mathf.Floor(normalized_screen_pos_in.x * normalizing_value);
		normalized_screen_pos_in.y = Mathf.Floor(normalized_screen_pos_in.y * normalizing_value);
		
		return normalized_screen_pos_in;
	}
}

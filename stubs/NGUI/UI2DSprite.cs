// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UI2DSprite: a widget that draws a Unity 2D sprite. The game uses only the state it
// inherits from UIBasicSprite (fillAmount) and UIWidget; it has no size source here.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
	protected override bool get_source_size(out int source_width, out int source_height)
	{
		source_width = 0;
		source_height = 0;
		return false;
	}
}

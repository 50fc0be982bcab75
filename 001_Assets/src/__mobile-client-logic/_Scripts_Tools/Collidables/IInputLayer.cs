using System.Collections.Generic;

/// <summary>
/// A layer of input above the game (a banner, ...): sees the touches of a frame before the game does and may swallow them.
/// </summary>
public interface IInputLayer
{
	// false when the layer has consumed the touches and the game must not see them
	bool should_continue_processing(List<TouchResult> touches);
}

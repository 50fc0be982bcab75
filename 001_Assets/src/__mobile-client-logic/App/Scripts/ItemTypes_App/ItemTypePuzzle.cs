using UnityEngine;

/// <summary>
/// Boards have complicated behaviour, and they're not collectable.
/// They are currently handled separately from this class, for now.
/// Puzzles also have complicated behaviour, but they can be collected.
/// This class will handle the behaviour of the puzzle pieces.
/// </summary>
public class ItemTypePuzzle : ItemCollectable
{
	/// <summary>
	/// Saving more information about the puzzle piece for UI or gameplay reasons.  i.e. tying special behavior to a piece
	/// /// of track or something similar)
	/// </summary>
	[SerializeField]
	private bool m_is_ride_piece;
	/// <summary>
	/// Read-only at runtime. The value comes from the serialized field set in the inspector.
	/// </summary>
	public bool IsRidePiece{get{return m_is_ride_piece;}}
}

using UnityEngine;

/// <summary>
/// Marks a coin that full moon mode produced (a transformed coin); FullMoonMode turns these back when the mode ends.
/// </summary>
[RequireComponent(typeof(ItemCollectable))]
public class HauntedFullMoonCoin : MonoBehaviour
{
	// the group of the coin this component is on (e.g. "Ghost")
	public string GroupId
	{
		get
		{
			ItemCollectable item = GetComponent<ItemCollectable>();
			return item != null ? item.GroupId : string.Empty;
		}
	}
}

/*
 * Inspector-set display data for one collection: prefabs, names and bonus texts.
 */
using UnityEngine;

public class CollectionDisplayInfo : MonoBehaviour
{
	public GameObject[] display_prefabs;
	public string collection_name = string.Empty;
	public string legacy_prize_name = string.Empty;
	public string base_bonus_text = string.Empty;
	public string higher_tier_bonus_text = string.Empty;
}

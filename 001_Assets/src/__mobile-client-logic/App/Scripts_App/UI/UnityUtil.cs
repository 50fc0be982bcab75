using UnityEngine;

/// <summary> Editor-style checks on serialized references. </summary>
public static class UnityUtil
{
	/// <summary> Reports a serialized field of the owner that was left unset, naming the owner's object path. </summary>
	public static void create_asset_not_hooked_up_message_within_parent(MonoBehaviour owner, string field_name)
	{
		string path = owner.gameObject.name;
		for (Transform parent = owner.transform.parent; parent != null; parent = parent.parent)
		{
			path = parent.gameObject.name + "/" + path;
		}

		Debug.LogError(string.Format("{0}: {1} is not hooked up on {2}.", owner.GetType().Name, field_name, path), owner);
	}
}

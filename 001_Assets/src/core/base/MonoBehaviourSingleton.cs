using UnityEngine;

/// <summary> Base of the scene singletons: the live component of type T, set by the component itself in Awake
/// (<c>Instance = this;</c>) or, when unset or destroyed, found in the scene on first use. </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_instance = null;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<T>();
			}

			return s_instance;
		}
		protected set
		{
			s_instance = value;
		}
	}
}

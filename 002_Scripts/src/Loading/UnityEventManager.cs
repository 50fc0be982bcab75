using System;
using UnityEngine;

/// <summary> Hands Unity's Update (with the frame's delta time) to code that is not a MonoBehaviour. Creates its own
/// persistent object on first use. </summary>
public class UnityEventManager : MonoBehaviour
{
	private const string GAME_OBJECT_NAME = "UnityEventManager";

	private static UnityEventManager s_instance = null;

	public event Action<float> on_unity_update_event;

	public static UnityEventManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject game_object = new GameObject(GAME_OBJECT_NAME);
				DontDestroyOnLoad(game_object);
				s_instance = game_object.AddComponent<UnityEventManager>();
			}

			return s_instance;
		}
	}

	private void Update()
	{
		if (on_unity_update_event != null)
		{
			on_unity_update_event(Time.deltaTime);
		}
	}
}

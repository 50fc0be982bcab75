using UnityEngine;
using System.Collections;

/// <summary>
/// A simple class safe to put ed into the scene to facilitate wiping all data.
/// </summary>
public class DebugDataWipe : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		StartCoroutine(data_wipe_coroutine());
	}
	
	private IEnumerator data_wipe_coroutine()
	{
		// disable all game objects, this prevents lingering objects after the wipe
		GameObject[] all_objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach(GameObject obj in all_objects)
		{
			if(obj != gameObject)
			{
				obj.SetActive(false);
			}
		}
		
		yield return new WaitForEndOfFrame();
		
		// log out of Google Play Games manually
		if(NetworkStateManager.isConnected)
		{
			GCGooglePlayGamesManager.Instance.logout();
			yield return new WaitForEndOfFrame();
		}

        yield return new WaitForEndOfFrame();

        PlayerPrefs.DeleteAll();

        // delete save system and quit.
        SaveSystem.delete_all("CoinDozerHauntedSave");

        yield return new WaitForEndOfFrame();

	    Application.Quit();
	}
}

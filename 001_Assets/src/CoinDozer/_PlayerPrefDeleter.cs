/*
 * On Awake, deletes each listed PlayerPrefs key that exists, skipping null or empty entries, so
 * every load of this object clears those saved values.
 */
using UnityEngine;

public class PlayerPrefDeleter : MonoBehaviour
{
    [SerializeField] string[] m_player_pref_keys_to_delete;

    void Awake()
    {
        for (int i = 0; i < m_player_pref_keys_to_delete.Length; ++i)
        {
            string key = m_player_pref_keys_to_delete[i];
            if (string.IsNullOrEmpty(key))
            {
                continue;
            }

            if (PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.DeleteKey(key);
            }
        }
    }
}

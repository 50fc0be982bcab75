/*
 * Singleton that holds the configured machine entries and stores the last played machine id in
 * PlayerPrefs.
 */
using UnityEngine;

#region Using Statements


#endregion

[System.Serializable]
public class MachineInfoData {
  [SerializeField]
  private string m_machine_id = string.Empty;

  public string MachineID {
    get { return m_machine_id; }
  }
}

public class MachineInfo : MonoBehaviourSingleton<MachineInfo> {
  private const string LAST_ACTIVE_MACHINE_SAVE_KEY = "LastActiveMachine";

  [SerializeField]
  private MachineInfoData[] m_machine_info_data_objects;

  public string LastMachinePlayed {
    get {
      // Falls back to the first configured machine's id when nothing is saved; this needs at least
      // one entry in the array.
      return PlayerPrefs.GetString(LAST_ACTIVE_MACHINE_SAVE_KEY, MachineInfoData[0].MachineID);
    }
    set {
      PlayerPrefs.SetString(LAST_ACTIVE_MACHINE_SAVE_KEY, value);
    }
  }

  public MachineInfoData[] MachineInfoData {
    get { return m_machine_info_data_objects; }
  }

  private void Awake() {
    // Sets the singleton on Awake, before LastMachinePlayed can be read through Instance.
    Instance = this;
  }

}

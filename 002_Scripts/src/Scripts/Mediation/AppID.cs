/*
 * Holds one serialisable application identifier whose payload is either a single string or a list
 * of strings, selected by m_type. Each getter returns data only when the stored type matches it.
 * change_type_and_clear_data wipes both payloads, so a type change made that way carries no data
 * over.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class AppID {
  public enum DataTypes {
    // Right order to make the ui remember your previous input
    // If you add it in the middle, it won't be as smooth, but it should still work
    StringType,
    StringListType,
    MaxTypes,
  }
  
  /// <summary>
  /// Maps the accepted type names, each in two letter cases, to DataTypes; other spellings have no
  /// entry.
  /// </summary>
  public static readonly Dictionary<string, DataTypes> NAME_TO_DATATYPE;

  [SerializeField]
  private List<string> m_id_string_list;

  [SerializeField]
  private string m_name = string.Empty;

  /// <summary>
  /// The default MaxTypes matches neither getter, so StringID and StringListID both return null
  /// until a real type is set.
  /// </summary>
  [SerializeField]
  private DataTypes m_type = DataTypes.MaxTypes;
  
  [SerializeField]
  private string m_id_string = string.Empty;

  public AppID(DataTypes type, string name) {
    m_type = type;
    m_name = name;
  }

  static AppID() {
    NAME_TO_DATATYPE = new Dictionary<string, DataTypes>() {
      { "String", DataTypes.StringType },
      { "string", DataTypes.StringType },
      { "String List", DataTypes.StringListType },
      { "string list", DataTypes.StringListType },
    };
  }

  public string Name {
    get {
      return m_name;
    }

    set {
      m_name = value;
    }
  }

  public DataTypes Type {
    get {
      return m_type;
    }
  }

  public string StringID {
    set {
      m_id_string = value;
    }

    get {
      if (m_type != DataTypes.StringType) {
        return null;
      }

      return m_id_string;
    }
  }

  public List<string> StringListID {
    set {
      m_id_string_list = value;
    }

    get {
      if (m_type != DataTypes.StringListType) {
        return null;
      }

      return m_id_string_list;
    }
  }

  /// <summary>
  /// For example, a StringType id holding a value that is changed to StringListType then returns
  /// null from StringID because the type no longer matches, and null from StringListID because the
  /// list was cleared.
  /// </summary>
  public void change_type_and_clear_data(DataTypes new_type) {
    m_type = new_type;
    clear_all_data();
  }

  private void clear_all_data() {
    StringID = string.Empty;
    StringListID = null;
  }
}

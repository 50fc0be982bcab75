/*
 * Wraps a GameObject so it can be sorted by the object's name.
 */
using System;
using UnityEngine;

public class ComparableGameObject : IComparable {
  private GameObject m_game_object;

  public ComparableGameObject(GameObject game_object) {
    m_game_object = game_object;
  }

  public GameObject GameObject {
    get { return m_game_object; }
    set { m_game_object = value; }
  }

  #region IComparable implementation
  public int CompareTo(object obj) {
    if (obj == null) {
      return 1;
    }

    ComparableGameObject c = obj as ComparableGameObject;
    if (c != null) {
      // Uses string.CompareTo on the two names; both wrapped objects must be non-null, a null
      // argument sorts first, and other types throw.
      return m_game_object.name.CompareTo(c.m_game_object.name);
    } else {
      throw new ArgumentException("Object is not a ComparableGameObject");
    }
  }
  #endregion
}

/*
 * Wraps a Color so it can be sorted as an IComparable; only the red channel decides the order. A
 * null argument sorts first, and any other type throws.
 */
using System;
using UnityEngine;

public class ComparableColor : IComparable {
  private Color m_color;

  public ComparableColor(Color color) {
    m_color = color;
  }

  public Color Color {
    get { return m_color; }
    set { m_color = value; }
  }

  public int CompareTo(object obj) {
    if (obj == null) {
      return 1;
    }

    ComparableColor c = obj as ComparableColor;
    if (c != null) {
      Color color = Color;
      return color.r.CompareTo(c.Color.r);
    } else {
      throw new ArgumentException("Object is not a ComparableColor");
    }
  }
}

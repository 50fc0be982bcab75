/*
 * Wraps a Color so it can be ordered via IComparable, by red channel only; null sorts first and
 * other types throw.
 */
using UnityEngine;

public class CDComparableColor : System.IComparable
{
    private Color m_color;
    public CDComparableColor(Color color)
    {
        m_color = color;
    }

    public Color Color
    {
        get { return m_color; }
        set { m_color = value; }
    }   
    
    public int CompareTo(object obj)
    {
		if(obj == null)
		{
			return 1;
		}
		
		CDComparableColor comparable = obj as CDComparableColor;

        if (comparable != null)
        {
			Color this_color = this.Color;
			
			// Example: r 0.2 vs 0.5 gives a negative result; equal red means 0 whatever the other
			// channels.
			return this_color.r.CompareTo(comparable.Color.r);
        }
		
        throw new System.ArgumentException("Object is not a ComparableColor");			
    }  
}

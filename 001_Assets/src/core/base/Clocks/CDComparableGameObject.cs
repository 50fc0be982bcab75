/*
 * Wraps a GameObject so it can be ordered via IComparable by its name; null sorts first and
 * non-wrapper arguments throw.
 */
using UnityEngine;

public class CDComparableGameObject : System.IComparable
{
    private GameObject m_game_object;
    public CDComparableGameObject(GameObject game_object)
    {
        m_game_object = game_object;
    }

    public GameObject GameObject
    {
        get { return m_game_object; }
        set { m_game_object = value; }
    }   
    
    public int CompareTo(object obj)
    {
		if(obj == null)
		{
			return 1;
		}
		
		CDComparableGameObject comparable = obj as CDComparableGameObject;

        if (comparable != null)
        {
			// Uses culture-sensitive string comparison of names, so two objects with the same name
			// compare equal (0).
			return m_game_object.name.CompareTo(comparable.m_game_object.name);
        }
		
        throw new System.ArgumentException("Object is not a ComparableGameObject");			
    }  
}

/*
 * Sets the attached renderer's material color to the serialized color once, at Start, when a
 * material exists.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class TextColorChanger : MonoBehaviour 
{
	[SerializeField] private Color m_my_color = Utility.COLOR_WHITE;

	private void Start()
	{
		if(GetComponent<Renderer>() != null && GetComponent<Renderer>().material != null)
		{
			GetComponent<Renderer>().material.color = m_my_color;
		}	
		else
		{
		}
	}
}

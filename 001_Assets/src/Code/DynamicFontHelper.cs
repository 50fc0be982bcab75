using UnityEngine;
using System;

// Script responsible for properly generating fonts for specific scenarios like
//	- The Scree Sale Dialog
public class DynamicFontHelper : MonoBehaviour 
{
	[SerializeField] private GameObject[] m_forced_dynamic_font_generators;

	private void Start()
	{
		GameHelper.wait_to_call(this, ()=>
		{
			// The generators stay active only until the deferred call, then all are switched off.
			Array.ForEach(m_forced_dynamic_font_generators, x=> x.SetActive(false));
		});
	}
}
